using System;
using ILOG.Views.Internal.Collections;
using WinForms = System.Windows.Forms;
namespace ILOG.Views.Gantt.Data {
	/// <summary>
	/// Event handler for the <see cref="ILOG.Views.Gantt.Data.PertChart.LevelingProgress"/> event.
	/// </summary>
	public class LevelingProgressEventArgs : EventArgs {
		
		internal float progress;
		internal bool error;
		internal IResource resource;
		private bool skip = false;
		internal DateTime date;
		
		/// <summary>
		/// Only progress is set here. error, resource and date keep their defaults (false, null,
		/// DateTime.MinValue) until the internal fields are assigned.
		/// </summary>
		internal LevelingProgressEventArgs(float progress) {
			this.progress = progress;
		}
		
		/// <summary>
		/// Starts false, and a handler may set it to true.
		/// </summary>
		public bool Skip {
			get { return skip; }
			set { skip = value; }
		}
		
		/// <value>
		/// the resource that is being overallocated. This value is only set when the
		/// <see cref="ILOG.Views.Gantt.Data.LevelingProgressEventArgs.CannotResolve">CannotResolve</see> is set to true.
		/// </value>
		public IResource OverallocatedResource {
			get { return resource; }
		}
		
		/// <value>
		/// the date were overallocation was detected. This value is only set when the
		/// <see cref="ILOG.Views.Gantt.Data.LevelingProgressEventArgs.CannotResolve">CannotResolve</see> is set to true.
		/// </value>
		public DateTime OverallocationDate {
			get { return date; }
		}
		
		/// <value>
		/// Indicate wether an error has occurred during levelling.
		/// The edge resource and overallocation date gives more details on this error.
		/// This value is only ust to true when the <see cref="ILOG.Views.Gantt.Data.SchedulingResource.Overallocation"/> is
		/// <see cref="ILOG.Views.Gantt.Data.Overallocation.CannotAdjust"/>.
		/// </value>
		public bool CannotResolve {
			get { return error; }
		}
		
		/// <value>Return the progress of the levelling operation in percent</value>
		public float PercentComplete {
			get { return progress; }
		}
	}
}
