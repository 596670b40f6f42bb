/*
 * Handler signature taking a source object and LevelingProgressEventArgs for leveling progress.
 */
namespace ILOG.Views.Gantt.Data
{
    public delegate void LevelingProgressEventHandler(object source, LevelingProgressEventArgs e);
}
