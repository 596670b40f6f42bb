namespace ILOG.Views.Internal.Drawing
{
    using System.Windows.Forms;

    /// <summary>
    /// The horizontal scroll bar of the controls: it does not take the focus from
    /// the control that contains it.
    /// </summary>
    internal class InternalHScrollBar : HScrollBar
    {
        public InternalHScrollBar()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }
    }
}
