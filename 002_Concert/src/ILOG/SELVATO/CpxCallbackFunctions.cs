/*
 * These adapters are called from the native layer with raw callback arguments. Each one casts
 * cbhandle to SelvatoI, asks for the calling context id, and looks up the user callback registered
 * for that kind and context. It then copies the arguments in, runs Callmain and copies any by-ref
 * results back out. The normal path returns 0, and an aborted callback gives -1. A nonzero status
 * from the lookup or from a caught Concert.Exception becomes the return value. When no callback is
 * registered, nothing runs and 0 is returned.
 */
namespace ILOG.SELVATO {
using System;
using Concert = ILOG.Concert;
using ILOG.Concert;

/// <summary>
/// One CallIt satisfies both branch interfaces because their signatures are identical, so a single
/// instance can be registered for either kind.
/// </summary>
public class CpxBranchCallbackFunction
    : SelvatoStubs.BranchCallbackFunction, SelvatoStubs.BranchNoSolCallbackFunction 
{
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle,
		int brtype, int brset, int nodecnt, int bdcnt, int[] nodebeg,
		int[] xindex, byte[] lu, double[] bd,
		double[] nodeest, ref int useraction) {
	try {
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int[] contextidP = new int[1];
	    int status;
	    // The info query fills contextidP[0] with the caller's context id, which selects among
	    // per-context callback objects. A nonzero status is returned at once, so no user code
	    // runs.
	    status = SelvatoStubs.CPXgetcallbackinfo (xenv, cbdata, wherefrom,
						    123, contextidP );
	    if ( status != 0 )
		return status;

	    CpxBranchCallback cl = (CpxBranchCallback) cpx.GetCallback (CpxCallback.Type.Branch,
									contextidP[0]);
	    if ( cl != null ) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		cl.SetBrType     (brtype);
		cl.SetBrSet      (brset);
		cl.SetNodeCnt    (nodecnt);
		cl.SetBdCnt      (bdcnt);
		cl.SetNodeEst    (nodeest);
		cl.SetNodeBeg    (nodebeg);
		cl.SetXIndex     (xindex);
		cl.SetLU         (lu);
		cl.SetBD         (bd);
		// By-ref values are wrapped in one-element arrays so the callback can write to them. The
		// value read back afterwards is what the native caller sees.
		cl.SetUserAction (new int [] { useraction });
		cl.Callmain ();
		useraction = cl.GetUserAction ();
		// useraction is written back before the abort check, so the action set by an aborting
		// callback still reaches the caller together with the -1.
		if ( cl.IsAborted() ) 
		    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    // Errors raised inside the callback are turned into a status code instead of unwinding
	    // into native code. Exception types other than Concert.Exception are not caught here.
	    return ((CpxException) e).GetStatus ();
  	}

	return 0;
   }  
}

public class CpxDeleteNodeCallbackFunction
    : SelvatoStubs.DeleteNodeCallbackFunction
{    
    public
    void CallIt (IntPtr xenv, int wherefrom, Object cbhandle, Int64 seqnum, Object nodedata) {
	// Only node data of the NodeData type is released. Any other object attached to the node is
	// ignored, and there is no status to report.
	if ( nodedata is Selvato.MIPCallback.NodeData ) {
	    ((Selvato.MIPCallback.NodeData) nodedata).Delete();
	}
 }
}

public class CpxUserCutCallbackFunction : SelvatoStubs.UserCutCallbackFunction
{  
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle,
	    	ref int useraction) {
	try {
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int[] contextidP = new int[1];
	    int status;
	    status = SelvatoStubs.CPXgetcallbackinfo (xenv, cbdata, wherefrom,
						    123, contextidP );
	    if ( status != 0 )
		return status;

	    // This follows the same flow as the branch adapter, but only useraction is passed through
	    // and returned.
	    CpxCutCallback cl = (CpxCutCallback) cpx.GetCallback( CpxCallback.Type.UserCut,
								  contextidP[0]);

	    if (cl != null) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		cl.SetUserAction (new int [] { useraction });
		cl.Callmain ();
		useraction = cl.GetUserAction ();
		if (cl.IsAborted ()) 
		    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    return ((CpxException) e).GetStatus ();
  	}
	return 0;
   }  
}

public class CpxLazyConstraintCallbackFunction : SelvatoStubs.LazyConstraintCallbackFunction
{
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle,
		ref int useraction) {
	try {
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int[] contextidP = new int[1];
	    int status;
	    status = SelvatoStubs.CPXgetcallbackinfo (xenv, cbdata, wherefrom,
						    123, contextidP );
	    if ( status != 0 )
		return status;

	    // Lazy constraints use the same CpxCutCallback class as user cuts; only the callback type
	    // in the lookup differs.
	    CpxCutCallback cl = (CpxCutCallback) cpx.GetCallback(CpxCallback.Type.LazyConstraint,
								 contextidP[0] );

	    if (cl != null) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		cl.SetUserAction (new int [] { useraction });
		cl.Callmain ();
		useraction = cl.GetUserAction ();
		if (cl.IsAborted ()) 
		    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    return ((CpxException) e).GetStatus ();
  	}
	return 0;
   }
}

