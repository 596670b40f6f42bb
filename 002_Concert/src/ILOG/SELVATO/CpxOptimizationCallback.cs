/*
 * Base for optimization callbacks. It provides helpers that query the problem held by GetSelvatoI
 * through SelvatoStubs: a reduced-problem pointer, the column, row and quadratic-constraint
 * counts, and conversions between modelling objects and their indices.
 */
using System;

namespace ILOG.SELVATO {
using ILOG.Concert;
using ILOG.SELVATO;

abstract class CpxOptimizationCallback : CpxCallback {
    internal CpxOptimizationCallback(Selvato.Callback usercb) : base(usercb)
	{
	}
	internal IntPtr GetRedLP() {
		CALL(SelvatoStubs.CPXgetredlp(GetSelvatoI().GetEnv(),
						GetSelvatoI().GetLP(),
						_ptrAux)
			);
		return _ptrAux[0];
	}
 
	internal int GetNcols() {
		return SelvatoStubs.CPXgetnumcols(GetSelvatoI().GetEnv(),
					GetSelvatoI().GetLP()
					);
	}
	internal int GetNrows() {
		return SelvatoStubs.CPXgetnumrows(GetSelvatoI().GetEnv(),
					GetSelvatoI().GetLP()
					);
	}

	internal int GetNQCs() {
		return SelvatoStubs.CPXgetnumqconstrs(GetSelvatoI().GetEnv(),
					GetSelvatoI().GetLP()
					);
	}
	
	internal int GetVarIndexValue(ILOG.Concert.INumVar var) {
		// The cast means any INumVar that is not a CpxNumVar raises InvalidCastException.
		return ((CpxNumVar)var).GetVarIndexValue(); 
	}
	
	internal ILOG.Concert.INumVar GetNumVar(int col) {
		return GetSelvatoI().GetVariable(col);
	}

	internal int GetIndexValue(ILOG.Concert.IRange rng) {
		return ((CpxRange) rng).GetIndexValue();
	} 
    
}  // CpxOptimizationCallback

}
