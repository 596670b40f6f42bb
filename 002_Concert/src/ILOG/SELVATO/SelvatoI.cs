using System;
using System.IO;
using System.Text;
using ILOG.Concert;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

namespace ILOG.SELVATO {
public partial class SelvatoI : SelvatoStubs {
// BEGIN static members

// NOTE: we could be using streams directly instead of writing to strings if we wanted to.

internal static byte[] GetBytes(string str) {
   return GetBytes8(str);
}

internal static string GetString(byte[] bytes) {
   return GetString8(bytes);
}

/** 
 Converts a C# string into a pointer to an zero-terminated array of bytes (C string)
 using the operating system default encoding.
 @return Returns "null" if the argument is "null", otherwise it returns a pointer to the zero-terminated array of bytes.
 */
internal static byte[] GetBytesOSDefault(string str) {
   if (str == null) {
      return null;
   }
   byte[] bytes = Encoding.Default.GetBytes(str);
   int length = bytes.Length;

   byte[] asCString = new byte[length+1];

   Array.Copy(bytes, 0, asCString, 0, length);
   asCString[length] = 0; // We are inserting the NULL here
   return asCString;
}

/** 
 Converts a byte[] containing a zero-terminated string using the OS default encoding into
 a C# string.  Returns "null" if the argument is "null".
 */
internal static string GetStringOSDefault(byte[] bytes) {
   if (bytes == null) {
      return null;
   }
   int i = 0;
   while (bytes[i] != 0) {
      ++i;
   }
   return Encoding.Default.GetString(bytes, 0, i);
}

// END static members

private SelvatoModeler _modeler;
private TextWriter _printOut;
private TextWriter _printWarn;
internal double bigReal;
internal IntPtr _env;
private IntPtr _lp;

/** Relationship with Concert Technology objects.
*/
internal void SetIloSelvato(Selvato cpx) {
	_modeler  = cpx;
}

internal SelvatoModeler GetModler() {
	return _modeler;
}

internal SelvatoModeler Modeler { get { return _modeler; } }

internal void CheckSelvatoI(CpxExtractable obj) {
   if (obj._cplexi != null && !Object.ReferenceEquals(obj._cplexi, this)) {
      throw new Selvato.MultipleUseException();
   }
}
		
/** Application environment.
*/
internal IntPtr GetEnv() {
        return _env;
}
		
