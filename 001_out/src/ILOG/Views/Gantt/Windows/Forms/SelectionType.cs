/*
 * Internal selection kinds; Period is the zero default, None is 2.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;

    internal enum SelectionType
    {
        Period,
        DayOfWeek,
        None
    }
}
