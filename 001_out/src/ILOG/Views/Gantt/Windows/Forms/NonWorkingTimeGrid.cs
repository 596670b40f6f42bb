using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace ILOG.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// This class is obsolete. Please use the <see cref="WorkingTimesGrid"/> class instead.
	/// </summary>
	[Obsolete("This class is obsolete. Please use the WorkingTimesGrid class instead.")]
	public class NonWorkingTimeGrid : TimeGrid
	{
		static readonly Color DefaultNonWorkingTimeForeColor = SystemColors.ControlDark;
		static readonly Color DefaultNonWorkingTimeBackColor = Color.Transparent;

		#region Constructor

		public NonWorkingTimeGrid()
		{
			foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
			{
				_workingHours[day] = DefaultDailyWorkingHours;
			}
			_workingHours[DayOfWeek.Saturday] = DefaultWeekEndWorkingHours;
			_workingHours[DayOfWeek.Sunday] = DefaultWeekEndWorkingHours;

			_nonWorkingHours[DayOfWeek.Monday] = ComputeNonWorkingHours(MondayWorkingHours);
			_nonWorkingHours[DayOfWeek.Tuesday] = ComputeNonWorkingHours(TuesdayWorkingHours);
			_nonWorkingHours[DayOfWeek.Wednesday] = ComputeNonWorkingHours(WednesdayWorkingHours);
			_nonWorkingHours[DayOfWeek.Thursday] = ComputeNonWorkingHours(ThursdayWorkingHours);
			_nonWorkingHours[DayOfWeek.Friday] = ComputeNonWorkingHours(FridayWorkingHours);
			_nonWorkingHours[DayOfWeek.Saturday] = ComputeNonWorkingHours(SaturdayWorkingHours);
			_nonWorkingHours[DayOfWeek.Sunday] = ComputeNonWorkingHours(SundayWorkingHours);
		}

		#endregion

		#region PaintOnlyWeekEnds

		bool _paintOnlyWeekEnds;

		/// <summary>
		/// Indicates whether to  paint only the week-ends.
		/// </summary>
		[Description("Indicates whether to paint only the week-ends.")]
		[DefaultValue(false)]
		[Category("Appearance")]
		[Localizable(true)]
		public bool PaintOnlyWeekEnds
		{
			get { return _paintOnlyWeekEnds; }
			set
			{
				if (_paintOnlyWeekEnds != value)
				{
					_paintOnlyWeekEnds = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region HatchStyle

		System.Drawing.Drawing2D.HatchStyle _hatchStyle = HatchStyle.Percent25;
		
		/// <summary>
		/// The hatch style for the nonworking time areas.
		/// </summary>
		[Description("The hatch style for the nonworking time areas.")]
		[DefaultValue(System.Drawing.Drawing2D.HatchStyle.Percent25)]
		[Category("Appearance")]
		[Localizable(true)]
		public HatchStyle HatchStyle
		{
			get { return _hatchStyle; }
			set
			{
				if (value != _hatchStyle)
				{
					_hatchStyle = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region UseHatch
		
		bool _useHatch;

		/// <summary>
		/// Indicates whether to paint nonworking time area using a hatch brush.
		/// </summary>
		[Description("Indicates whether to paint nonworking time area using a hatch brush.")]
		[DefaultValue(false)]
		[Category("Appearance")]
		[Localizable(true)]
		public bool UseHatch
		{
			get { return _useHatch; }
			set
			{
				if (_useHatch != value)
				{
					_useHatch = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region ForeColor

		Color _foreColor = DefaultNonWorkingTimeForeColor;

		/// <summary>
		/// The foreground color of nonworking time areas.
		/// </summary>
		[Description("The foreground color of nonworking time areas.")]
		[Category("Appearance")]
		[Localizable(true)]
		public Color ForeColor
		{
			get { return _foreColor; }
			set
			{
				if (_foreColor != value)
				{
					_foreColor = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		// Required by the Forms designer
		private bool ShouldSerializeForeColor()
		{
			return ForeColor != DefaultNonWorkingTimeForeColor;
		}

		// Required by the Forms designer
		private void ResetForeColor()
		{
			ForeColor = DefaultNonWorkingTimeForeColor;
		}

		#endregion

		#region BackColor

		Color _backColor = DefaultNonWorkingTimeBackColor;

		/// <summary>
		/// The background color of nonworking time areas.
		/// </summary>
		[Description("The background color of nonworking time areas.")]
		[Category("Appearance")]
		[Localizable(true)]
		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				if (_backColor != value)
				{
					_backColor = value;
					OnTimeGridChanged(EventArgs.Empty);
				}
			}
		}

		// Required by the Forms designer
		private bool ShouldSerializeBackColor()
		{
			return BackColor != DefaultNonWorkingTimeBackColor;
		}

		// Required by the Forms designer
		private void ResetBackColor()
		{
			BackColor = DefaultNonWorkingTimeBackColor;
		}

		#endregion

		#region Working hours

		static readonly DateTimeInterval[] DefaultWeekEndWorkingHours = new DateTimeInterval[0];
		static readonly DateTimeInterval[] DefaultDailyWorkingHours = new DateTimeInterval[]
		{
			new DateTimeInterval(DateTime.Today.Add(new TimeSpan(8, 0, 0)), new TimeSpan(4, 0, 0)),
			new DateTimeInterval(DateTime.Today.Add(new TimeSpan(13, 0, 0)), new TimeSpan(5, 0, 0))
		};

		Hashtable _workingHours = new Hashtable(7);

		/// <summary>
		/// The working hours for Mondays.
		/// </summary>
		[Description("The working hours for Mondays.")]
		[Category("WorkingHours")]
		public DateTimeInterval[] MondayWorkingHours
		{
			get { return (DateTimeInterval[])_workingHours[DayOfWeek.Monday]; }
			set
			{
				if (value == null)
				{
					value = DefaultDailyWorkingHours;
				}
				else
				{
					value = CompactWorkingHours(value);
				}
				_workingHours[DayOfWeek.Monday] = value;
				_nonWorkingHours[DayOfWeek.Monday] = ComputeNonWorkingHours(value);
				OnTimeGridChanged(EventArgs.Empty);
			}
		}

		// Required by the designer
		private bool ShouldSerializeMondayWorkingHours()
		{
			return MondayWorkingHours != DefaultDailyWorkingHours;
		}

		// Required by the designer
		private void ResetMondayWorkingHours()
		{
			MondayWorkingHours = DefaultDailyWorkingHours;
		}

		/// <summary>
		/// The working hours for Tuesdays.
		/// </summary>
		[Description("The working hours for Tuesdays.")]
		[Category("WorkingHours")]
		public DateTimeInterval[] TuesdayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[DayOfWeek.Tuesday]; }
			set
			{
				if (value == null)
				{
					value = DefaultDailyWorkingHours;
				}
				else
				{
					value = CompactWorkingHours(value);
				}
				_workingHours[DayOfWeek.Tuesday] = value;
				_nonWorkingHours[DayOfWeek.Tuesday] = ComputeNonWorkingHours(value);
				OnTimeGridChanged(EventArgs.Empty);
			}
		}

		// Required by the designer
		private bool ShouldSerializeTuesdayWorkingHours()
		{
			return TuesdayWorkingHours != DefaultDailyWorkingHours;
		}

		// Required by the designer
		private void ResetTuesdayWorkingHours()
		{
			TuesdayWorkingHours = DefaultDailyWorkingHours;
		}

		/// <summary>
		/// The working hours for Wednesdays.
		/// </summary>
		[Description("The working hours for Wednesdays.")]
		[Category("WorkingHours")]
		public DateTimeInterval[] WednesdayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[DayOfWeek.Wednesday]; }
			set
			{
				if (value == null)
				{
					value = DefaultDailyWorkingHours;
				}
				else
				{
					value = CompactWorkingHours(value);
				}
				_workingHours[DayOfWeek.Wednesday] = value;
				_nonWorkingHours[DayOfWeek.Wednesday] = ComputeNonWorkingHours(value);
				OnTimeGridChanged(EventArgs.Empty);
			}
		}

		// Required by the designer
		private bool ShouldSerializeWednesdayWorkingHours()
		{
			return WednesdayWorkingHours != DefaultDailyWorkingHours;
		}

		// Required by the designer
		private void ResetWednesdayWorkingHours()
		{
			WednesdayWorkingHours = DefaultDailyWorkingHours;
		}

		/// <summary>
		/// The working hours for Thursdays.
		/// </summary>
		[Description("The working hours for Thursdays.")]
		[Category("WorkingHours")]
		public DateTimeInterval[] ThursdayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[DayOfWeek.Thursday]; }
			set
			{
				if (value == null)
				{
					value = DefaultDailyWorkingHours;
				}
				else
				{
					value = CompactWorkingHours(value);
				}
				_workingHours[DayOfWeek.Thursday] = value;
				_nonWorkingHours[DayOfWeek.Thursday] = ComputeNonWorkingHours(value);
				OnTimeGridChanged(EventArgs.Empty);
			}
		}

		// Required by the designer
		private bool ShouldSerializeThursdayWorkingHours()
		{
			return ThursdayWorkingHours != DefaultDailyWorkingHours;
		}

		// Required by the designer
		private void ResetThursdayWorkingHours()
		{
			ThursdayWorkingHours = DefaultDailyWorkingHours;
		}

		/// <summary>
		/// The working hours for Fridays.
		/// </summary>
		[Description("The working hours for Fridays.")]
		[Category("WorkingHours")]
		public DateTimeInterval[] FridayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[DayOfWeek.Friday]; }
			set
			{
				if (value == null)
				{
					value = DefaultDailyWorkingHours;
				}
				else
				{
					value = CompactWorkingHours(value);
				}
				_workingHours[DayOfWeek.Friday] = value;
				_nonWorkingHours[DayOfWeek.Friday] = ComputeNonWorkingHours(value);
				OnTimeGridChanged(EventArgs.Empty);
			}
		}

		// Required by the designer
		private bool ShouldSerializeFridayWorkingHours()
		{
			return FridayWorkingHours != DefaultDailyWorkingHours;
		}

		// Required by the designer
		private void ResetFridayWorkingHours()
		{
			FridayWorkingHours = DefaultDailyWorkingHours;
		}

		/// <summary>
		/// The working hours for Saturdays.
		/// </summary>
		[Description("The working hours for Saturdays.")]
		[Category("WorkingHours")]
		public DateTimeInterval[] SaturdayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[DayOfWeek.Saturday]; }
			set
			{
				if (value == null)
				{
					value = DefaultWeekEndWorkingHours;
				}
				else
				{
					value = CompactWorkingHours(value);
				}
				_workingHours[DayOfWeek.Saturday] = value;
				_nonWorkingHours[DayOfWeek.Saturday] = ComputeNonWorkingHours(value);
				OnTimeGridChanged(EventArgs.Empty);
			}
		}

		// Required by the designer
		private bool ShouldSerializeSaturdayWorkingHours()
		{
			return SaturdayWorkingHours != DefaultWeekEndWorkingHours;
		}

		// Required by the designer
		private void ResetSaturdayWorkingHours()
		{
			SaturdayWorkingHours = DefaultWeekEndWorkingHours;
		}

		/// <summary>
		/// The working hours for Sundays.
		/// </summary>
		[Description("The working hours for Sundays.")]
		[Category("WorkingHours")]
		public DateTimeInterval[] SundayWorkingHours
		{
			get { return (DateTimeInterval[]) _workingHours[DayOfWeek.Sunday]; }
			set
			{
				if (value == null)
				{
					value = DefaultWeekEndWorkingHours;
				}
				else
				{
					value = CompactWorkingHours(value);
				}
				_workingHours[DayOfWeek.Sunday] = value;
				_nonWorkingHours[DayOfWeek.Sunday] = ComputeNonWorkingHours(value);
				OnTimeGridChanged(EventArgs.Empty);
			}
		}

		// Required by the designer
		private bool ShouldSerializeSundayWorkingHours()
		{
			return SundayWorkingHours != DefaultWeekEndWorkingHours;
		}

		// Required by the designer
		private void ResetSundayWorkingHours()
		{
			SundayWorkingHours = DefaultWeekEndWorkingHours;
		}

		static DateTimeInterval[] CompactWorkingHours(ICollection intervals)
		{
			DateTimeInterval[] times = new DateTimeInterval[intervals.Count];
			int count = 0;
			foreach (DateTimeInterval interval in intervals)
			{
				times[count++] = new DateTimeInterval(
					DateTime.Today.Add(interval.Start.TimeOfDay),
					DateTime.Today.Add(interval.End.TimeOfDay));
			}
			return CompactWorkingTimes(times);
		}

		static DateTimeInterval[] CompactWorkingTimes(ICollection intervals)
		{
			if (intervals.Count == 0)
			{
				return new DateTimeInterval[0];
			}

			SortedList compactWorkingHours = new SortedList();
			foreach (DateTimeInterval workingTime in intervals)
			{
				DateTimeInterval newTime = workingTime;

				if (compactWorkingHours.Count == 0)
				{
					compactWorkingHours.Add(newTime.Start, newTime);
					continue;
				}

				// compute the indexes of the enclosing intervals will be join together
				// to form to compact the new interval
				bool start = false;
				bool end = false;
				int firstIndex = -1;
				int lastIndex = -1;
				for (int i = 0; i < compactWorkingHours.Count; i++)
				{
					DateTimeInterval interval = (DateTimeInterval) compactWorkingHours.GetByIndex(i);
					if (firstIndex == -1)
					{
						// look for the interval containing the start of the new time
						if (newTime.Start <= interval.Start)
						{
							start = false;
							firstIndex = i;
						}
						else if (newTime.Start < interval.End)
						{
							start = true;
							firstIndex = i;
						}
					}
					if (firstIndex != -1)
					{
						// the interval containing the start was found
						// look for the interval containing the end of the new time
						if (newTime.End <= interval.Start)
						{
							end = false;
							lastIndex = i;
							break;
						}
						if (newTime.End < interval.End)
						{
							end = true;
							lastIndex = i;
							break;
						}
					}
				}

				if (firstIndex == lastIndex && !start && !end)
				{
					// no interval must be join: the new time is a new member of the list
					compactWorkingHours.Add(newTime.Start, newTime);
					continue;
				}

				DateTimeInterval startInterval;
				DateTimeInterval endInterval;

				if (lastIndex == -1)
				{
					// the new time is the last new member of the list
					lastIndex = compactWorkingHours.Count;
				}
				if (!end)
				{
					--lastIndex;
				}
				startInterval = start ? (DateTimeInterval) compactWorkingHours.GetByIndex(firstIndex) : newTime;
				endInterval = end ? (DateTimeInterval) compactWorkingHours.GetByIndex(lastIndex) : newTime;

				// form the interval resulting from the merge of intervals
				// which are joining together at a given point

				DateTimeInterval resultingInterval = new DateTimeInterval(
					start ? startInterval.Start : newTime.Start,
					end ? endInterval.End : newTime.End);

				for (int i = lastIndex; i >= firstIndex; i--)
				{
					compactWorkingHours.RemoveAt(i);
				}

				// add it as a new interval
				compactWorkingHours.Add(resultingInterval.Start, resultingInterval);
			}

			DateTimeInterval[] results = new DateTimeInterval[compactWorkingHours.Count];
			compactWorkingHours.GetValueList().CopyTo(results, 0);
			return results;
		}

		static DateTimeInterval[] CompactContinuousWorkingTimes(ICollection intervals)
		{
			if (intervals.Count == 0)
			{
				return new DateTimeInterval[0];
			}
			
			System.Collections.Generic.List<DateTimeInterval> compactWorkingHours =
				new System.Collections.Generic.List<DateTimeInterval>(intervals.Count);

			DateTimeInterval lastvalue = DateTimeInterval.Empty;
			foreach (DateTimeInterval workingTime in intervals)
			{
				if (compactWorkingHours.Count == 0)
				{
					compactWorkingHours.Add(workingTime);
				}
				else
				{
					if (lastvalue.End >= workingTime.Start)
					{
						if (workingTime.End > lastvalue.End)
						{
							lastvalue.Duration = workingTime.End - lastvalue.Start;
							compactWorkingHours[compactWorkingHours.Count - 1] = lastvalue;
						}
					}
					else
					{
						compactWorkingHours.Add(workingTime);
					}
				}
				lastvalue = compactWorkingHours[compactWorkingHours.Count - 1];
			}

			return compactWorkingHours.ToArray();
		}

		#endregion

		#region Compute

		DateTimeInterval[] ComputeNonWorkingHours(DateTimeInterval[] intervals)
		{
			if (intervals.Length == 0)
			{
				return new DateTimeInterval[] { new DateTimeInterval(DateTime.Today, DateTime.Today.AddDays(1)) };
			}

			System.Collections.Generic.List<DateTimeInterval> result = new System.Collections.Generic.List<DateTimeInterval>();
			DateTime start = DateTime.Today;
			foreach (DateTimeInterval interval in intervals)
			{
				result.Add(
					new DateTimeInterval(
					start,
					DateTime.Today.Add(interval.Start.TimeOfDay)));
				start = DateTime.Today.Add(interval.End.TimeOfDay);
			}
			result.Add(new DateTimeInterval(start, DateTime.Today.AddDays(1)));
			return result.ToArray();
		}

		#endregion

		#region Paint

		Hashtable _nonWorkingHours = new Hashtable(7);

		internal protected override void Paint(Graphics g, RectangleF rect)
		{
			Color fgColor = ShouldSerializeForeColor() ? _foreColor : Color.FromArgb(100, _foreColor);
			Brush brush;
			if (!_useHatch)
			{
				brush = new SolidBrush(fgColor);
			}
			else
			{
				brush = new HatchBrush(_hatchStyle, _foreColor, _backColor);
			}

			Point oldOrigin = g.RenderingOrigin;

			if (brush is System.Drawing.Drawing2D.HatchBrush)
			{
				int horizontal = (int)(Math.Floor(TimeControl.GetLocation(TimeControl.ReferenceDate)) % 8);
				int vertical = (- TimeControl.VerticalOffset) % 8;
				g.RenderingOrigin = new Point(horizontal, vertical);
			}
		
			try
			{
				PaintNonWorkingTimeIntervals(g, brush, rect);
			}
			catch (InvalidOperationException)
			{
			}
			finally
			{
				brush.Dispose();
				g.RenderingOrigin = oldOrigin;
			}
		}

		void PaintNonWorkingTimeIntervals(Graphics g, Brush brush, RectangleF rect)
		{
			float currentSize = (float)((ITimeLine)TimeControl).GetSizeOf(TimeSpan.FromDays(1));
			if (currentSize < 10)
			{
				// do not paint
				return;
			}

			try
			{
				// Paint the intervals

				DateTime fromDate = TimeUtil.AddTimeUnit(TimeControl.FirstVisibleTime, TimeUnit.Day, -2);
				DateTime toDate = TimeUtil.AddTimeUnit(TimeControl.LastVisibleTime, TimeUnit.Day, 2);
				ITimeSampler sampler = new DefaultTimeSampler(fromDate, toDate, TimeUnit.Day);

				// Looking for the nonworking hours for each day of the view

				System.Collections.Generic.List<DateTimeInterval> nonWorkingHours =
					new System.Collections.Generic.List<DateTimeInterval>();

				DateTimeInterval[] nonWorkingTimes;
				foreach (DateTime sampledTime in sampler)
				{
					// get the nonworking hours for this day of the TimeGrid control visible zone
					if ((!PaintOnlyWeekEnds && currentSize >= 100)
						|| (sampledTime.DayOfWeek == DayOfWeek.Saturday || sampledTime.DayOfWeek == DayOfWeek.Sunday))
					{
						// Always paint on weekends,
						// so paint on workdays && (currentSize >= 100) by default
						// else, paint weekends only
						nonWorkingTimes = (DateTimeInterval[])_nonWorkingHours[sampledTime.DayOfWeek];
						if (nonWorkingTimes != null)
						{
							foreach (DateTimeInterval interval in nonWorkingTimes)
							{
								nonWorkingHours.Add(
									new DateTimeInterval(
									sampledTime.Date.Add(interval.Start.TimeOfDay),
									sampledTime.Date.Add(interval.Start.TimeOfDay).Add(interval.Duration)));
							}
						}
					}
				}

				nonWorkingTimes = CompactContinuousWorkingTimes(nonWorkingHours);

				// Paint the intervals
				foreach (DateTimeInterval interval in nonWorkingTimes)
				{
					RectangleF paintRect = TimeControl.GetIntervalBounds(interval);
					paintRect.Y = rect.Y;
					paintRect.Height = rect.Height;
					if (paintRect.Width >= 10 && g.IsVisible(paintRect))
					{
						PaintNonWorkingTime(g, brush, interval, paintRect);
					}
				}
			}
			catch (InvalidOperationException)
			{
			}
		}

		/// <summary>
		/// Paints the nonworking time area.
		/// </summary>
		/// <param name="g">Graphics context.</param>
		/// <param name="brush">Brush to be used to paint the nonworking time area.</param>
		/// <param name="interval">The <see cref="DateTimeInterval">DateTime interval</see> of the nonworking time area.</param>
		/// <param name="rect">Client area covered by the nonworking time area.</param>
		protected virtual void PaintNonWorkingTime(Graphics g, Brush brush, DateTimeInterval interval, RectangleF rect)
		{
			g.FillRectangle(brush, rect);
		}

		#endregion
	}
}