		// _lp = problem object
/** Primal LP problem object.
*/
internal IntPtr GetLP() {
        return _lp;
}

// Constant to bypass the .NET when we call the native methods
internal const int maxJNINames = 1000000;

internal bool _fixBasis = false;
private int _status = 0;
internal string _error = null;
internal int _registerAdd = -1;
private bool _installedDeleteNodeCB = false;
private IndexManager[] _gcs = null;
private IndexManager _rows = null;
private IndexManager _qcs = null;
private IndexManager _soss = null;
private IndexManager _cols = null;
private IndexManager _filters = null;
private CpxOrder _ord = null;
private int[] tmplen = null;
private double[] tmplb = null;
private double[] tmpub = null;
// BOILER PLATE CODE

// non-static initialization

public SelvatoI (bool dontdoit) {
	_env = IntPtr.Zero;
	
	_lp = IntPtr.Zero;
	
	_printOut = System.Console.Out;
	_printWarn = System.Console.Error;
	
	_cb = null;
	_gcs = null;
	_rows = null;
	_qcs = null;
	_soss = null;
	_cols = null;
	_filters = null;
	_ord = null;     // ordering for B&C
}
	


public SelvatoI () {		
	Init ();    // defined in the superclass, loads the dll first
	tmplen = new int[2];

	tmplb = new double[1];
	tmpub = new double[1];
	
   _gcs = new IndexManager[10];
   for (int j = 0; j < 10; ++j) {
		_gcs[j] = new IndexManager ();
	}
   
   _rows = _gcs[3];
   _qcs  = _gcs[4];
   _soss = _gcs[5];

   _cols = new IndexManager ();
   _filters = new IndexManager ();
	_ord = new CpxOrder ();
	
	_printOut = System.Console.Out;
	_printWarn = System.Console.Error;
}


// END non-static initialization

// Printing  

/** 
* Selvato output stream.
* @return The current output stream (as a TextWriter).
*/
public virtual TextWriter Output() { return _printOut; }

/**
* Selvato warning stream.
* @return The current warning stream.
*/
public virtual TextWriter Warning() { return _printWarn; }

public virtual void SetOut(TextWriter s) {
	if (s != null) {
		_printOut = TextWriter.Synchronized(s);
	} else {
		_printOut = _null;
	}
}

public virtual void SetWarning(TextWriter s) {
	if (s != null) {
		_printWarn = TextWriter.Synchronized(s);
	} else {
		_printWarn = _null;
	}
}

private string ProbName() {
	string ret = null;
	string dformat = "ILOG.SELVATO";
   
   if (_modeler == null || _modeler._model == null) return dformat;
   
   try {
      ret = _modeler._model.GetName();
   }
   catch (System.Exception) {} // if we have an exception just revert to the default
      
   if (ret == null || ret.Length == 0) ret = dformat;
		
	return ret;
}

// Writing Models

internal virtual void ExportModel(String name, Selvato cpx) {
	FlushNames ();
	_writeModel (name);
}

// Indicator constraints
internal static String GetIndConstrName(SelvatoI cpx, int i) {
        int[] ptrStatus = new int[1];
        String name     = CPXgetindconstrname(cpx.GetEnv(),
                                      cpx.GetLP(), i, ptrStatus);
        if (ptrStatus[0] != 0) {
                name = null;
        }
        if (null == name) {
                name = "IloI" + i;
        }
        return name;
}

// SUPPORT FOR RANGED CONSTRAINTS

internal struct CpxBounds {
	internal CpxBounds(double lb, double ub) {
		this.lb = lb;
		this.ub = ub;
	}
	internal double lb;
	internal double ub;
}

internal static CpxBounds InferBounds(byte sense, double rhs) {
	double ub = Double.MaxValue;
	double lb = Double.MinValue;
	if (sense == (byte)'L') {
		ub = rhs;
	} else if (sense == (byte)'G') {
		lb = rhs;
	} else {
		lb = ub = rhs;
	}
	return new CpxBounds(lb, ub);
}


// QC

// convex quadratic and proper convex QCs can be treated as continuous solvers
internal bool IsQC (CpxRange rng) {
   return ReferenceEquals(_qcs.GetObject (rng.GetIndexValue ()), rng);
}

public virtual bool IsMIP() {
   int pt = GetProbType ();
   return (
      pt == 1
   || pt == 7
   || pt == 11
   || pt == 3
   || pt == 8
   || pt == 4
   || pt == 9
   || pt == 12
   );
}

public virtual bool IsQO () {
   int pt = GetProbType ();
   if (IsQC()) {
      return (
      _modeler._model._obj != null && 
      _modeler._model._obj.IsQO ());
   } else {
      return (
      pt == 5
      || pt == 7
      || pt == 8
      || pt == 9
      );
   }
}

public virtual bool IsQC () {
   int pt = GetProbType ();
   return (
      pt == 10
      || pt == 11
      || pt == 12
   );
}

// MISC

// currently unused
private bool _usesEval = false;

// Support for unmodifiable properties

private int reloadPropertiesDisabled = 0;
private int reloadPropertiesPending = 0;
private const int CHECK_STILL_MIP_PENDING = 0x00000001;

private readonly object reloadPropertiesLock = new object();

// Support for callbacks

   // here we are implementing support for consistency with the previous
   // version, but we are using the modern delegate based call mechanism

   private CpxCallback[] _cb = new CpxCallback[23];

   private CachedArray _slack = new CachedArray ();
   private CachedArray _qcslack = new CachedArray ();
   private CachedArray _solnpoolX = new CachedArray ();
   private CachedArray _solnpoolSlack = new CachedArray ();
   private CachedArray _solnpoolQCSlack = new CachedArray ();
   
   // previous callback logic forced us to maintain a list of names so they
   // could be freed later.  We now coordinate the releasing of the names
   // along with the releasing of the Callback
   internal System.Collections.ArrayList rowNameIndices = new System.Collections.ArrayList();
   internal System.Collections.ArrayList colNameIndices = new System.Collections.ArrayList();

