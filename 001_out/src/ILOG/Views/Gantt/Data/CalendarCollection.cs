using System;
using System.Collections;
using ILOG.Views.Internal.Collections;
using WinForms = System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace ILOG.Views.Gantt.Data {
	/// <summary>
	/// Define a collection of <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/>
	/// </summary>
	/// <remarks>
	/// This class is iused by the and should not be used directly.
	/// </remarks>
	public class CalendarCollection : CollectionBase {
		
		public event EventHandler CollectionChanged;
		
		private ProjectSchedulingModel _model;
		
		internal CalendarCollection(ProjectSchedulingModel model) {
			_model = model;
		}
		
		private void CheckBase(WorkCalendar value) {
			if (!value.IsBaseCalendar) {
				throw new ArgumentException("calendar must be a base calendar");
			}
		}
		
		private void CheckBase(WorkCalendar[] value) {
			for (int i=0 ; i<value.Length ; i++) {
				this.CheckBase(value[i]);
			}
		}
		
		///<summary>
		///Get the <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance located at the specified index.
		///</summary>
		public WorkCalendar this[int index] {
			get { return (WorkCalendar)base.List[index]; }
			set {
				this.CheckBase(value);
				this.CheckRemove((WorkCalendar)base.List[index]);
				base.List[index] = value;
			}
		}
		
		private bool CheckActivity(SchedulingActivity a, WorkCalendar cal) {
			if ((object)a.Calendar == (object)cal)
				return true;
			foreach (SchedulingActivity child in a.ChildActivities) {
				if (CheckActivity(child, cal))
					return true;
			}
			return false;
		}
		
		private bool CheckActivity(SchedulingActivity a, WorkCalendar[] cals) {
			if (this.ContainsCal(cals, a.Calendar))
				return true;
			foreach (SchedulingActivity child in a.ChildActivities) {
				if (CheckActivity(child, cals))
					return true;
			}
			return false;
		}
		
		private bool CheckResource(SchedulingResource resource, WorkCalendar cal) {
			if ((object)resource.Calendar.BaseCalendar == (object)cal)
				return true;
			foreach (SchedulingResource child in resource.ChildResources) {
				if (CheckResource(child, cal))
					return true;
			}
			return false;
		}
		
		private bool CheckResource(SchedulingResource resource, WorkCalendar[] cals) {
			if (this.ContainsCal(cals, resource.Calendar.BaseCalendar))
				return true;
			foreach (SchedulingResource child in resource.ChildResources) {
				if (CheckResource(child, cals))
					return true;
			}
			return false;
		}
		
		private bool ContainsCal(WorkCalendar[] cals, WorkCalendar cal) {
			for (int i=0 ; i<cals.Length ; i++) {
				if ((object)cals[i] == (object)cal)
					return true;
			}
			return false;
		}
		
		private void CheckRemove(WorkCalendar[] cals) {
			if (this.ContainsCal(cals, _model.Calendar))
				throw new ArgumentException("Cannot remove project calendar from collection");
			foreach (SchedulingResource resource in _model.Resources) {
				if (CheckResource(resource, cals))
					throw new ArgumentException("calendar is used by a resource");
			}
			foreach (SchedulingActivity activity in _model.Activities) {
				if (CheckActivity(activity, cals))
					throw new ArgumentException("calendar is used by an activity");
			}
		}
		
		private void CheckRemove(WorkCalendar cal) {
			if ((object)cal == (object)_model.Calendar)
				throw new ArgumentException("Cannot remove project calendar from collection");
			foreach (SchedulingActivity activity in _model.Activities) {
				if (CheckActivity(activity, cal))
					throw new ArgumentException("calendar is used by an activity");
			}
			foreach (SchedulingResource resource in _model.Resources) {
				if (CheckResource(resource, cal))
					throw new ArgumentException("calendar is used by a resource");
			}
		}
		
		protected virtual void OnCollectionChanged(EventArgs e) {
			if (CollectionChanged != null) {
				CollectionChanged(this, e);
			}
		}
		
		protected override void OnInsertComplete(int index, object value) {
			this.OnCollectionChanged(EventArgs.Empty);
		}
		
		protected override void OnRemove(int index, object value) {
			this.CheckRemove((WorkCalendar)value);
		}
		
		protected override void OnClear() {
			WorkCalendar[] cals = new WorkCalendar[InnerList.Count];
			InnerList.CopyTo(cals);
			this.CheckRemove(cals);
		}
		
		protected override void OnRemoveComplete(int index, object value) {
			this.OnCollectionChanged(EventArgs.Empty);
		}
		
		protected override void OnSetComplete(int index, object oldValue, object newValue) {
			this.OnCollectionChanged(EventArgs.Empty);
		}
		
		protected override void OnClearComplete() {
			this.OnCollectionChanged(EventArgs.Empty);
		}
		
		/// <summary>
		/// Add a base <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance to the calendar collection. If the calendar is not a base calendar an exception is thrown.
		/// </summary>
		/// <param name="value">the base <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance to add</param>
		/// <exception cref="ArgumentException">If the specified calendar is not a base calendar</exception>
		/// <returns>the index were the calendar as been added</returns>
		/// <seealso cref="AddRange(ILOG.Views.Gantt.Data.WorkCalendar[])"/>
		/// <seealso cref="AddRange(ILOG.Views.Gantt.Data.CalendarCollection)"/>
		public int Add(WorkCalendar value) {
			this.CheckBase(value);
			return base.List.Add(value);
		}
		
		///<summary>
		///Add an array of base <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instances to the calendar collection. If one of the calendar is not a base calendar an exception is thrown.
		///</summary>
		///<param name="value">an array of base <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instances to add</param>
		///<exception cref="ArgumentException">If one the specified calendars is not a base calendar</exception>
		///<seealso cref="AddRange(ILOG.Views.Gantt.Data.CalendarCollection)"/>
		///<seealso cref="Add(ILOG.Views.Gantt.Data.WorkCalendar)"/>
		public void AddRange(WorkCalendar[] value) {
			this.InsertRange(this.Count, value);
		}
		
		///<summary>
		///Add the content of an other collection to this collection. If one of the calendar is not a base calendar an exception is thrown.
		///</summary>
		///<param name="value">a <see cref="ILOG.Views.Gantt.Data.CalendarCollection">CalendarCollection</see> object</param>
		///<exception cref="ArgumentException">If one the specified calendars is not a base calendar</exception>
		///<seealso cref="AddRange(ILOG.Views.Gantt.Data.WorkCalendar[])"/>
		///<seealso cref="Add(ILOG.Views.Gantt.Data.WorkCalendar)"/>
		public void AddRange(CalendarCollection value) {
			WorkCalendar[] calendars = new WorkCalendar[value.Count];
			value.CopyTo(calendars, 0);
			this.InsertRange(this.Count, calendars);
		}
		
		///<summary>
		///Return a boolean indicating if the collection contains a <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance.
		///</summary>
		///<param name="value">the <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance to search.</param>
		///<returns>True if the <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance is found in the collection, false otherwise</returns>
		public bool Contains(WorkCalendar value) {
			return base.List.Contains(value);
		}
		
		///<summary>
		///Copy the collection content to the specified array, starting at the specified index
		///</summary>
		///<param name="array">the array</param>
		///<param name="index">the starting index</param>
		public void CopyTo(Object[] array, int index) {
			base.List.CopyTo(array, index);
		}
		
		///<summary>
		///Return the index of the <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance in the collection.
		///</summary>
		///<param name="value">the <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance to search</param>
		///<returns>the index if found in the collection, -1 otherwise.</returns>
		public int IndexOf(WorkCalendar value) {
			return base.List.IndexOf(value);
		}
		
		///<summary>
		///Insert the <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance into the collection at the specified index. This method will throw an exception if the instance is not a base calendar
		///</summary>
		///<param name="index">the index where the calendar will be added</param>
		///<param name="value">the <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance to add</param>
		///<exception cref="ArgumentException">if the specified calendar is not a base calendar</exception>
		public void Insert(int index, WorkCalendar value) {
			this.CheckBase(value);
			base.List.Insert(index, value);
		}
		
		///<summary>
		///Remove the specified <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance from the collection.
		///</summary>
		///<param name="value">the <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance to remove</param>
		public void Remove(WorkCalendar value) {
			this.CheckRemove(value);
			base.List.Remove(value);
		}
		
		///<summary>
		///Remove a range of <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instance from the collection starting at index and removing count elements.
		///</summary>
		///<param name="index">the index from where to remove calendar</param>
		///<param name="count">the number of <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> to remove</param>
		///<exception cref="ArgumentException">if the range contains a <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> used by a model's resource or activity</exception>
		public void RemoveRange(int index, int count) {
			WorkCalendar[] cals = new WorkCalendar[count];
			InnerList.CopyTo(index, cals, 0, count);
			this.CheckRemove(cals);
			InnerList.RemoveRange(index, count);
			this.OnCollectionChanged(EventArgs.Empty);
		}
		
		///<summary>
		///Insert the array of <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> instances into the collection at the specified index. This method will throw an exception if one of the calendars is not a base calendar
		///</summary>
		///<param name="index">the index where the elements must be added</param>
		///<param name="value">the <see cref="ILOG.Views.Gantt.Data.WorkCalendar"/> array</param>
		///<exception cref="ArgumentException">If one the specified calendars is not a base calendar</exception>
		public void InsertRange(int index, WorkCalendar[] value) {
			this.CheckBase(value);
			base.InnerList.InsertRange(index, value);
			this.OnCollectionChanged(EventArgs.Empty);
		}
	}
}
