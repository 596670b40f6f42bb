using System;

namespace ILOG.Views.Gantt.Data {
    /// <summary>
    /// Constraint path exception. 
    /// <p></p>
    /// This exception indicates that the run time has been unable to propagate a move event through a constraint on an <c>IResource.IReservationCollection</c>.
    /// <p></p>
    /// The constraint has been ignored in order to avoid an infinite loop in the processing of the move event.
    /// </summary>
  public class BadConstraintPathException : Exception {
    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    /// <param name="str">the message of the exception.</param>
    public BadConstraintPathException(String str) : base(str) {}
    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    /// <param name="str">the message of the exception.</param>
    /// <param name="innerException">the exception that caused this one.</param>
    public BadConstraintPathException(String str, Exception innerException) :
      base(str, innerException) {}
 }
}
