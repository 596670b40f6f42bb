using System;
using System.Collections;

using ILOG.Views.Gantt.Data;

namespace ILOG.Views.Gantt.Windows.Forms {

  /// <summary>
  /// Arguments of a <c>ScheduleSheet.LayoutReservations</c> event.
  /// </summary>
  public class LayoutReservationsEventArgs : EventArgs {

    private ScheduleSheet.ScheduleSheetRow _row;
    private ICollection _reservations;

    internal LayoutReservationsEventArgs(ScheduleSheet.ScheduleSheetRow row) {
      _row = row;
      _reservations = new ReservationCollection(row);
    }

    /// <summary>
    /// Gets the resource row of the layout event.
    /// </summary>
    /// <value>the value of <c>Resource</c> property.</value>
    public IResource Resource {
      get {
        return _row.Resource;
      }
    }

    /// <summary>
    /// Gets the reservations displayed on the resource row.
    /// </summary>
    /// <value>the collection of reservations displayed.</value>
    public ICollection Reservations {
      get {
        return _reservations;
      }
    }

    /// <summary>
    /// Gets the Vertical position of a reservation relative to the top of the resource row.
    /// <p></p>
    /// The index is the index of the reservation in the list of <c>Reservations</c> property.
    /// </summary>
    /// <param name="index">the index of a reservation displayed on the resource row.</param> 
    /// <value>the Vertical position of the reservation displayed on the resource row. The returned value should be between <c>0</c> and <c>RowHeight</c> on the ScheduleSheet.</value>
    public float GetYPosition(int index) {
      return _row.Graphics[index].Offset;
    }
    /// <summary>
    /// Sets the vertical position of a reservation relative to the top of the resource row.
    /// </summary>
    /// <param name="index">the index of a reservation displayed on the resource row.</param> 
    /// <param name="position">the Vertical position of the reservation displayed on the resource row. The returned value should be between <c>0</c> and <c>RowHeight</c> on the ScheduleSheet.</param> 
    public void SetYPosition(int index, float position) {
      _row.Graphics[index].Offset = position;
    }

    /// <summary>
    /// Gets the z order of a reservation on the resource row.
    /// </summary>
    /// <param name="index">the index of a reservation displayed on the resource row.</param> 
    /// <returns>the z order of the reservation dislayed on the resource row.</returns>
    public int GetZOrder(int index) {
      return _row.Graphics[index].zOrder;
    }

    /// <summary>
    /// Sets the z order of a reservation on the resource row.
    /// <param name="index">the index of a reservation displayed on the resource row.</param> 
    /// <param name="zOrder">the z order of the reservation dislayed on the resource row.</param>
    /// </summary>
    public void SetZOrder(int index, int zOrder) {
      _row.Graphics[index].zOrder = zOrder;
    }

    /// <summary>
    /// Reservation collection implementation.
    /// </summary>
    private sealed class ReservationCollection : ICollection {

      private ScheduleSheet.ScheduleSheetRow _row;

      public ReservationCollection(ScheduleSheet.ScheduleSheetRow row) {
          _row = row;
      }

      #region ICollection Members.

      public int Count {
        get {
          return _row.Graphics.Count;
        }
      }

      public bool IsSynchronized {
        get {
          return false;
        }
      }

      public object SyncRoot {
        get {
          return _row.Graphics;
        }
      }

      public void CopyTo(Array array, int index) {
        foreach (ScheduleSheet.ReservationGraphicInfo info in _row.Graphics) {
          array.SetValue(info.Reservation, index++);
        }
      }

      #endregion

      #region IEnumerable Members.

      public IEnumerator GetEnumerator() {
        return new ReservationEnumerator(_row.Graphics);
      }

      private class ReservationEnumerator : IEnumerator {
        private System.Collections.Generic.IEnumerator<ScheduleSheet.ReservationGraphicInfo> _enumerator;
        public ReservationEnumerator(System.Collections.Generic.ICollection<ScheduleSheet.ReservationGraphicInfo> collection) {
          _enumerator = collection.GetEnumerator();
        }

        // Declare the Reset method required by IEnumerator:
        public void Reset() {
          _enumerator.Reset();
        }

        // Declare the Current property required by IEnumerator:
        public object Current {

          get {
            return _enumerator.Current.Reservation;
          }
        }

        // Declare the MoveNext method required by IEnumerator:
        public bool MoveNext() {
          return _enumerator.MoveNext();
        }
      }
      #endregion  // IEnumerable Members.
    }
  }
}
