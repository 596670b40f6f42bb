 
/*
 * Registers the constraints as global cuts and then as local cuts on the current node, returning
 * no successor goal.
 */
namespace ILOG.SELVATO  {
public class CpxGlobalCutArrayGoal : CpxGoal {
    internal ILOG.Concert.IConstraint[] _rng;
    public CpxGlobalCutArrayGoal(ILOG.Concert.IConstraint[] rng) {
        _rng = rng;
    }
    public override Selvato.Goal Execute(Selvato selvato) {
	GetNode().AddGlobalCuts(_rng);
	GetNode().AddCuts(_rng);
        return null;
    }
} // class CpxGlobalCutArrayGoal

}