   // Modifiable filter cannot be accessed concurrently with a
   //   user callback.
   internal System.Collections.ArrayList _filter = new System.Collections.ArrayList();
   private CpxLinearExpr.Marker _exprMarker = new CpxLinearExpr.Marker();

   // generic callback
   internal readonly CpxCallbackContext.Marker genericMark = new CpxCallbackContext.Marker();
   private Selvato.Callback.Function genericCallback;
   private long genericContextMask;
   private Selvato genericSelvato;
   private System.Exception[] genericException;
   private ModelingAssistance.Callback modelAsstCallback;

   
   // hold reduced, prereform settings while callback is in use
   private int[] _reduce = new int[1];
   private int[] _prereform = new int[1];
   private int[] _advind = new int[1];

internal virtual void SetCallback (CpxCallback cb) {
	int type = cb.GetCBType ();
	int status = 0;
   
   switch (type) {
   case -1:
   case 0:
   case 1:
   case 2:
      status = CPXsetlpcallbackfunc(GetEnv(),new CpxLPCallbackFunction(),this);
      break;
   case 5:
   case 6:
   case 7:
   case 8:
   case 9:
      status = CPXsetmipcallbackfunc(GetEnv(),new CpxMIPCallbackFunction(),this);
      break;
   case CpxCallback.NETWORK:
      status = CPXsetnetcallbackfunc(GetEnv(),new CpxNetCallbackFunction(),this);
      break;
   case CpxCallback.BRANCH:
      CpxBranchCallbackFunction branchives = new CpxBranchCallbackFunction();
      status = CPXsetbranchcallbackfunc(GetEnv(),branchives,this);
      if (status != 0) throw new CpxException (status, _getErrorMessage(status));
      // Callable lib method "CPXsetbranchcallback" only sets callback for
      // nodes with no feasible integer solution so also
      // call callable lib method "CPXsetbranchnosolncallback".
      status = CPXsetbranchnosolncallbackfunc(GetEnv(),branchives,this);
      break;
   case CpxCallback.USERCUT:
      status = CPXsetusercutcallbackfunc(GetEnv(),new CpxUserCutCallbackFunction(),this);
      break;
   case CpxCallback.LAZYCON:
      status = CPXsetlazyconstraintcallbackfunc(GetEnv(),new CpxLazyConstraintCallbackFunction(),this);
      break;
   case CpxCallback.HEURISTIC:
      status = CPXsetheuristiccallbackfunc(GetEnv(),new CpxHeuristicCallbackFunction(),this);
      break;
   case CpxCallback.INCUMBENT:
      status = CPXsetincumbentcallbackfunc(GetEnv(),new CpxIncumbentCallbackFunction(),this);
      break;
   case CpxCallback.NODE:
      status = CPXsetnodecallbackfunc(GetEnv(),new CpxNodeCallbackFunction(),this);
      break;
   case CpxCallback.SOLVE:
      status = CPXsetsolvecallbackfunc(GetEnv(),new CpxSolveCallbackFunction(),this);
      break;
   case 17:
   case 18:
   case 19:
   case 20:
   case 21:
      status = CPXsetinfocallbackfunc(GetEnv(),new CpxMIPInfoCallbackFunction(),this);
      break;
   case CpxCallback.TUNING:
      status = CPXsettuningcallbackfunc(GetEnv(),new CpxTuningCallbackFunction(),this);
      break;
   default:
      throw new CpxRuntimeException("unexpected CpxCallback.Type ("+type.ToString()+")");
   }
   if (status != 0) throw new CpxException(status, _getErrorMessage(status));
   
   // registering primal and dual together in one context
   if (type == -1) {
      _cb[0] = cb;
      _cb[1] = cb;
   } else {
      _cb[type] = cb;
   }
}

internal virtual void RemoveCallback (CpxCallback cb) {
	int type = cb.GetCBType ();
	int status = 0;
	
	if (type != -1 && !ReferenceEquals(_cb[type], cb)) {
	   return;
	}
	if (type == -1) {
	   // called when registered
	   if (ReferenceEquals(_cb[0], cb)) {
	      _cb[0] = null;
	   }
	   if (ReferenceEquals(_cb[1], cb)) {
	      _cb[1] = null;
	   }
	} else {
      _cb[type] = null;
	}
	
	switch (type) {
   case -1:
   case 0:
   case 1:
   case 2:
      if (_cb[1] == null && 
         _cb[2] == null &&
         _cb[0] == null
      ) {
         status = CPXsetlpcallbackfunc(GetEnv(),null,null);
      } 
      break;
   case 5:
   case 6:
   case 7:
   case 8:
   case 9:
      if (_cb[5] == null &&
         _cb[6] == null && 
         _cb[8] == null &&
         _cb[9] == null &&
         _cb[7] == null
      ) {
         status = CPXsetmipcallbackfunc(GetEnv(),null,null);
      } 
      break;
   case CpxCallback.NETWORK:
      status = CPXsetnetcallbackfunc(GetEnv(),null,null);
      break;
   case CpxCallback.BRANCH:
      status = CPXsetbranchcallbackfunc(GetEnv(),null,null);
      if (status != 0) throw new CpxException(status, _getErrorMessage(status));
      status = CPXsetbranchnosolncallbackfunc(GetEnv(),null,null);
      break;
   case CpxCallback.USERCUT:
      status = CPXsetusercutcallbackfunc(GetEnv(),null,null);
      break;
   case CpxCallback.LAZYCON:
      status = CPXsetlazyconstraintcallbackfunc(GetEnv(),null,null);
      break;
   case CpxCallback.HEURISTIC:
      status = CPXsetheuristiccallbackfunc(GetEnv(),null,null);
      break;
   case CpxCallback.INCUMBENT:
      status = CPXsetincumbentcallbackfunc(GetEnv(),null,null);
      break;
   case CpxCallback.NODE:
      status = CPXsetnodecallbackfunc(GetEnv(),null,null);
      break;
   case CpxCallback.SOLVE:
      status = CPXsetsolvecallbackfunc(GetEnv(),null,null);
      break;
   case 17:
   case 18:
   case 19:
   case 20:
   case 21:
      if (_cb[18] == null && 
         _cb[20] == null &&
         _cb[21] == null &&
         _cb[19] == null &&
         _cb[17] == null
      ) {
         status = CPXsetinfocallbackfunc(GetEnv(),null,null);
      } 
      break;
   case CpxCallback.TUNING:
      status = CPXsettuningcallbackfunc(GetEnv(),null,null);
      break;
   default:
      status = 0;
      break;
   }	
   if (status != 0) throw new CpxException(status, _getErrorMessage(status));
}

internal virtual void ClearCallbacks() {
   for (int i = 0; i < _cb.Length; ++i) {
      if (_cb[i] != null) {
         _cb[i].SetSelvato(null);
         _cb[i]=null;
      }
   }

   CPXsetlpcallbackfunc(GetEnv(),null,null);
   CPXsetmipcallbackfunc(GetEnv(),null,null);
   CPXsetnetcallbackfunc(GetEnv(),null,null);
   CPXsetbranchcallbackfunc(GetEnv(),null,null);
   CPXsetbranchnosolncallbackfunc(GetEnv(),null,null);
   CPXsetusercutcallbackfunc(GetEnv(),null,null);
   CPXsetlazyconstraintcallbackfunc(GetEnv(),null,null);
   CPXsetheuristiccallbackfunc(GetEnv(),null,null);
   CPXsetincumbentcallbackfunc(GetEnv(),null,null);
   CPXsetnodecallbackfunc(GetEnv(),null,null);
   CPXsetsolvecallbackfunc(GetEnv(),null,null);
   CPXsetinfocallbackfunc(GetEnv(),null,null);
}

internal virtual CpxCallback GetCallback (int type, int thread) {
	CpxCallback ret = _cb[type];
	for (int i = 0; i < thread; ++i) {
	   if (ret == null) return null;
   	ret = ret._next;
	}
	return ret;
}

// Finalization

internal virtual void CallFinit () {
   if (_env != IntPtr.Zero) LockILM (this);
	_env = IntPtr.Zero;
}

