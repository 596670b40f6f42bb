namespace ILOG.Views.Internal.Drawing
{
    using System.Windows.Forms;

    /// <summary>
    /// The vertical scroll bar of the controls: it does not take the focus from
    /// the control that contains it.
    /// </summary>
    internal class InternalVScrollBar : VScrollBar
    {
        public InternalVScrollBar()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }
    }
}
