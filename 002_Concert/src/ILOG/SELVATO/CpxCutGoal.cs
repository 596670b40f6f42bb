 
/*
 * A goal that adds its single constraint as a cut to the current node and returns no successor.
 */
namespace ILOG.SELVATO {
using ILOG.Concert;
using ILOG.SELVATO;


public class CpxCutGoal : CpxGoal {
    internal ILOG.Concert.IConstraint _rng;
    public CpxCutGoal(ILOG.Concert.IConstraint rng) {
        _rng = rng;
    }
    public override Selvato.Goal Execute(Selvato selvato) {
        GetNode().AddCut(_rng);
	return null;
    }
} // class CpxCutGoal
  
}