   // Info cache - used to avoid repeated callable lib query operations.
   private double[] _xCache = null;
   private System.Collections.Generic.Dictionary<IConstraint, int> _grpMap = null;
 

   private Selvato.Goal _lastGoal = null;
   private Selvato.Goal _rootGoal = null;
   private CpxNode _rootNode = null;
   private System.Collections.ArrayList[] _globalCuts;

internal void InitCallbacks () {
   int i;
   int maxthreads = CPXEgetmaxthreads(_env);
   CPXgetintparam (_env, CPX_PARAM_ADVIND, _advind);
   CPXgetintparam (_env, CPX_PARAM_REDUCE, _reduce);
   CPXgetintparam (_env, CPX_PARAM_PREREFORM, _prereform);

   // This may need to be undone at the appropriate spot
   if (_rootGoal != null || _lastGoal != null) {
      CPXsetintparam (_env, CPX_PARAM_ADVIND, 0);
   }
   
   _lastGoal = _rootGoal;

   bool cbMayChangeNodeData = false;
   for (i = 0; i < _cb.Length; ++i) {
      cbMayChangeNodeData = cbMayChangeNodeData || (mayChangeNodeData[i] && _cb[i] != null);
   }

   if (cbMayChangeNodeData) {
      if (!_installedDeleteNodeCB) {
         CALL 
         ( CPXsetdeletenodecallbackfunc(_env,new CpxDeleteNodeCallbackFunction(),this));
         _installedDeleteNodeCB = true;
      }
   } else {
      if (_installedDeleteNodeCB) {
         CALL (CPXsetdeletenodecallbackfunc(_env,null,null));
         _installedDeleteNodeCB = false;
      }
   }
   
   bool threadsOK = true;
   for (i = 0; i < _cb.Length; ++i) {
      if (_cb[i] != null) {
         _cb[i]._abort = false;
         _cb[i]._exception = null;
         threadsOK &= _cb[i].InitThreads(maxthreads, GetNcols());
      }
   }
   if (!threadsOK) {
      Warning().WriteLine("Could not initialize callbacks for multi-threading; switching back to sequential SELVATO");
      SetIntParam(CPX_PARAM_THREADS, 1);
   }

   // these callbacks do riskier things with bounds, so turn off presolve
   if ( _cb[CpxCallback.HEURISTIC] != null  || _cb[CpxCallback.BRANCH] != null) {
      if (_prereform[0] != 0) {
         CPXsetintparam (_env, CPX_PARAM_PREREFORM, 0);
      }
   }
   
   // This callback may break while reduced
   if (_cb[CpxCallback.BRANCH] != null) {
      if (_reduce[0] == 3) {
         CPXsetintparam (_env, CPX_PARAM_REDUCE, 1);
      } else if (_reduce[0] == 2) {
         CPXsetintparam (_env, CPX_PARAM_REDUCE, 0);
      }
   }

   InitGeneric(maxthreads);

   InitModelAsst();
}

internal void FinitCallbacks() {

   genericMark.Set(-1);

   setGenericCallback(_env, _lp, null, 0L);
   setModelAsstCallback(_env, _lp, null);
   CPXsetintparam (_env, CPX_PARAM_ADVIND, _advind[0]);
   CPXsetintparam (_env, CPX_PARAM_REDUCE, _reduce[0]);
   CPXsetintparam (_env, CPX_PARAM_PREREFORM, _prereform[0]);
}

internal void CheckCallbacks() {
   for (int i = 0; i < _cb.Length; ++i) {
      if (_cb[i] != null) {
         _cb[i].CheckException ();
      }
   }
   CheckGenericException();
}

   private const int CHUNKSIZE = 10000000;

   // abort condition for threads that are in progress, but nto re-callbacked yet
   // first pass does not have abort enabled
   private AborterI _abort = null; 



   private void Output(string msg) {
      try {
         if (Output() != null) {
            Output().Write(msg);
         }
      } catch (System.Exception e) {
         System.Console.WriteLine("WARNING: Could not print message: " + msg);
         System.Console.WriteLine("to IloSelvato.output() due to exception "+e);
      }
   }

   private void Warn(string msg) {
      try {
         if (Warning() != null) {
            Warning().Write(msg);
         }
      } catch (System.Exception e) {
         System.Console.WriteLine("WARNING: Could not print warning message: " + msg);
         System.Console.WriteLine("to IloSelvato.warn() due to exception "+e);
      }
   }

} // End class definition
} // End package
