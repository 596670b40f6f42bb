/*
 * A lazy-constraint callback whose Main hands itself to the owning SelvatoI's PostGlobalCuts;
 * AddGlobalCut adds a range through this callback's Add.
 */
using ILOG.Concert;
namespace ILOG.SELVATO
{
public class CpxGoalLazyConstraintCallback : ILOG.SELVATO.Selvato.LazyConstraintCallback {
    internal SelvatoI _selvato;
    public CpxGoalLazyConstraintCallback(SelvatoI selvato)
    {
        _selvato = selvato;
    }

    internal virtual void AddGlobalCut(IRange range)
    {
        this.Add(range);
    }
    public override void Main()
    {
	_selvato.PostGlobalCuts(this);
    }
    
} // CpxGoalLazyConstraintCallback
  
}
