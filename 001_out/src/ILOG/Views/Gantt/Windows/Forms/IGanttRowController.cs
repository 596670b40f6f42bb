/*
 * Row controller bound to a settable IGanttModel, with GanttModelChanging and GanttModelChanged
 * events tied to reassigning it.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using ILOG.Views.Gantt.Data;
    using ILOG.Views.Windows.Forms;
    using System;

    public interface IGanttRowController : IRowController
    {
        event EventHandler GanttModelChanged;

        event EventHandler GanttModelChanging;

        IGanttModel GanttModel { get; set; }
    }
}
