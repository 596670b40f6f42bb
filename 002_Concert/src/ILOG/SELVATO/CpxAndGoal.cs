/*
 * Combines two goals by adding both to the current node's goal stack, the second goal before the
 * first, then returning no successor goal.
 */
namespace ILOG.SELVATO {
using ILOG.SELVATO;
using ILOG.Concert;


public class CpxAndGoal : CpxGoal {
    internal Selvato.Goal _goal1;
    internal Selvato.Goal _goal2;
    public CpxAndGoal(Selvato.Goal goal1, Selvato.Goal goal2) {
	_goal1 = goal1; _goal2 = goal2;
    }
    public override Selvato.Goal Execute(Selvato selvato) {
		GetNode().AddGoalStack(_goal2);
		GetNode().AddGoalStack(_goal1);
		return null;
    }
} // class CpxAndGoal
  
}
