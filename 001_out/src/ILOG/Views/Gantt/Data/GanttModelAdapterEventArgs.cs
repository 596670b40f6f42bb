using System;
using System.Data;

namespace ILOG.Views.Gantt.Data{
/// <summary>
/// the <c>GanttModelAdapterEventArgs</c> contains information about the adaptation of the DataRow into an object.
/// </summary>
/// <seealso cref="GanttModelAdapter.RowAdapted"/>
public class GanttModelAdapterEventArgs : EventArgs {
	private object _entity;
	private DataRow _row;

	/// <summary>
	/// Constructs a GanttModelAdapterEventArgs.
	/// </summary>
	/// <param name="row">A DataRow instance.</param>
	/// <param name="entity">The entity resulting from the adaptation of the DataRow.</param>
	public GanttModelAdapterEventArgs(DataRow row,object entity) {
		// Both references are stored exactly as passed, with no null check. Neither one can be
		// replaced after construction, because the properties have getters only.
		_row = row;
		_entity = entity;
	}
	/// <summary>
	/// Retrieves the entity that the DataRow was converted into - this object has to be interpreted by your software.
	/// </summary>
	public object Entity {
		get {
			return _entity;
		}
	}
	/// <summary>
	/// Retrieves the DataRow that was at the origin of the entity.
	/// </summary>
	public DataRow DataRow {
		get {
			return _row;
		}
	}
}
}
