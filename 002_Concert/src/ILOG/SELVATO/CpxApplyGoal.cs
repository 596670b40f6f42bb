/*
 * A goal that attaches a private clone of its node evaluator to the current node and switches off
 * the default search.
 */
namespace ILOG.SELVATO {
using System.Runtime.CompilerServices;
using ILOG.SELVATO;
using ILOG.Concert;


public class CpxApplyGoal : CpxGoal
{
    internal Selvato.NodeEvaluator _eval;
    internal static int _evalId = 0;
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal static int GetNewEvalId()
    {
      return _evalId++;
    }
      
    public CpxApplyGoal(Selvato.NodeEvaluator eval)
    {
	// Ids come from a synchronized static counter and are assigned only while the id is -1, so an
	// evaluator shared by several goals keeps one id.
	if (eval.GetId() == -1) {
	    eval._id = GetNewEvalId();
	}
	_eval = eval;
    }
      
    public override Selvato.Goal Execute(Selvato selvato)
    {
        Selvato.NodeEvaluator eval = _eval.MakeClone();
        GetNode().AddEvaluator(eval);
	selvato.SetDefaultSearch(false);
	return null;
    }
}// class ApplyGoal
  
}
