using System.ComponentModel;
using System.Windows.Forms;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Internal;

namespace ILOG.Views.Gantt.Windows.Forms
{
  /// <summary>
  /// Extends a ScrollGanttSheet to handle activities and ActivitySheets.
  /// </summary>
  /// <remarks>
  /// <para>
  ///  This component displays an ActivitySheet component, with a horizontal time
  ///  scrollbar and a TimeScale at the top.
  /// </para>
  /// <para>
  ///  Instead of using this component, it is generally preferable to use the
  ///  GanttChart component which already includes these functionalities
  ///  plus a table.
  /// </para>
  /// </remarks>
  [LicenseProvider(typeof (ILOGGanttLicenseProvider))]
  [Description("Displays a TimeScale and an ActivitySheet synchronized in time.")]
  public class ScrollActivitySheet : ScrollGanttSheet {
    /// <summary>
    /// Initializes a new instance of the ScrollActivitySheet class.
    /// </summary>
    public ScrollActivitySheet() : this(true) {}

    internal ScrollActivitySheet(bool checkLicense) : base(checkLicense) {}

    /// <summary>
    /// Provides access to the ActivitySheet contained by the receiver.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [ReadOnly(true)]
    public new ActivitySheet GanttSheet {
      get {
        return (ActivitySheet)base.GanttSheet;
      }
    }

    protected override GanttSheet CreateGanttSheet() {
      return new ActivitySheet(false);
    }

    /// <summary>
    /// The row controller of the activity sheet.
    /// </summary>
    /// <remarks>
    ///  Use this property when you want to synchronize this sheet with another
    ///  gantt object, as a table for instance.
    /// </remarks>
    [DefaultValue(null)]
    [Category("Data")]
    [Description("The row controller of the activity sheet.")]
    public new IActivityRowController RowController {
      get {
        return (IActivityRowController)base.RowController;
      }
      set {
        base.RowController = value;
      }
    }
  }
}
