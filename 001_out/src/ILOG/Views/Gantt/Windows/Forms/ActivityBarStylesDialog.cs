namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// The dialog that edits the bar styles of a chart. Of it, only the fill styles that
    /// it offers are among the files; <see cref="GradientStyleEditor"/> paints them.
    /// </summary>
    internal class ActivityBarStylesDialog
    {
        /// <summary>
        /// The gradient fill styles of a bar in the dialog.
        /// </summary>
        internal enum DialogBarFillStyle
        {
            /// <summary>A horizontal gradient.</summary>
            GradientH,
            /// <summary>A vertical gradient.</summary>
            GradientV,
            /// <summary>A vertical gradient mirrored about the middle of the bar.</summary>
            VerticalRelief
        }
    }
}
