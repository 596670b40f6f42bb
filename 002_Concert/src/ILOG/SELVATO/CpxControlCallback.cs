/*
 * Base for control callbacks, which read data for the current node through SelvatoStubs and report
 * decisions through a user-action cell. _userAction is an array supplied by SetUserAction(int[])
 * and written at index 0, so it must be set before Abort or any branch or prune action.
 * Single-value getters reuse the inherited scratch arrays _intAux, _doubleAux and _ptrAux and
 * return their first slot. Index-list getters fetch one contiguous span from the lowest to the
 * highest index and then pick out the requested entries.
 */
using System;

namespace ILOG.SELVATO
{

using ILOG.Concert;
using ILOG.SELVATO;

using System;

abstract class  CpxControlCallback : CpxMIPCallback
{
    internal int[] _userAction;

    internal void SetUserAction(int[] uact)
    {
        _userAction = uact;
    }

    internal void SetUserAction(int uact)
    {
        // Writes into the supplied array, so the value is seen by anything else holding that
        // array.
        _userAction[0] = uact;
    }

    internal int GetUserAction()
    {
        return _userAction[0];
    }

    // sets user action to terminate optimization
    internal override void Abort()
    {
        SetUserAction(1);
    }

    internal CpxControlCallback(Selvato.Callback usercb) : base(usercb)
    {
    }

    internal long GetNodeId()
    {
        return GetLongNodeInfo(220, 0L);
    }

    // evaluates the expression for the current 
    // solution vector. Work for all expresssion types (even quadratic)
    internal virtual double GetValue(CpxNumExpr expr)
    {
        // Fetches the node value of every model column and lets EvalVisitor compute the expression
        // from them, so each call fetches all columns.
        int numV = GetSelvatoI().GetNcols();
        double[] x = new double[numV];
        GetX(x, 0, numV - 1);
        EvalVisitor ev = new EvalVisitor(x);
        expr.Accept(ev);
        return ev.GetValue();
    }

    internal IntPtr GetNodeLP()
    {
        CALL(SelvatoStubs.CPXgetcallbacknodelp(GetEnv(),
                                           GetCBdata(),
                                           GetWherefrom(),
                                           _ptrAux));
        return _ptrAux[0];
    }

    /// <summary>
    /// Uses SOS index 0; the two-argument overload chooses the set.
    /// </summary>
    internal int GetSOSInfo(int which)
    {
        CALL(SelvatoStubs.CPXgetcallbacksosinfo(_env,
             _cbdata,
             _wherefrom,
             0,
             0,
             which,
             _intAux));
        return _intAux[0];
    }

    internal int GetSOSInfo(int which, int sos)
    {
        CALL(SelvatoStubs.CPXgetcallbacksosinfo(_env,
             _cbdata,
             _wherefrom,
             sos,
             0,
             which,
             _intAux));
        return _intAux[0];
    }


    // real work is done here
    internal void GetFeasibilities(int[] feas, int min, int max)
    {
        CALL(SelvatoStubs.CPXgetcallbacknodeintfeas(GetEnv(),
             GetCBdata(),
             GetWherefrom(),
             feas,
             min,
             max));
    }

    // real work is done here
    internal void GetX(double[] x, int min, int max)
    {
        CALL(SelvatoStubs.CPXgetcallbacknodex(GetEnv(),
             GetCBdata(),
             GetWherefrom(),
             x,
             min,
             max));
    }

	
    internal void GetSlacks(double[] slacks, double[] qslacks)
    {
        // Slacks are computed from the node's x against the model held by GetSelvatoI; either
        // output array may be null to skip that computation.
        int nVars = GetNcols();

        // retrieve node solution
        double[] x = new double[nVars];
        CALL(SelvatoStubs.CPXgetcallbacknodex(GetEnv(),
             GetCBdata(),
             GetWherefrom(),
             x,
             0,
             nVars-1));

        // compute slacks
        if( slacks != null)
            CALL(SelvatoStubs.CPXslackfromx(GetSelvatoI().GetEnv(), GetSelvatoI().GetLP(), x, slacks));

        // compute qslacks
        if( qslacks != null)
            CALL(SelvatoStubs.CPXqconstrslackfromx(GetSelvatoI().GetEnv(),GetSelvatoI().GetLP(), x, qslacks));

    }

    internal void GetLBs(double[] lb, int min, int max)
    {
        CALL(SelvatoStubs.CPXgetcallbacknodelb(GetEnv(),
             GetCBdata(),
             GetWherefrom(),
             lb,
             min,
             max));
    }

