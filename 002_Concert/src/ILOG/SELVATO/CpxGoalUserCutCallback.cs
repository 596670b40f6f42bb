/*
 * A user-cut callback whose Main passes itself to SelvatoI.PostGlobalCuts; AddGlobalCut forwards a
 * range to Add with a second argument of 0.
 */
using ILOG.Concert;

namespace ILOG.SELVATO
{
public class CpxGoalUserCutCallback : ILOG.SELVATO.Selvato.UserCutCallback {
    internal SelvatoI _selvato;
    public CpxGoalUserCutCallback(SelvatoI selvato)
    {
        _selvato = selvato;
    }

    internal virtual void AddGlobalCut(IRange range)
    {
        this.Add(range, 0);
    }
    public override void Main()
    {
	_selvato.PostGlobalCuts(this);
    }
    
} // CpxGoalUserCutCallback
  
}
