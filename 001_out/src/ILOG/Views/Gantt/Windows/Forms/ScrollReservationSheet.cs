using System.ComponentModel;
using System.Windows.Forms;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Internal;

namespace ILOG.Views.Gantt.Windows.Forms
{
  /// <summary>
  /// Extends a ScrollGanttSheet to handle IReservation Sequence and ReservationSheets.
  /// </summary>
  /// <remarks>
  /// <para>
  ///  This component displays a ReservationSheet component, with a horizontal time
  ///  scrollbar, a TimeScale at the top, and common time zoom buttons.
  /// </para>
  /// <para>
  ///  Instead of using this component, it is generally preferable to use the
  ///  ReservationChart component which already includes these functionalities
  ///  plus a table.
  /// </para>
  /// </remarks>
  [LicenseProvider(typeof (ILOGGanttLicenseProvider))]
  [Description("Displays a TimeScale and a ReservationSheet synchronized in time.")]
  public class ScrollReservationSheet : ScrollGanttSheet {
    /// <summary>
    /// Initializes a new instance of the ScrollReservationSheet class.
    /// </summary>
    public ScrollReservationSheet() : this(true) {}

    internal ScrollReservationSheet(bool checkLicense) : base(checkLicense) {}

    /// <summary>
    /// Provides access to the ReservationSheet contained by the receiver.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public new ReservationSheet GanttSheet {
      get {
        return (ReservationSheet)base.GanttSheet;
      }
    }

    protected override GanttSheet CreateGanttSheet() {
      return new ReservationSheet(false);
    }

    /// <summary>
    /// The row controller of the reservation sheet.
    /// </summary>
    /// <remarks>
    ///  Use this property when you want to synchronize this sheet with another
    ///  gantt object, as a table for instance.
    /// </remarks>
    [DefaultValue(null)]
    [Category("Data")]
    [Description("The row controller of the reservation sheet.")]
    public new IReservationRowController RowController {
      get {
        return (IReservationRowController)base.RowController;
      }
      set {
        base.RowController = value;
      }
    }
  }
}
