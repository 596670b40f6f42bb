/*
 * Three reservation move modes; Free is zero and so the default.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public enum MoveReservationMode
    {
        Free,
        Automatic,
        WithKeyboardOnly
    }
}
