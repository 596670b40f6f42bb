/*
 * Holds one search-tree node for goal-driven branching: a stack of pending goals, a stack of
 * search limits, a chain of node evaluators, and the local and global cuts collected while goals
 * run. Solve executes goals until it reaches an OR goal or until pending cuts must move into a
 * child. MakeBranch builds each child by copying these stacks, pushing the branch goal and eagerly
 * running its plain goals. Callbacks are attached only while goals run, so goals can read solution
 * values.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using ILOG.Concert;


namespace ILOG.SELVATO
{
	
	/// <summary>
	/// Class that represent a node.
	/// </summary>
	internal class CpxNode
	{
		
		/// <summary>
		/// Pushing creates a new head and popping only moves the head pointer, so a parent and its
		/// first child can share one chain without disturbing each other.
		/// </summary>
		protected class GoalStack 
		{
			internal GoalStack _prev;
			internal Selvato.Goal _goal;
			
			internal GoalStack(Selvato.Goal goal, GoalStack prev) 
	        {
				_goal = goal;
				_prev = prev;
	         }
		}
		
		protected class LimitStack 
		{
			internal LimitStack _prev;
			internal Selvato.SearchLimit _limit;
	
			internal LimitStack(Selvato.SearchLimit limit, LimitStack prev) 
	        {
				_limit = limit;
				_prev  = prev;
	        }
		}
		
		protected class EvaluatorInfo 
		{
			internal Selvato.NodeEvaluator _evaluator;
			internal double _evaluation;
			internal EvaluatorInfo _next;

			internal EvaluatorInfo(Selvato.NodeEvaluator evaluator)
			{
				_evaluator = evaluator;
				_evaluation = System.Double.MinValue;
				_next = null;
			}
	    }
		
		/// <summary>
		/// Capacity of _newNodes. Each MakeBranch call stores one child here, and an OR goal makes
		/// two calls.
		/// </summary>
		private const int MAX_NUM_NODES = 2;
		
		private GoalStack _goalStack;
		private LimitStack _limitStack;

		private EvaluatorInfo _evaluators;
		/// <summary>
		/// Points to the first evaluator that has not yet run on this node, so Evaluate resumes
		/// instead of rerunning earlier ones. It is null once all evaluators have run.
		/// </summary>
		private EvaluatorInfo _nextEval;

		
		private bool _fathomed;
	
		
		private bool _fail;
		
		private ArrayList  _ranges;
		private ArrayList  _globalRanges;
	
		private double _estimate;
		
		private CpxNode[] _newNodes;
		
		private int _nNewNodes;
	
		
		private CpxNodeCallback    _ndCallback;
		private CpxBranchCallback _brCallback;
		private CpxIncumbentCallback _incCallback;
		
		private int _nSons;
		
		private int _depth;
		private int _lDepth;
		
		internal Selvato _selvato;
		internal Selvato.NodeId _nId;	
		
		internal CpxNode(Selvato selvato, double est)
		{
			_goalStack = null;
			_limitStack= null;
			
			_evaluators= null;
			_nextEval  = null;

			_fathomed = false;
			_fail      = false;
			
			_ranges = new ArrayList();
			_globalRanges = new ArrayList();
			   
			_estimate  = est;
			_newNodes = new CpxNode[MAX_NUM_NODES];
			
			_nNewNodes = 0;
			
			_ndCallback = null;
			_brCallback = null;
			_incCallback = null;

			_nSons = 0;
			
			this._selvato = selvato;
		}
	
		internal Selvato GetSelvato() 
		{
			return _selvato;
		}
		
		
		internal virtual void AddGoalStack(Selvato.Goal goal) 
		{
			if ( goal == null )
				return;
			
			goal._node = null;
			GoalStack gStack = new GoalStack(goal, _goalStack);
			_goalStack = gStack;
		}
		
		
		internal Selvato.Goal PopGoalStack() 
		{
			if ( _goalStack == null )
				return null;
			
			Selvato.Goal goal = _goalStack._goal;
			_goalStack = _goalStack._prev;
			return goal;
		}
		
		
		internal void AddLimitStack(Selvato.SearchLimit limit) 
		{
			LimitStack lStack = new LimitStack(limit, _limitStack);
			_limitStack = lStack;
		}
		
		
		/// <summary>
		/// Scans from the most recently pushed limit. The first limit that is already violated, or
		/// whose CheckNode reports a violation, is marked violated and makes the node invalid, and
		/// no later limit is checked.
		/// </summary>
		internal bool CheckLimits() 
		{
			bool valid = true;
			
			LimitStack top = _limitStack;
			
			Selvato.SearchLimit lim = null;
			
			for ( ; top != null ; top = top._prev) 
			{
                lim = top._limit;
			
				if ( lim.IsViolated() || lim.CheckNode(this) ) 
				{
					valid = false;
					lim.SetViolated();
					break;
				}
			}
			
			return valid;
		}

	
		/// <summary>
		/// Executes plain CpxGoal goals on top of the stack, pushing whatever each one returns. It
		/// stops when the top is an OR goal, is not a CpxGoal, or the stack is empty. A goal that
		/// returns null simply lets the next goal run.
		/// </summary>
		internal void PerformBranch() 
		{	    
			while ( (_goalStack != null) && (_goalStack._goal!=null) && 
				 (!(_goalStack._goal is CpxOrGoal)) && 
				 (_goalStack._goal is CpxGoal) )
			{
				AddGoalStack(PopGoalStack().ExecuteNode(_selvato , this));
			}
		}
		
	
		internal void  AddCut(IConstraint rng)
		{
			_ranges.Add(rng);
		}
		
	
		internal void  AddCuts(IConstraint[] rng)
		{
			for ( int i =0; i< rng.Length; i++ )
				_ranges.Add(rng[i]);
		}
		
	
		internal void  AddGlobalCut(IConstraint rng)
		{
			_globalRanges.Add(rng);
		}
		
	
		internal void  AddGlobalCuts(IConstraint[] rng)
		{
			for ( int i =0; i< rng.Length; i++ )
				_globalRanges.Add(rng[i]);
		}
	
	
		/// <summary>
		/// Resets children and cuts before goals run again, so a node that is solved again collects
		/// only fresh cuts.
		/// </summary>
		internal void  PrepareToBranch()
		{
			_newNodes = new CpxNode[MAX_NUM_NODES];
			_ranges =  new ArrayList();
			_globalRanges = new ArrayList();
		}
		
		
		internal void  SetNodeCallback(CpxNodeCallback cb)
		{
			_ndCallback = cb;
		}
		
		
		internal CpxNodeCallback GetNodeCallback()
		{
			return _ndCallback;
		}
		
		
		
		internal void  SetBranchCallback(CpxBranchCallback cb, long nId)
		{
			_brCallback = cb;
		}
		

		internal CpxBranchCallback GetBranchCallback()
		{
			return _brCallback;
		}
		
		
		
		internal void  SetIncumbentCallback(CpxIncumbentCallback cb)
		{
			_incCallback = cb;
		}
		
	
		
		internal CpxIncumbentCallback GetIncumbentCallback()
		{
			return _incCallback;
		}
		
		
	
		/// <summary>
		/// The child borrows this node's callbacks so its eager goals can query values, and they
		/// are cleared afterwards. Example: from depth 3 and left depth 2, the first child gets
		/// depth 4 and left depth 3. A second child gets depth 4 and left depth 2, which gives a
		/// right depth of 2.
		/// </summary>
		internal CpxNode MakeBranch(Selvato.Goal goal, double est)
		{
			CpxNode node = new CpxNode(_selvato, est);
			
			CopyGoalStack(node);
			CopyLimitStack(node);
			CopyEvaluators(node);		
			
			lock ( node )
			{
				node._nextEval = node._evaluators;
			}
			
			node._incCallback = _incCallback;
			node._brCallback = _brCallback;
			node._ndCallback = _ndCallback;

			node.AddGoalStack(goal);
			node.PrepareToBranch();
			node.PerformBranch();
			
			node._incCallback = null;
			node._brCallback = null;
			node._ndCallback = null;
			
			node._depth = _depth + 1;
			
			if ( _nSons == 0 )
				node._lDepth = _lDepth + 1;
			else
				node._lDepth = _lDepth;
			
			_nSons++;
			_newNodes[_nNewNodes++] = node;
			
	        return node;
		}
		
	
		internal bool IsFail()
		{
			return _fail;
		}
		
		internal void SetFail(bool fail)
		{
			_fail = fail;
		}
		
		
		internal int GetLeftDepth()
		{
			return _lDepth;
		}
		
		
		internal int GetRightDepth()
		{
			return (_depth - _lDepth);
		}
		
		internal int GetDepth()
		{
			return _depth;
		}

		
		/// <summary>
		/// Synchronized on the instance. Runs each pending evaluator once, initializing it on first
		/// use, and stops as soon as an evaluation of Double.MaxValue marks the node fathomed.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		internal void Evaluate(int nodeId)
		{
			while ( ( _nextEval != null ) && ( !_fathomed ) )
			{
                if ( _nextEval._evaluator.IsInit() == false )
					_nextEval._evaluator.InitNode(this);

				_nextEval._evaluation = _nextEval._evaluator.EvaluateNode(this, nodeId);

				if ( _nextEval._evaluation == (Double.MaxValue) )
					_fathomed = true;
				
				_nextEval = _nextEval._next;
			}
		}
		
	
		/// <summary>
		/// Walks both evaluator chains pairwise while their ids match. At the first pair where
		/// CallSubsume(other, this) holds, the result is true. Where CallSubsume(this, other) holds
		/// instead, the result is false. Ties move on to the next pair. A null node, no evaluators,
		/// all ties or a mismatched id all give true. The node callback adopts a node as best only
		/// on false.
		/// </summary>
		internal bool Subsume(CpxNode node)
		{
			if ( ( node == null ) || ( _evaluators == null ) )
				return true;
	           
			bool b = true;  
			
			EvaluatorInfo next1 = _evaluators;
			EvaluatorInfo next2 = node._evaluators;
	        
			while ( ( next1 != null ) && 
				   ( next2 != null ) &&
				   ( next1._evaluator.GetId() == next2._evaluator.GetId() ) ) 
			{					
				if ( next1._evaluator.CallSubsume(next2._evaluation, next1._evaluation) == true )
					break;
					                
				if ( next1._evaluator.CallSubsume(next1._evaluation, next2._evaluation) == true ) 
				{
					b = false;
					break;
				} 
				
				next1 = next1._next;
				next2 = next2._next;
			}
          
			return b;
		}
		
		
		internal bool IsFathomed()
		{
			return _fathomed;
		}
		
		/// <summary>
		/// Appends at the end of the chain. If every earlier evaluator has already run (_nextEval
		/// is null), the new one becomes next, so a later Evaluate picks it up.
		/// </summary>
		internal void AddEvaluator(Selvato.NodeEvaluator newEval)
		{
	    	 if ( _evaluators == null )
		     {
				_evaluators  = new EvaluatorInfo(newEval);
			
				lock ( this )
				{
                    _nextEval = _evaluators;
				}
			}
		     else 
		     {		    
			    EvaluatorInfo ed = _evaluators;
				
				while ( ed._next != null )
				    	ed = ed._next;

				ed._next  = new EvaluatorInfo(newEval);

				lock ( this )
				{
					if ( _nextEval == null )
					    _nextEval = ed._next;
				}
			}
		}
		
		
	
		/// <summary>
		/// The first child (while _nSons is 0) shares this node's evaluator objects. Each later
		/// child receives clones, so its evaluation state is its own.
		/// </summary>
		internal void CopyEvaluators(CpxNode node)
		{
			EvaluatorInfo ed = _evaluators;
	   
			while ( ed != null )
			{
				if ( _nSons == 0 )
					node.AddEvaluator(ed._evaluator);
				else
					node.AddEvaluator(ed._evaluator.MakeClone());
				
				ed = ed._next;
			}
		}
		
		
		/// <summary>
		/// Uses the same sharing rule as CopyEvaluators. Walking from the top and pushing each
		/// entry leaves the child's stack in reverse order.
		/// </summary>
		internal void CopyLimitStack(CpxNode node)
		{
			LimitStack lim= _limitStack;
			
			while ( lim != null ) 
			{
				if ( _nSons == 0 )
					node.AddLimitStack(lim._limit);
				else
					node.AddLimitStack(lim._limit.MakeClone());
				
				lim = lim._prev;
			}
		}
		
		
		/// <summary>
		/// The first child shares the same chain object. Later children get a fresh chain of cloned
		/// goals in the same top-to-bottom order.
		/// </summary>
		internal void CopyGoalStack(CpxNode node)
		{
			GoalStack goal= _goalStack;
		
			if ( goal != null ) 
			{
				if ( _nSons != 0 ) 
				{
					GoalStack copy = new GoalStack(goal._goal.MakeClone(), null);
					node._goalStack = copy;
					
					while ( goal._prev != null ) 
					{
						goal = goal._prev;
						copy._prev = new GoalStack(goal._goal.MakeClone(), null);
						copy = copy._prev;
					}
				}
				else
			 		node._goalStack = _goalStack;
			}
		}


		/// <summary>
		/// Unless the first goal popped is an OR goal, a loop executes goals and pushes their
		/// results. The loop stops at an empty stack, at an OR goal, or at a non-CpxGoal once cuts
		/// are pending. Then either one child is made carrying the remaining goal (or no goal, if
		/// only cuts are pending), or the goal in hand is executed here. An OR goal executed here
		/// calls MakeBranch twice.
		/// </summary>
		internal void  Solve()
		{	
            if ( _goalStack != null ) 
			{				
				Selvato.Goal goal = PopGoalStack();

				if ( !(goal is CpxOrGoal) )
				{
					do
					{
						AddGoalStack(goal.ExecuteNode(_selvato, this));
						
						goal = PopGoalStack();
						
						if ( ( goal == null ) || 
							( !(goal is CpxGoal) &&
							( _ranges.Count != 0 ) ) )
							break;
					}
					while ( !(goal is CpxOrGoal) );
				}
					
				if ( ( ( goal == null ) && ( _ranges.Count != 0 ) ) ||
					( ( goal != null ) && (!(goal is CpxGoal)) ) )
				{					
					MakeBranch(goal, _estimate);
				}
				else 
				{
					if ( goal != null )
						AddGoalStack(goal.ExecuteNode(_selvato, this));
				}
			}
		}
		
	
		internal int GetNNewNodes()
		{
			return _nNewNodes;
		}
		
		
		internal double GetEstimate()
		{ 
			return _estimate;
		}
		
		
		internal CpxNode[] GetNewNodes()
		{ 
			return _newNodes;
		}
		
	
		internal void  DelNewNodes()
		{
			_nNewNodes = 0;
			_newNodes = null;
		}
		
		
		internal ArrayList GetCuts()
		{
			return _ranges;
		}
		
	
		
		internal ArrayList GetGlobalCuts()
		{ 
			return _globalRanges;
		}
	
		internal bool HasGoals()
		{
			return ( _goalStack != null );
		}
		
	
		/// <summary>
		/// Forces _nSons to 1 so CopyGoalStack clones every goal, then sets it to 0 in finally even
		/// if cloning throws. Only the goals and the estimate are carried over.
		/// </summary>
		internal CpxNode Duplicate()
		{
			CpxNode node = new CpxNode(_selvato, _estimate);
			
			try
			{
				_nSons = 1;
				CopyGoalStack(node);
			}
			finally
			{
				_nSons = 0;
			}
			
			return node;
		}
	
		
		internal double GetValue(CpxNumExpr expr)
		{
	    	if ( _incCallback != null )
		        return _incCallback.GetValue(expr);
		    else 
		        return _brCallback.GetValue(expr);
	    }
		
	
		/// <summary>
		/// Every local cut and then every global cut must be a CpxRange, and _incCallback must be
		/// set. Infinite bounds (MinValue, MaxValue) are skipped. A value fails once it lies at
		/// least eps beyond a finite bound: with lower bound 5 and eps 0.5, 4.5 is rejected and 4.6
		/// is accepted.
		/// </summary>
		internal bool CheckFeasibility(double eps)
		{
			for ( int i = 0; i < _ranges.Count; i++ )
			{
				CpxRange r = (CpxRange) _ranges[i];
		        CpxNumExpr expr = r.GetCpxExpr();
				double val = _incCallback.GetValue(expr);
				
				if ( r.GetLB()!=Double.MinValue )
				{
					if ( val <= r.GetLB() - eps )
						return false;
				}
				
				if ( r.GetUB()!= Double.MaxValue )
				{
					if ( val >= (r.GetUB() + eps) )
						return false;
				}
			}

			for ( int i = 0; i < _globalRanges.Count; i++ )
			{
				CpxRange r = (CpxRange) _globalRanges[i];
		        CpxNumExpr expr = r.GetCpxExpr();
				double val = _incCallback.GetValue(expr);
				
				if ( r.GetLB()!=System.Double.MinValue ) 
				{
					if ( val <= r.GetLB() - eps ) 
						return false;
				}
				
				if ( r.GetUB() != Double.MaxValue ) 
				{
					if ( val >= (r.GetUB() + eps) ) 
						return false;
				}
	        }
			
			return true;
		}
	}
}
