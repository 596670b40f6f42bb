/*
 * Lets a property grid show and pick WorkCalendar values by name, limited to the base calendars of
 * the scheduling model being edited. Each conversion first finds that model from the descriptor
 * context's Instance. GetStandardValues lists its base calendars, ConvertTo shows a calendar as
 * its CalendarName, and ConvertFrom maps a chosen name back to the matching calendar object.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;

namespace ILOG.Views.Gantt.Data {
	
	/// <summary>
	/// Type converter that translate base <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/>
	/// into a collection of <see cref="WorkCalendar.CalendarName">names</see>.
	/// </summary>
	internal class BaseCalendarsTypeConverter : TypeConverter {
		
		/// <summary>
		/// Returns null when there is no context or the instance is none of the five handled types;
		/// the scheduling objects reach their model through GanttModel.
		/// </summary>
		private static ProjectSchedulingModel ModelFromContext(ITypeDescriptorContext context) {
			if (context == null)
				return null;
			object instance = context.Instance;
			ProjectSchedulingModel edited = null;
			if (instance is ProjectSchedulingModel) {
				edited = (ProjectSchedulingModel)instance;
			} else if (instance is SchedulingResource) {
				edited = ((SchedulingResource)instance).GanttModel;
			} else if (instance is SchedulingActivity) {
				edited = ((SchedulingActivity)instance).GanttModel;
			} else if (instance is SchedulingReservation) {
				edited = ((SchedulingReservation)instance).GanttModel;
			} else if (instance is SchedulingConstraint) {
				edited = ((SchedulingConstraint)instance).GanttModel;
			}
			return edited;
		}
		
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			ProjectSchedulingModel model = ModelFromContext(context);
			if (model == null) {
				// With no model there is nothing to offer, so the list is empty instead of
				// failing.
				return new StandardValuesCollection(new object[0]);
			}
			object[] ret = new object[model.BaseCalendars.Count];
			model.BaseCalendars.CopyTo(ret, 0);
			return new StandardValuesCollection(ret);
		}
		
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}
		public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value) {
			if (value is string) {
				ProjectSchedulingModel model = ModelFromContext(context);
				if (model != null) {
					foreach (WorkCalendar cal in model.BaseCalendars) {
						// Exact, case-sensitive comparison; the first matching calendar wins, so
						// duplicate names resolve to the earlier entry in BaseCalendars.
						if (cal.CalendarName == (string)value)
							return cal;
					}
				}
			}
			// Reached when no model is found or no name matches; the base TypeConverter then
			// throws NotSupportedException.
			return base.ConvertFrom(context, culture, value);
		}
		
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) {
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}
		
		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType) {
			if (destinationType == typeof(string)) {
				return ((WorkCalendar)value).CalendarName;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		
		/// <summary>
		/// Together with GetStandardValuesSupported, this restricts input to the listed calendars
		/// instead of free text.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return true;
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}
	}
}
