using System;
using System.Collections;
using ILOG.Concert;


namespace ILOG.SELVATO
{
	/// <summary>
	/// This class prunes the integer solution with a
	/// status feasible if there a better solution on some leaf.
	/// </summary>
	public class CpxGoalIncumbentCallback : Selvato.IncumbentCallback
	{
		internal SelvatoI         _selvato; // Access to the Selvato external object
		internal double         _eps;  // A tolerance needed to be able to reject 
									   // solutions 'better' than an improved 
									   // integer optimal solution
		
		/// <summary>
		/// Creates the CpxGoalIncumbentCallback object 
		/// </summary>
		/// <param name="selvato"> the selvato Selvato object. </param>
		/// <param name="eps">   a tolerance needed to be able to reject 
		///                      solutions 'better' than an improved 
		///                      integer optimal solution. This means that 
		///                      if the difference between a solution value and 
		///                      an improved integer optimal solution value is  
		///                      greater than this value then the solution is 
		///                      rejected. Notice that because of the overhead 
		///                      of resolving feasible leaves, one typically should 
		///                      not use a tolerance equal to the 'integrality 
		///                      gap' of the Selvato object, but rather a multiple 
		///                      ( e.g. 10 ) of the integrality gap. </param>
		public CpxGoalIncumbentCallback(SelvatoI selvato, double eps) : base()
		{
    			   _selvato =   selvato; 
			   _eps   =   eps;
		}
		
		/// <summary>
		/// The prune method  of <code>IloCpxGoalIncumbentCallback</code> reject
		/// the incumbent if there is a better solution by exploring the tree 
		/// from the current node. 
		/// </summary>
		public override void  Main()
		{
			//  Retrieve the associated node
			
			Selvato.NodeId n = GetNodeId();
			
			CpxNode nd = null;
			
			//   If the node is the 0 NodeId retrieve the root 
			
			if ( n._id == 0 )
			{
				nd = _selvato.GetRootNode();
			}
			else
			{
				Object a = GetNodeData();
				
				if ( (a != null) && ( a is CpxNode ) )
				{
                    nd = (CpxNode) a;
				}
			}
			
			if ( (nd!=null) && nd.HasGoals() )
			{
				nd = nd.Duplicate();
			
				//   Create the queue of nodes to speculatively
				//   evaluate.
			
				ArrayList nodes = new ArrayList();
				nodes.Add(nd);

				bool admissible  = false;			
		  
				//   Now loop until there is no node in the queue.
			
				while ( nodes.Count > 0 )
				{
				    nd = (CpxNode)nodes[0];
					nd.SetIncumbentCallback((CpxIncumbentCallback)cb);
					nd.PrepareToBranch();      
					nd.Solve();

					nodes.RemoveAt(0);
					
					//   First check if the tree was not fathomed
					
					if ( nd.IsFail() == false )
					{
						// If the resulting node is an integer feasible node
						// then we must add it to the tree to speculatively
						// evaluate it because we do not know yet if it is better
						// than the incumbent.
						
						if ( nd.CheckFeasibility(_eps) == true )
						{	
							//   If no new node was created, we are done 
							//   all leaves were integer feasible
							
							if ( nd.GetNNewNodes() == 0 )
							{
								admissible = true;
								break;
							}
							
							//   We need still to resolve all the leaves.
							
							for ( int i =0; i< nd.GetNNewNodes(); i++ )
							{
								CpxNode nnd = nd.GetNewNodes()[i];						
						
								nnd.SetIncumbentCallback((CpxIncumbentCallback)cb);
							
								bool feasible = nnd.CheckFeasibility(_eps);
							
								if ( ( feasible == true ) && ( nnd.HasGoals() == false ) )
								{	
									admissible = true;
									break;
								}
							
								if ( feasible == true )
								{								
									nodes.Add(nnd);
								}
							}
						
							if ( admissible == true )
							    break;
						}
					}
				}

				//   The current incumbent is not admissible prune it.
				if ( admissible == false )
                    Reject();
			}
    	}
	}
}
