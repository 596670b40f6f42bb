/*
 * Names four lag formats: duration and percentage, each plain or ellapsed.
 */
namespace ILOG.Views.Gantt.Data
{
    public enum LagFormat
    {
        Duration,
        EllapsedDuration,
        Percentage,
        EllapsedPercentage
    }
}
