/*
 * A goal that adds its whole array of constraints as cuts to the current node and returns no
 * successor.
 */
using ILOG.Concert;
using ILOG.SELVATO;

namespace ILOG.SELVATO {
public class CpxCutArrayGoal : CpxGoal {
    internal ILOG.Concert.IConstraint[] _rng;
    public CpxCutArrayGoal(ILOG.Concert.IConstraint[] rng) {
        _rng = rng;
    }
    public override Selvato.Goal Execute(Selvato selvato) {
        GetNode().AddCuts(_rng);
        return null;
    }
} // class CpxCutArrayGoal
  
}//namespace
