using System;
using ILOG.Concert;



namespace ILOG.SELVATO
{

	/// <summary>
	/// Class which guides the tree search.
	/// </summary>
	public class CpxGoalNodeCallback : Selvato.NodeCallback
	{
		internal SelvatoI _selvato; // The base Selvato object
		
		/// <summary>
		/// Creates the <code>CpxGoalNodeCallback</code> object. 
		/// </summary>
		/// <param name="selvato"> the selvato Selvato object. </param>
		public CpxGoalNodeCallback(SelvatoI selvato) : base()
		{
    			   _selvato = selvato;
		}
		
		/// <summary>
		/// The node selection callback 
		/// </summary>
		public override void  Main()
		{
			int bestn = - 1;
			
			CpxNode bestnode = null;
			
			if ( _selvato.UseDefaultSearch() )
				return ; 
			
			int rem = GetNremainingNodes();
			
			//  Select the oldest created.
	
			if ( rem > 0 )
			{
				bestn = 0;					
				bestnode =(CpxNode) GetNodeData(0);
			}

			for ( int n = 0; n < rem ; n++ )
			{
				Object o = GetNodeData(n);
				
				if ( ( o!=null ) && (o is CpxNode) )
				{
					CpxNode nd =(CpxNode) o; 
					nd.SetNodeCallback((CpxNodeCallback)cb);
					nd.Evaluate(n); 
				
					if ( (nd.IsFathomed() != true ) && 
						( nd.Subsume(bestnode) == false ) )
					{
						bestnode = nd;
						bestn = n;
					}
				}
			}
			
			//   Select the node that is the most promising
			
			if ( bestn != -1 )
			    SelectNode(bestn);	 
		}
	}
}
