using System;

namespace ILOG.SELVATO
{


using System;

/// <summary>
/// Carries no data; the exception type alone signals the condition.
/// </summary>
public class MultipleObjectiveException : ILOG.Concert.Exception {
    /// <summary>
    /// Constructor
    /// </summary>
    public MultipleObjectiveException() {}

} // class MultipleObjectiveException
  
} // namespace