public class CpxHeuristicCallbackFunction : SelvatoStubs.HeuristicCallbackFunction
{
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle,
		ref double objval, double[] x, ref int checkfeas_p, ref int useraction) {

	try {
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int[] contextidP = new int[1];
	    int status;
	    status = SelvatoStubs.CPXgetcallbackinfo (xenv, cbdata, wherefrom,
						    123, contextidP );
	    if ( status != 0 )
		return status;

	    CpxHeuristicCallback cl = (CpxHeuristicCallback) cpx.GetCallback(CpxCallback.Type.Heuristic,
									     contextidP[0]);
	    if (cl != null) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		// objval, checkfeas_p and useraction are all round-tripped, so the callback may change the
		// objective value. x is handed over directly, not wrapped.
		cl.SetObjVal (new double [] { objval });
		cl.SetX (x);
		cl.SetChkFeas (new int [] { checkfeas_p });
		cl.SetUserAction (new int [] { useraction });	
		cl.Callmain ();
		// Results come back from the one-element arrays held in the callback's fields rather than
		// through getter methods.
		objval = cl._objVal[0];
		checkfeas_p = cl._checkFeas[0];
		useraction = cl._userAction[0];
		if (cl.IsAborted ()) 
		    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    return ((CpxException) e).GetStatus ();
  	}

	return 0;
   }    
}

public class CpxIncumbentCallbackFunction : SelvatoStubs.IncumbentCallbackFunction
{   
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle,
		double objval, double[] x, ref int isfeas_p, ref int useraction) {

	try {
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int[] contextidP = new int[1];
	    int status;
	    status = SelvatoStubs.CPXgetcallbackinfo (xenv, cbdata, wherefrom,
						    123, contextidP );
	    if ( status != 0 )
		return status;

	    CpxIncumbentCallback cl = (CpxIncumbentCallback) cpx.GetCallback(CpxCallback.Type.Incumbent,
									     contextidP[0]);
	    if (cl != null) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		// objval is input only here, so just the feasibility flag and the user action are copied
		// back.
		cl.SetObjVal (objval);
		cl.SetX (x);
		cl.SetIsFeas (new int [] { isfeas_p });
		cl.SetUserAction (new int [] { useraction });
		cl.Callmain ();
		isfeas_p = cl._isFeas[0];
		useraction = cl._userAction[0];
		if (cl.IsAborted ()) 
		    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    return ((CpxException) e).GetStatus ();
  	}

	return 0;
   }     
}


internal class CpxLPCallbackFunction : SelvatoStubs.LPCallbackFunction
{
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle) {
	try {
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int   contextid = 0; //unclonable callback
	    CpxCallback cl = null;
	    // wherefrom picks the callback kind: 4 and 5 map to Crossover, 1, 2 and 9 to Simplex, and
	    // 6 and 8 to Barrier. Case 7 matches but leaves cl null, so the call returns 0 without
	    // running anything.
	    switch (wherefrom) {
	    case 4:
	    case 5:
		cl = cpx.GetCallback( CpxCallback.Type.Crossover, contextid);
		break;
	    case 1:
	    case 2:
	    case 9:
		cl = cpx.GetCallback( CpxCallback.Type.Simplex, contextid);
		break;
	    case 6:
	    case 8:
		cl = cpx.GetCallback( CpxCallback.Type.Barrier, contextid);
		break;
	    case 7:
		break;
	    default:
		// This SystemException is not a Concert.Exception, so the catch below does not handle it
		// and it leaves CallIt.
		throw new SystemException(
			"unexpected wherefrom (" + wherefrom + ")");

	    }
	    if ( cl != null ) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		cl.Callmain ();
		if (cl.IsAborted ()) 
	    	    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    return ((CpxException) e).GetStatus ();
  	}
	return 0;
   }
}

public class CpxMIPCallbackFunction : SelvatoStubs.MIPCallbackFunction
{
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle) {
	try {
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int[] contextidP = new int[1];
	    int status;
	    status = SelvatoStubs.CPXgetcallbackinfo (xenv, cbdata, wherefrom,
						    123, contextidP );
	    if ( status != 0 )
		return status;

	    CpxCallback cl;
	    // Values 107 to 110 each select a specific probing or cut callback. Every other wherefrom
	    // falls through to the general MIP callback, so cl is assigned on every path before use.
	    switch (wherefrom) {
	    case 107:
		cl = cpx.GetCallback(CpxCallback.Type.Probing, contextidP[0]);
		break;
	    case 109:
		cl = cpx.GetCallback(CpxCallback.Type.DisjunctiveCut, contextidP[0]);
		break;
	    case 108:
		cl = cpx.GetCallback(CpxCallback.Type.FractionalCut, contextidP[0]);
		break;
	    case 110:
		cl = cpx.GetCallback(CpxCallback.Type.FlowMIRCut, contextidP[0]);
		break;
	    default:
		cl = cpx.GetCallback(CpxCallback.Type.MIP, contextidP[0]);
		break;
	    }
	    
	    if (cl != null) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		cl.Callmain ();
		if (cl.IsAborted()) 
		    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    return ((CpxException) e).GetStatus ();
  	}
	return 0;
   }    
}

