using System;
using ILOG.Views.Gantt.Data;

namespace ILOG.Views.Gantt.Windows.Forms {
  /// <summary>
  /// Arguments of a row layout style event.
  /// </summary>
  public class RowLayoutStyleEventArgs : EventArgs {
    private ILOG.Views.Gantt.Data.IResource _resource;
    private ActivityLayoutStyle _style;
    internal RowLayoutStyleEventArgs(IResource resource) {
      _resource = resource;
    }
    /// <summary>
    /// Gets the resource row of the layout event.
    /// </summary>
    /// <value>the value of <c>Resource</c> property.</value>
    public ILOG.Views.Gantt.Data.IResource Resource {
      get {return _resource;}
    }
    /// <summary>
    /// Lets one instance be reused for another row. ActivityLayoutStyle keeps the value set for the
    /// previous row unless a handler changes it.
    /// </summary>
    internal void SetResource(IResource resource) {
      _resource = resource;
    }
    /// <summary>
    /// Gets/Sets the activity layout style for the row.
    /// </summary>
    /// <value>the value of <c>ActivityLayoutStyle</c> property.</value>
    public ActivityLayoutStyle ActivityLayoutStyle {
      get { return _style; }
      set { _style = value; }
    }   
  }

  /// <summary>
  /// Arguments of a reservation z order query event.
  /// </summary>
  public class QueryReservationZOrderEventArgs : EventArgs {
    private int _zOrder;
    private IReservation _reservation;
    internal QueryReservationZOrderEventArgs(IReservation reservation) {
      // ZOrder is 0 unless a handler sets another value.
      _zOrder = 0;
      _reservation = reservation;
    }
    /// <summary>
    /// Gets the reservation affected by the event.
    /// </summary>
    /// <value>the value of <c>Reservation</c> property.</value>
    public ILOG.Views.Gantt.Data.IReservation Reservation {
      get {return _reservation;}
    }
    /// <summary>
    /// Lets one instance be reused for another reservation. ZOrder is not reset, so the previous
    /// value carries over.
    /// </summary>
    internal void SetReservation(IReservation reservation) {
      _reservation = reservation;
    }
    /// <summary>
    /// Gets/Sets the z order for the reservation.
    /// </summary>
    /// <value>the value of <c>ZOrder</c> property.</value>
    public int ZOrder {
      get { return _zOrder; }
      set { _zOrder = value; }
    }   
  }
}
