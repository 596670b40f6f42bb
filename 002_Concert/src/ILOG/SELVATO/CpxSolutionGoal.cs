/*
 * A goal that tries a given solution by fixing each variable to its value with equality cuts,
 * returned as a constraint goal. If an objective was supplied, it first compares that objective
 * with the incumbent value.
 */
namespace ILOG.SELVATO {
public class CpxSolutionGoal : CpxGoal {
    internal ILOG.Concert.INumVar[] _vars;
    internal double[] _vals;
    internal double _obj;
    internal bool _tryObj;
    public CpxSolutionGoal(ILOG.Concert.INumVar[] vars, double[] vals) {
	_vars = vars; _vals = vals;
	_obj = 0.0; _tryObj = false;
    }
    public CpxSolutionGoal(ILOG.Concert.INumVar[] vars, double[] vals,
			   double obj) {
	_vars = vars; _vals = vals;
	_obj = obj; _tryObj = true;
    }
    public override Selvato.Goal Execute(Selvato selvato) {
	if (_tryObj) {
	    // check to see if obj is better than current incumbent
	    int sense = selvato._cplexi._getSense();
	    // The incumbent value comes from the incumbent callback when the node has one, otherwise
	    // from the branch callback.
	    double inc = (GetNode().GetIncumbentCallback() != null) 
		? GetNode().GetIncumbentCallback().GetObjValue()
		: GetNode().GetBranchCallback().GetIncumbentObjValue();
	    // With sense 1, an objective at or above the incumbent fails (inc 10, obj 10 fails); with
	    // any other sense, one at or below it fails.
	    if ((sense == 1 && _obj >= inc) ||
		(sense != 1 && _obj <= inc)) {
	        // new solution is worse, fail!
	        return selvato.FailGoal();
	    }
	}
	ILOG.Concert.IRange[] cuts = new ILOG.Concert.IRange[_vars.Length];
	for (int i = 0; i < _vars.Length; ++i) {
	    cuts[i] = selvato.Eq(_vars[i], _vals[i]);
	}
	return selvato.ConstraintGoal(cuts);
    }
} // class SolutionGoal

}
