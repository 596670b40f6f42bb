/*
 * Registers the constraint as a global cut and then as a local cut on the current node, returning
 * no successor goal.
 */
namespace ILOG.SELVATO {
using ILOG.Concert;
using ILOG.SELVATO;


public class CpxGlobalCutGoal : CpxGoal {
  internal ILOG.Concert.IConstraint _rng;
  public CpxGlobalCutGoal(ILOG.Concert.IConstraint rng) {
    _rng = rng;
  }
  public override Selvato.Goal Execute(Selvato selvato) {
    GetNode().AddGlobalCut(_rng);
    GetNode().AddCut(_rng);
    return null;
  }
} // class CpxGlobalCutGoal
  
}
