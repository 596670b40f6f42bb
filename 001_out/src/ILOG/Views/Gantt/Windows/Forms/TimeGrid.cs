using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ILOG.Views.Windows.Forms;

namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Represents a grid behind the time area of a <see cref="TimeControl"/>.
    /// </summary>
	
    [TypeConverter("ILOG.Views.Gantt.Windows.Forms.Design.TimeGridConverter, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340")]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public abstract class TimeGrid : Component
    {
        private TimeControl _timeControl;
        private bool _showOnTop;
        private object _dataContext;
        private bool _useDataContext;
        private bool _visible = true;

        /// <summary>
        /// Initializes a new <see cref="TimeGrid"/>.
        /// </summary>
        protected TimeGrid()
        {
        }

        /// <summary>
        /// Paint the grid in the graphics
        /// </summary>
        /// <param name="g">The graphics</param>
        /// <param name="rect">The rectangle</param> 
        protected internal abstract void Paint(Graphics g, RectangleF rect);

        /// <summary>
        /// Called when grid changes.
        /// </summary>
        [Description("Occurs when the grid changes.")]
        public event EventHandler TimeGridChanged;
        
        /// <summary>
        /// Gets or sets a value indicating whether the grid should be painted
        /// using its data context.
        /// </summary>
        [DefaultValue(false)]
	[Category("Appearance")]
        [Description("Indicating whether the grid should be painted using its data context.")]
        public bool UseDataContext
        {
            get 
            {
                return _useDataContext;
            }
            set
            {
                if (value != _useDataContext) 
                {
                    _useDataContext = value;
                    OnTimeGridChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the data context to be used when this grid is painted.
        /// </summary>
        [Browsable(false)]
        public object DataContext
        {
            get
            {
                return _dataContext;
            }
        }

        internal virtual void SetDataContext(object dataContext)
        {
            _dataContext = dataContext;
        }

        /// <summary>
        /// Gets the control in which this grid is painted.
        /// </summary>
        [Browsable(false)]
        public TimeControl TimeControl
        {
            get
            {
                return _timeControl;
            }
        }

        internal void SetTimeControl(TimeControl control)
        {
            _timeControl = control;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the grid should be painted.
        /// </summary>
        [Description("Indicating whether the grid should be painted.")]
        [DefaultValue(true)]
        [Category("Appearance")]
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                if (value != _visible)
                {
                    _visible = value;
                    OnTimeGridChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the grid should be a front grid.
        /// </summary>
        [Description("Indicating whether the grid should be a front grid.")]
        [DefaultValue(false)]
        [Category("Appearance")]
        public bool ShowOnTop
        {
            get
            {
                return _showOnTop;
            }
            set
            {
                if (value != _showOnTop)
                {
                    _showOnTop = value;
                    OnTimeGridChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if the grid is right to left.
        /// </summary>
        protected bool RightToLeft
        {
            get
            {
                if (_timeControl == null)
                {
                    return false;
                }
                return _timeControl.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
            }
        }

        /// <summary>
        /// Returns the control location of a time.
        /// </summary> 
        /// <param name="time">A time.</param> 
        /// <returns>The location.</returns> 
        internal double GetLocation(DateTime time)
        {
            if (_timeControl == null)
            {
                return -1;
            }
            return _timeControl.GetLocation(time);
        }


        /// <summary>
        /// Raises the TimeGridChanged event.
        /// </summary> 
        /// <param name="e">The event arguments.</param> 
        protected virtual void OnTimeGridChanged(EventArgs e)
        {
            if (TimeControl != null)
            {
                TimeControl.TimeGridChanged(this);
            }
            if (TimeGridChanged != null)
            {
                TimeGridChanged(this, e);
            }
        }
    }
}