    internal void GetUBs(double[] ub, int min, int max)
    {
        CALL(SelvatoStubs.CPXgetcallbacknodeub(GetEnv(),
             GetCBdata(),
             GetWherefrom(),
             ub,
             min,
             max));
    }

    internal int GetSOSFeasibility(int sos)
    {
        return GetSOSInfo(242, sos);
    }

    internal int GetFeasibility(int var)
    {
        // The result passes through _intAux, so it must be read before another call reuses that
        // array.
        GetFeasibilities(_intAux, var, var);
        return _intAux[0];
    }

    internal void GetFeasibilities(int[] stat, int[] col)
    {
        // Fetches one span from the lowest to the highest column and indexes into it: col {7,3,5}
        // gives min 3, max 7, a 5-slot buffer and stat[0] = tmp[4]. col must be non-empty, and
        // widely spaced indices need a large buffer.
        int max = col[0];
        int min = col[0];
        int l = col.Length;
        for (int i = 1; i < l; ++i)
        {
            if (col[i] > max)
                max = col[i];
            else if (col[i] < min)
                min = col[i];
        }
        int[] tmp = new int[max - min + 1];
        GetFeasibilities(tmp, min, max);
        for (int i = 0; i < l; ++i)
            stat[i] = tmp[col[i]-min];
    }

    internal double GetLB(int var)
    {
        GetLBs(_doubleAux, var, var);
        return _doubleAux[0];
    }

    internal double GetUB(int var)
    {
        GetUBs(_doubleAux, var, var);
        return _doubleAux[0];
    }

    internal void GetLBs(double[] val, int[] vars)
    {
        // Uses the same span-and-pick scheme as GetFeasibilities.
        int max = vars[0];
        int min = vars[0];
        int l = vars.Length;
        for (int i = 1; i < l; ++i)
        {
            if (vars[i] > max)
                max = vars[i];
            else if (vars[i] < min)
                min = vars[i];
        }
        double[] tmp = new double[max - min + 1];
        GetLBs(tmp, min, max);
        for (int i = 0; i < l; ++i)
            val[i] = tmp[vars[i]-min];
    }

    internal void GetUBs(double[] val, int[] vars)
    {
        int max = vars[0];
        int min = vars[0];
        int l = vars.Length;
        for (int i = 1; i < l; ++i)
        {
            if (vars[i] > max)
                max = vars[i];
            else if (vars[i] < min)
                min = vars[i];
        }
        double[] tmp = new double[max - min + 1];
        GetUBs(tmp, min, max);
        for (int i = 0; i < l; ++i)
            val[i] = tmp[vars[i]-min];
    }

    internal double GetObjValue()
    {
        CALL(SelvatoStubs.CPXgetcallbacknodeobjval(GetEnv(),
             GetCBdata(),
             GetWherefrom(),
             _doubleAux));
        return _doubleAux[0];
    }

    internal double GetX(int var)
    {
        GetX(_doubleAux, var, var);
        return _doubleAux[0];
    }

    internal void GetX(double[] val)
    {
        // val must hold GetNcols() entries.
        int var = GetNcols();
        GetX(val, 0, var-1);
    }

    internal void GetX(double[] val, int[] vars)
    {
        int max = vars[0];
        int min = vars[0];
        int l = vars.Length;
        for (int i = 1; i < l; ++i)
        {
            if (vars[i] > max)
                max = vars[i];
            else if (vars[i] < min)
                min = vars[i];
        }
        double[] tmp = new double[max - min + 1];
        GetX(tmp, min, max);
        for (int i = 0; i < l; ++i)
            val[i] = tmp[vars[i]-min];
    }

    internal double GetDownPseudoCost(int var)
    {
        // Passing null for the up array means only the down cost of var lands in _doubleAux[0].
        CALL(SelvatoStubs.CPXgetcallbackpseudocosts(GetEnv(),
             GetCBdata(),
             GetWherefrom(),
             null, _doubleAux, var, var));
        return _doubleAux[0];
    }

    internal double GetUpPseudoCost(int var)
    {
        CALL(SelvatoStubs.CPXgetcallbackpseudocosts(GetEnv(),
             GetCBdata(),
             GetWherefrom(),
             _doubleAux, null, var, var));
        return _doubleAux[0];
    }

    internal Object GetNodeData()
    {
        return GetObjectNodeInfo(210, 0L);
    }

    internal Object SetNodeData(System.Object data)
    {
        System.Object getdata = null;
        // Installs data as the node's handle and returns whatever the native call writes into
        // getdata through the ref argument.
        CALL(SelvatoStubs.CPXScallbacksetuserhandle(GetEnv(),
             GetCBdata(),
             GetWherefrom(),
             data,
             ref getdata));
        return getdata;
    }
} // class CpxControlCallback

} // namespace
