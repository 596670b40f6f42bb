/*
 * A goal that marks the current node as failed and returns nothing.
 */
namespace ILOG.SELVATO {
using ILOG.SELVATO;
using ILOG.Concert;


public class CpxFailGoal : CpxGoal {
    public override Selvato.Goal Execute(Selvato selvato) {
	GetNode().SetFail(true);
	return null;
    }
} // class CpxFailGoal
  
}