public class CpxMIPInfoCallbackFunction
    : SelvatoStubs.MIPInfoCallbackFunction
{
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle) {
	try {
	    int status;
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int[] contextidP = new int[1];
	    status = SelvatoStubs.CPXgetcallbackinfo (xenv, cbdata, wherefrom,
						    123, contextidP );
	    if ( status != 0 )
		return status;

	    CpxCallback cl;
	    // This uses the same wherefrom mapping as the MIP adapter, but selects the informational
	    // variants.
	    switch (wherefrom) {
	    case 107:
		cl = cpx.GetCallback(CpxCallback.Type.ProbingInfo, contextidP[0]);
		break;
	    case 109:
		cl = cpx.GetCallback(CpxCallback.Type.DisjunctiveCutInfo, contextidP[0]);
		break;
	    case 108:
		cl = cpx.GetCallback(CpxCallback.Type.FractionalCutInfo, contextidP[0]);
		break;
	    case 110:
		cl = cpx.GetCallback(CpxCallback.Type.FlowMIRCutInfo, contextidP[0]);
		break;
	    default:
		cl = cpx.GetCallback(CpxCallback.Type.MIPInfo, contextidP[0]);
		break;
	    }
	    
	    if (cl != null) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		cl.Callmain ();
		if (cl.IsAborted ()) 
		    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    return ((CpxException) e).GetStatus ();
  	}
	return 0;
   }    
}

public class CpxNetCallbackFunction : SelvatoStubs.NetCallbackFunction
{
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle) {
	try {
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int   contextid = 0; //unclonable callback
	    // Network callbacks skip the context query entirely.
	    CpxCallback cl = cpx.GetCallback(CpxCallback.Type.Network, contextid);
	    if ( cl != null ) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		cl.Callmain ();
		if (cl.IsAborted ()) 
		    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    return ((CpxException) e).GetStatus ();
  	}
	return 0;
    } 
}

public class CpxNodeCallbackFunction : SelvatoStubs.NodeCallbackFunction
{
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom,
		Object cbhandle, ref long nodenum, ref int useraction) {
	try {
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int[] contextidP = new int[1];
	    int status;
	    status = SelvatoStubs.CPXgetcallbackinfo (xenv, cbdata, wherefrom,
						    123, contextidP );
	    if ( status != 0 )
		return status;

	    CpxNodeCallback cl = (CpxNodeCallback) cpx.GetCallback(CpxCallback.Type.Node,
								   contextidP[0]);
	    if (cl != null) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		// nodenum is a long that the callback may replace, along with useraction. Both are copied
		// back before the abort check.
		cl.SetNodeNum (new long [] { nodenum });
		cl.SetUserAction (new int [] { useraction });	
		cl.Callmain ();
		nodenum = cl._nodeNum[0];
		useraction = cl._userAction[0];
		if (cl.IsAborted ()) 
		    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    return ((CpxException) e).GetStatus ();
  	}

	return 0;

   }    
}

public class CpxSolveCallbackFunction : SelvatoStubs.SolveCallbackFunction
{
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom,
		Object cbhandle, ref int useraction) {

	try {
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int[] contextidP = new int[1];
	    int status;
	    status = SelvatoStubs.CPXgetcallbackinfo (xenv, cbdata, wherefrom,
						    123, contextidP );
	    if ( status != 0 )
		return status;

	    // useraction is round-tripped the same way as in the cut adapters.
	    CpxSolveCallback cl = (CpxSolveCallback) cpx.GetCallback(CpxCallback.Type.Solve,
								     contextidP[0]);
	    if (cl != null) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		cl.SetUserAction (new int [] { useraction });
		cl.Callmain ();
		useraction = cl.GetUserAction ();
		if (cl.IsAborted ()) 
		    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    return ((CpxException) e).GetStatus ();
  	}

	return 0;

   } 
}

public class CpxTuningCallbackFunction : SelvatoStubs.TuningCallbackFunction
{
    public
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle) {
	try {
	    SelvatoI cpx = (SelvatoI)cbhandle;
	    int[] contextidP = new int[1];
	    int status;
	    status = SelvatoStubs.CPXgetcallbackinfo (xenv, cbdata, wherefrom,
						    123, contextidP );
	    if ( status != 0 )
		return status;

	    // Tuning passes no extra arguments, so only the status and the abort result are reported.
	    CpxTuningCallback cl = (CpxTuningCallback) cpx.GetCallback( CpxCallback.Type.Tuning,
									contextidP[0]);
	    if (cl != null) {
		cl.SetEnv (xenv);
		cl.SetCBdata (cbdata);
		cl.SetWherefrom (wherefrom);
		cl.Callmain ();
		if (cl.IsAborted ()) 
		    return -1;
	    }
	}
	catch (Concert.Exception e) {
	    return ((CpxException) e).GetStatus ();
  	}
	return 0;
	}
}
}// namespace
