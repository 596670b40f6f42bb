namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using System.Windows.Forms;
    using ILOG.Views.Gantt.Data;

    /// <summary>
    /// The tooltip that shows the new times of a bar while it is edited with the mouse,
    /// above the row of the bar. One control at a time shows it.
    /// </summary>
    internal static class EditingToolTip
    {
        private static ToolTip _toolTip;
        private static Control _owner;
        private static object _object;
        private static Point _location;
        private static string _text;

        public static void ShowToolTip(Control owner, object obj, Point location, ActivityBarStyle style,
            ActivityBarStyle.EditAction action, DateTimeInterval interval)
        {
            ShowToolTip(owner, obj, location, action, interval, true);
        }

        public static void ShowToolTip(Control owner, IActivity activity, Point location,
            ActivityBarStyle.EditAction action, DateTimeInterval interval)
        {
            ShowToolTip(owner, activity, location, action, interval, true);
        }

        public static void ShowToolTip(Control owner, object obj, Point location,
            ActivityBarStyle.EditAction action, DateTimeInterval interval, bool valid)
        {
            if (_owner != null && _owner != owner)
            {
                HideToolTip(_owner);
            }
            if (_toolTip == null)
            {
                _toolTip = new ToolTip();
            }
            _owner = owner;
            _object = obj;
            _location = location;
            Update(owner, action, interval, valid);
        }

        public static void Update(Control owner, ActivityBarStyle.EditAction action, DateTimeInterval interval)
        {
            Update(owner, action, interval, true);
        }

        /// <summary>
        /// Shows the times of the interval that the action changes; an invalid interval
        /// hides the tooltip until a valid one comes.
        /// </summary>
        public static void Update(Control owner, ActivityBarStyle.EditAction action, DateTimeInterval interval, bool valid)
        {
            if (owner != _owner || _toolTip == null)
            {
                return;
            }
            if (!valid)
            {
                _toolTip.Hide(owner);
                return;
            }
            StringBuilder text = new StringBuilder();
            IActivity activity = ActivityBarStyle.GetActivity(_object);
            if (activity != null && activity.Name != null)
            {
                text.Append(activity.Name);
            }
            if (action != ActivityBarStyle.EditAction.ToProperty)
            {
                AppendLine(text, "startTime", interval.Start.ToString("g", CultureInfo.CurrentCulture));
            }
            if (action != ActivityBarStyle.EditAction.FromProperty)
            {
                AppendLine(text, "endTime", interval.End.ToString("g", CultureInfo.CurrentCulture));
            }
            if (action != ActivityBarStyle.EditAction.FromAndToProperties)
            {
                AppendLine(text, "duration", interval.Duration.ToString());
            }
            _text = text.ToString();
            Show();
        }

        // A tooltip shows over the form of its control.
        private static void Show()
        {
            if (_owner.FindForm() == null)
            {
                return;
            }
            int lines = _text.Split('\n').Length;
            _toolTip.Show(_text, _owner, _location.X, _location.Y - lines * _owner.Font.Height - 8);
        }

        private static void AppendLine(StringBuilder text, string label, string value)
        {
            if (text.Length != 0)
            {
                text.Append('\n');
            }
            text.Append(GanttResourceManager.GetString(label)).Append(" : ").Append(value);
        }

        /// <summary>
        /// Moves the tooltip above a new vertical position.
        /// </summary>
        public static void UpdateToolTipPosition(int y)
        {
            _location.Y = y;
            if (_owner != null && _text != null)
            {
                Show();
            }
        }

        public static void HideToolTip(Control owner)
        {
            if (owner == _owner && _toolTip != null)
            {
                _toolTip.Hide(owner);
                _owner = null;
                _object = null;
                _text = null;
            }
        }
    }
}
