/*
 * Two resource kinds; Work is zero and so the default value.
 */
namespace ILOG.Views.Gantt.Data
{
    public enum ResourceType
    {
        Work,
        Material
    }
}
