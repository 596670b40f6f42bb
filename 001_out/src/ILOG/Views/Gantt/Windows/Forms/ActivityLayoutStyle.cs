/*
 * Four activity layout styles; Simple is zero and so the default.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    public enum ActivityLayoutStyle
    {
        Simple,
        Cascade,
        Pretty,
        Sequential
    }
}
