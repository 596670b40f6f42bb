using ILOG.Concert;



namespace ILOG.SELVATO
{
	/// <summary>
	/// Class for the <b>OR</b> goal.
	/// </summary>
	public class CpxOrGoal:CpxGoal
	{
        internal Selvato.Goal _goal1;
		internal Selvato.Goal _goal2;
	
		/// <summary>
		/// Each estimator goes with the goal of the same number when its branch is made.
		/// </summary>
		internal double _est1;
		internal double _est2;
		
		/// <summary>
		/// Create the <b>OR</b> goal and the value of the goals estimators. 
		/// </summary>
		/// <param name="goal1"> the first goal. </param>
		/// <param name="goal2"> the second goal. </param>
		/// <param name="est1">  the estimator value of the first goal > 0. </param>
		/// <param name="est2">  the estimator value of the second goal > 0.		 
		/// </param>
		public CpxOrGoal(Selvato.Goal goal1, Selvato.Goal goal2, double est1, double est2):base()
		{
			 this._goal1 = goal1;
			 this._goal2 = goal2;
			 
			 this._est1 = est1;
			 this._est2 = est2;
		}
		
		/// <summary>
		/// Create the two node corresponding to the two goal with their estimator 
		/// value and return null.
		/// </summary>
		/// <param name="selvato"> the selvato IloSelvato external object.
		/// </param>
		public override Selvato.Goal Execute(Selvato selvato) 
		{
			// goal1 is branched before goal2, each with its own estimator; returning null means
			// nothing else follows on this node.
			base.GetNode().MakeBranch(_goal1, _est1);
			base.GetNode().MakeBranch(_goal2, _est2);
        
			return null;
		}
	}
}
