using ILOG.Concert;


namespace ILOG.SELVATO
{
	/// <summary>
	/// Class <code>BranchAs</code> that implement Selvato BranchAs.
	/// </summary>
	public class CpxBranchAsSelvato : Selvato.Goal
	{
		/// <summary>
		/// Implement in this case recursive call to be as close as possible to the 
		/// Selvato method.  
		/// </summary>
		public override Selvato.Goal Execute(Selvato selvato) 
		{
			// The resulting goal.
			
			Selvato.Goal root = null; 
		
			// Get the number of branches from the father object.
			
			int nBranches = GetNbranches();

			// If there is branches. 
 
			if ( nBranches > 0 ) 
			{
				// Prepare the lits of IRange and retrieve the split values.
				
				IRange[][] lsplits = new IRange[nBranches][];
                double[] slacks = GetBranches(lsplits);
               
				
				// Branches fold left, each Or joining the tree so far with the next goal: three
				// branches give Or(Or(g0, g1, s0, s1), g2, s1, s2).
				for ( int i =0; i< nBranches ; i++ )
				{
					Selvato.Goal result = selvato.ConstraintGoal(lsplits[i]);
					
					if ( root != null ) 
						root = selvato.Or(root , result, 
							slacks[i-1], slacks[i]);
					else
						root = result;
			 	}
			}
			
			// Null when there are no branches.
			return root;
		}
	}
}
