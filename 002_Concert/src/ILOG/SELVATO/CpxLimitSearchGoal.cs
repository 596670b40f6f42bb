using ILOG.Concert;

namespace ILOG.SELVATO
{
	/// <summary>
	/// Class that represents the SearchLimit goals.
	/// </summary>
	public class CpxLimitSearchGoal: CpxGoal
	{
        internal Selvato.SearchLimit _limit;

		/// <summary>
		/// Constructor of a <code>CpxLimitSearchGoal</code> class.
		/// </summary>
		/// <param name="limit">   the limit. </param>
		public CpxLimitSearchGoal(Selvato.SearchLimit limit) : base()
		{
			_limit = limit;
		}

		/// <summary>
		/// Overwrite the Execute method of Goal for search limit, push 
		/// the limit on the limit stack of the node attached to the cpx and 
		/// do not return a goal.
		/// </summary>
		/// <param name="selvato"> the selvato IloSelvato.
		/// </param>
		public override Selvato.Goal Execute(Selvato selvato) 
		{
			// Each execution pushes a fresh clone, so the pushed limit keeps its own state for
			// this node instead of sharing the stored one.
			Selvato.SearchLimit limit = _limit.MakeClone();
			
			limit.InitNode(base.GetNode());
		        base.GetNode().AddLimitStack(limit);
					
		        // Returning null adds no further goal.
		        return null;
		}
    }
}
