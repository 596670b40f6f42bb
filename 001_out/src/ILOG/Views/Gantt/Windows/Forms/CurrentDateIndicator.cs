using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ILOG.Views.Gantt.Windows.Forms {
	/// <summary>
	/// Represents a vertical line that represents the current instant in a <see cref='ILOG.Views.Gantt.Windows.Forms.TimeControl'/>.
	/// </summary>
	public class CurrentDateIndicator : DateIndicator {
		/// <summary>
		/// Timer that moves the line to the current time; it runs only while the indicator is
		/// attached to a TimeControl.
		/// </summary>
		CurrentDateTimer _timer;

		/// <summary>
		/// Initializes a new instance of the <see cref='ILOG.Views.Gantt.Windows.Forms.CurrentDateIndicator'/> class.
		/// </summary>
		public CurrentDateIndicator() {
			_timer = new CurrentDateTimer(this);
			Time = DateTime.Now;
			// One minute between refreshes (60 × 1000 ms).
			UpdateInterval = 60 * 1000;
		}

		/// <value>
		/// Gets or sets the date displayed by the CurrentDateIndicator.
		/// </value>
		/// <remarks>
		/// This property cannot be changed !
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DateTime Time {
			get {
				return base.Time;
			}
			set {
				base.Time = value;
			}
		}

		/// <inheritdoc />
		protected internal override void SetTimeControl(TimeControl tc) {
			base.SetTimeControl(tc);
			// The timer is stopped while detached, so the stored time may be stale. Refresh it on
			// every attach or detach before restarting.
			Time = DateTime.Now;
			if (tc == null) {
				_timer.Stop();
			} else {
				_timer.Start();
			}
		}

		/// <summary>
		/// Gets or sets the interval, in milliseconds, at which the CurrentDateIndicator is updated
		/// after its creation.
		/// </summary>
		[DefaultValue(60 * 1000)]
		public int UpdateInterval {
			get {
				return _timer.Interval;
			}
			set {
				_timer.Interval = value;
			}
		}

		/// <summary>
		/// Overriding OnTick without calling the base means Tick subscribers are never raised. Each
		/// tick only moves the indicator.
		/// </summary>
		private class CurrentDateTimer : Timer {
			CurrentDateIndicator _indicator;

			public CurrentDateTimer(CurrentDateIndicator indicator) {
				_indicator = indicator;
			}

			protected override void OnTick(EventArgs e) {
				_indicator.Time = DateTime.Now;
			}
		}
	}
}
