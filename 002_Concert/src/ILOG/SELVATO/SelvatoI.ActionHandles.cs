/*
 * Nested helper types that run one native solver call each on a SelvatoI model, and that link
 * parameter sets, message channels and abort flags to the native library. Each action handle pairs
 * Start and Stop. Start calls a native routine, usually after preparing the model, and keeps its
 * return code in callStatus. Stop runs the teardown in Finit, records or checks that code, and
 * computes the result. DefaultActionHandle holds the teardown state, so callbacks and an integer
 * parameter changed during Start are undone in Finit. ParamSet wraps a native parameter-set
 * handle, which SolveHandle fills from user ParameterSet objects for multi-objective solves.
 */
using System;
using System.Runtime.CompilerServices;

using ILOG.Concert;
using ILOG.SELVATO;

namespace ILOG.SELVATO
{
  /// <summary>
  /// Implementation of the <see cref="Selvato"/> interface.
  /// </summary>
  public partial class SelvatoI : SelvatoStubs
  {
    private partial class ParamSet
    {
      /// <summary>
      /// Reads a double parameter through a one-element out array, the same pattern every getter
      /// here uses.
      /// </summary>
      internal virtual double GetDouble(int which)
      {
        double[] value = new double[1];
        _cpx.CALL(CPXparamsetgetdbl(_cpx.GetEnv(), _ps, which, value));
        return value[0];
      }

      /// <summary>
      /// The native call fills a fixed 512-byte buffer, and StrParam2String turns those bytes into
      /// the string for parameter which.
      /// </summary>
      internal virtual string GetString(int which)
      {
        byte[] buffer = new byte[512];
        _cpx.CALL(CPXparamsetgetstr(_cpx.GetEnv(), _ps, which, buffer));
        return _cpx.StrParam2String(which, buffer);
      }

      internal virtual void Read(string filename)
      {
        byte[] filenameBytes = GetBytes(filename);
        _cpx.CALL(CPXparamsetreadcopy(_cpx.GetEnv(), _ps, filenameBytes));
      }

      internal virtual int[] GetIDs()
      {
        // Asks for at most 1000 ids. A negative surplus makes this throw rather than return a
        // partial list. The result is trimmed to the count the native call reported, so 12 ids
        // give a 12-element array.
        int bufSize = 1000;
        int[] count = new int[1];
        int[] ids = new int[bufSize];
        int[] surplus = new int[1];
        _cpx.CALL(CPXparamsetgetids(_cpx.GetEnv(), _ps, count, ids, bufSize, surplus));
        if (surplus[0] < 0)
        {
          throw new CpxRuntimeException();
        }
        return IntArray.CopyOf(ids, count[0]);
      }

      internal virtual void SetInt(int which, int val)
      {
        _cpx.CALL(CPXparamsetaddint(_cpx.GetEnv(), _ps, which, val));
      }

      internal virtual void SetLong(int which, long val)
      {
        _cpx.CALL(CPXparamsetaddlong(_cpx.GetEnv(), _ps, which, val));
      }

      internal virtual void SetDouble(int which, double val)
      {
        _cpx.CALL(CPXparamsetadddbl(_cpx.GetEnv(), _ps, which, val));
      }

      /// <summary>
      /// Booleans are stored as integer parameters through BoolToInt.
      /// </summary>
      internal virtual void SetBoolean(int which, bool val)
      {
        SetInt(which, BoolToInt(val));
      }

      internal virtual void SetString(int which, string val)
      {
        _cpx.CALL(CPXparamsetaddstr(_cpx.GetEnv(), _ps, which, GetBytes(val)));
      }

      internal virtual void Write(string filename)
      {
        _cpx.CALL(CPXparamsetwrite(_cpx.GetEnv(), _ps, GetBytes(filename)));
      }

      /// <summary>
      /// Copies each entry of a user ParameterSet into this native set. The setter is chosen by the
      /// parameter's numeric type code: 0 int, 4 long, 1 double, 2 boolean, 3 string. Any other
      /// code throws CpxRuntimeException, and entries applied before it stay in the native set. The
      /// key's GetValue supplies the native parameter number.
      /// </summary>
      internal virtual void Apply(Selvato.ParameterSet set)
      {
        System.Collections.IEnumerator enumerator = set.GetEnumerator();
        while (enumerator.MoveNext())
        {
          Selvato.Parameter parameter = (Selvato.Parameter)enumerator.Current;
          if (parameter.GetType() == 0)
          {
            Selvato.IntParameter intParameter = (Selvato.IntParameter)parameter;
            SetInt(intParameter.GetKey().GetValue(), intParameter.GetValue());
          }
          else if (parameter.GetType() == 4)
          {
            Selvato.LongParameter longParameter = (Selvato.LongParameter)parameter;
            SetLong(longParameter.GetKey().GetValue(), longParameter.GetValue());
          }
          else if (parameter.GetType() == 1)
          {
            Selvato.DoubleParameter doubleParameter = (Selvato.DoubleParameter)parameter;
            SetDouble(doubleParameter.GetKey().GetValue(), doubleParameter.GetValue());
          }
          else if (parameter.GetType() == 2)
          {
            Selvato.BooleanParameter booleanParameter = (Selvato.BooleanParameter)parameter;
            SetBoolean(booleanParameter.GetKey().GetValue(), booleanParameter.GetValue());
          }
          else
          {
            if (parameter.GetType() != 3)
            {
              throw new CpxRuntimeException();
            }
            Selvato.StringParameter stringParameter = (Selvato.StringParameter)parameter;
            SetString(stringParameter.GetKey().GetValue(), stringParameter.GetValue());
          }
        }
      }

      /// <summary>
      /// Raw native handle, which SolveHandle collects into the array passed to CPXmultiobjopt.
      /// </summary>
      internal IntPtr GetHandle()
      {
        return _ps;
      }
    }

    /// <summary>
    /// Base of the Start/Stop handles. It tracks whether callbacks were set up and which integer
    /// parameter must be written back, so Finit can undo what Start changed.
    /// </summary>
    internal abstract class DefaultActionHandle
    {
      protected readonly SelvatoI cpx;

      /// <summary>
      /// Bit flags. The value 1 (Callbacks) means InitCallbacks ran through Init and FinitCallbacks
      /// is still owed.
      /// </summary>
      private int state;

      /// <summary>
      /// pnum and pval hold a parameter number and the value to write back in Finit, and pcnt
      /// counts the pending entries. The arrays have room for one entry, so at most one UndoParam
      /// call may come before each Finit.
      /// </summary>
      private readonly int[] pnum;

      private readonly int[] pval;

      private int pcnt;

      public const int Callbacks = 1;

      protected internal DefaultActionHandle(SelvatoI cpx)
      {
        this.cpx = cpx;
        state = 0;
        pnum = new int[1];
        pval = new int[1];
        pcnt = 0;
      }

      /// <summary>
      /// Synchronized methods lock on the handle instance. Only the Callbacks bit of what is acted
      /// on; other bits are ignored.
      /// </summary>
      [MethodImpl(MethodImplOptions.Synchronized)]
      public virtual void Init(int what)
      {
        if ((what & 1) != 0)
        {
          cpx.InitCallbacks();
          state |= 1;
        }
      }

      /// <summary>
      /// Only records num=val for restoring later; it does not change the parameter now.
      /// </summary>
      [MethodImpl(MethodImplOptions.Synchronized)]
      public virtual void UndoParam(int num, int val)
      {
        pnum[pcnt] = num;
        pval[pcnt] = val;
        pcnt++;
      }

      /// <summary>
      /// Writes back the recorded parameters, then finishes callbacks if Init set them up. pcnt is
      /// reset and the bit is cleared (&amp;= -2 keeps every bit but the lowest), so a second call
      /// does nothing. This is why each Stop can call it in both try and finally.
      /// </summary>
      [MethodImpl(MethodImplOptions.Synchronized)]
      public void Finit()
      {
        for (int i = 0; i < pcnt; i++)
        {
          CPXsetintparam(cpx._env, pnum[i], pval[i]);
        }
        pcnt = 0;
        if ((state & 1) != 0)
        {
          cpx.FinitCallbacks();
          state &= -2;
        }
      }
    }

    /// <summary>
    /// Runs the main optimization. The native routine is chosen from the problem type, or is
    /// CPXmultiobjopt with per-priority parameter sets for multi-objective models.
    /// </summary>
    internal sealed class SolveHandle : DefaultActionHandle
    {
      private bool result;

      private int callStatus;

      /// <summary>
      /// Holds one entry per objective priority, or is empty; it is set only through SetParams.
      /// </summary>
      private Selvato.ParameterSet[] paramsets = new Selvato.ParameterSet[0];

      public SolveHandle(SelvatoI cpx) : base(cpx)
      {
      }

      /// <summary>
      /// Names and filters are flushed and cached results invalidated before the native call.
      /// Init(1) sets up callbacks before the ordering in _ord is installed.
      /// </summary>
      public void Start()
      {
        if (paramsets == null)
        {
          throw new CpxRuntimeException();
        }
        cpx.FlushNames();
        cpx.Invalidate();
        cpx.OrigProbType();
        Init(1);
        cpx._ord.Install(cpx);
        cpx.FlushFilters();
        int probType = CPXgetprobtype(cpx._env, cpx._lp);
        if (cpx.IsMultiObj())
        {
          // A ParamSet is built only for non-null entries. Null slots stay null in sets and stay
          // the default zero pointer in handles.
          ParamSet[] sets = new ParamSet[paramsets.Length];
          for (int i = 0; i < paramsets.Length; i++)
          {
            if (paramsets[i] != null)
            {
              ParamSet paramSet = new ParamSet(cpx);
              paramSet.Apply(paramsets[i]);
              sets[i] = paramSet;
            }
          }
          // handles stays null when there are no parameter sets, so the native call gets null
          // rather than an empty array.
          IntPtr[] handles = null;
          if (sets.Length != 0)
          {
            handles = new IntPtr[sets.Length];
            for (int j = 0; j < sets.Length; j++)
            {
              if (sets[j] != null)
              {
                handles[j] = sets[j].GetHandle();
              }
            }
          }
          try
          {
            // The return skips the single-objective switch. The finally still ends every native
            // set built above, and it does so even when the call throws.
            callStatus = CPXmultiobjopt(cpx._env, cpx._lp, handles);
            return;
          }
          finally
          {
            for (int k = 0; k < sets.Length; k++)
            {
              if (sets[k] != null)
              {
                sets[k].End();
              }
            }
          }
        }
        // Problem type codes 1, 7 and 11 go to CPXmipopt, 5 and 10 take the quadratic paths below,
        // and every other code goes to CPXlpopt.
        switch (probType)
        {
          case 1:
          case 7:
          case 11:
            callStatus = CPXmipopt(cpx._env, cpx._lp);
            break;
          default:
            if (probType == 5)
            {
              // For type 5, parameter 1063 is recorded with UndoParam before any change, so Finit
              // restores it. When parameter 1062 equals 5, the sifting algorithm value is copied
              // into 1063 for this solve. Example: 1063 is 0 and the sifting algorithm is 2, so
              // the solve runs with 2 and Finit writes back 0.
              int[] qpMethod = new int[1];
              int[] lpMethod = new int[1];
              int[] siftAlg = new int[1];
              CPXgetintparam(cpx._env, 1062, lpMethod);
              CPXgetintparam(cpx._env, 1063, qpMethod);
              UndoParam(1063, qpMethod[0]);
              if (lpMethod[0] == 5)
              {
                CPXgetintparam(cpx._env, Selvato.Param.Sifting.Algorithm.GetValue(), siftAlg);
                CPXsetintparam(cpx._env, 1063, siftAlg[0]);
              }
              callStatus = CPXqpopt(cpx._env, cpx._lp);
            }
            else if (probType == 10)
            {
              int[] lpMethod = new int[1];
              CPXgetintparam(cpx._env, 1062, lpMethod);
              // Parameter 1062 values of 4 or 0 choose CPXhybbaropt with CPX_ALG_NONE; any other
              // value uses CPXqpopt.
              if (lpMethod[0] == 4 || lpMethod[0] == 0)
              {
                callStatus = CPXhybbaropt(cpx._env, cpx._lp, CPX_ALG_NONE);
              }
              else
              {
                callStatus = CPXqpopt(cpx._env, cpx._lp);
              }
            }
            else
            {
              callStatus = CPXlpopt(cpx._env, cpx._lp);
            }
            break;
        }
      }

      /// <summary>
      /// Callbacks are finished before the solution cache is filled and the status is recorded. The
      /// finally repeats Finit, so teardown happens even if one of these calls throws, and the
      /// result is read only after that.
      /// </summary>
      public bool Stop()
      {
        try
        {
          Finit();
          cpx.FillXcache();
          cpx.SetStatus(callStatus);
          cpx.CheckCallbacks();
        }
        finally
        {
          Finit();
        }
        result = cpx.GetStatusAfterSolve();
        return result;
      }

      /// <summary>
      /// A null argument keeps the current paramsets. A non-null array is accepted only for
      /// multi-objective models, and it must be empty or hold one entry per priority. With 3
      /// priorities, lengths 0 and 3 pass and length 2 throws.
      /// </summary>
      internal void SetParams(Selvato.ParameterSet[] paramsets)
      {
        bool isMultiObj = cpx.IsMultiObj();
        if (paramsets != null)
        {
          if (!isMultiObj)
          {
            throw new ILOG.Concert.Exception("the paramsets argument can only be specified for a multi-objective model");
          }
          int numPrios = cpx.GetNumPrios();
          if (paramsets.Length != 0 && paramsets.Length != numPrios)
          {
            throw new ILOG.Concert.Exception(string.Format("the length of paramsets ({0}) must be equal to the number of priorities ({1})", paramsets.Length, numPrios));
          }
          this.paramsets = paramsets;
        }
      }
    }

    /// <summary>
    /// Uses the same Start/Stop contract as SolveHandle but calls CPXpopulate. Here OrigProbType
    /// runs after the filters are flushed, and names are not flushed.
    /// </summary>
    internal sealed class PopulateHandle : DefaultActionHandle
    {
      private bool result;

      private int callStatus;

      public PopulateHandle(SelvatoI cpx) : base(cpx)
      {
      }

      public void Start()
      {
        cpx.Invalidate();
        Init(1);
        cpx._ord.Install(cpx);
        cpx.FlushFilters();
        cpx.OrigProbType();
        callStatus = CPXpopulate(cpx._env, cpx._lp);
      }

      public bool Stop()
      {
        try
        {
          Finit();
          cpx.FillXcache();
          cpx.SetStatus(callStatus);
          cpx.CheckCallbacks();
        }
        finally
        {
          Finit();
        }
        result = cpx.GetStatusAfterSolve();
        return result;
      }
    }

    /// <summary>
    /// Re-solves with the model changed into its fixed form, built from pool solution soln.
    /// </summary>
    internal sealed class SolveFixedHandle : DefaultActionHandle
    {
      private bool result;

      private int callStatus;

      private int probtype = -1;

      public SolveFixedHandle(SelvatoI cpx) : base(cpx)
      {
      }

      /// <summary>
      /// InitCallbacks is called directly rather than through Init, so the Callbacks bit stays
      /// clear and Finit will not finish them; Stop therefore calls FinitCallbacks itself. Models
      /// with quadratic constraints are rejected with CpxException(-1) after callbacks are already
      /// set up.
      /// </summary>
      public void Start(int soln)
      {
        cpx.Invalidate();
        cpx.InitCallbacks();
        if (cpx.IsQC())
        {
          throw new CpxException(-1, "solveFixed not allowed for models with quadratic constraints");
        }
        // Models with a quadratic objective get FixedMIQP; all others get FixedMILP.
        if (cpx.IsQO())
        {
          cpx.CALL(CPXchgprobtypesolnpool(cpx._env, cpx._lp, (int)Selvato.ProblemType.FixedMIQP, soln));
        }
        else
        {
          cpx.CALL(CPXchgprobtypesolnpool(cpx._env, cpx._lp, (int)Selvato.ProblemType.FixedMILP, soln));
        }
        // The problem type is read back after the change. Code 8 uses CPXqpopt and any other code
        // uses CPXlpopt.
        probtype = CPXgetprobtype(cpx._env, cpx._lp);
        if (probtype == 8)
        {
          callStatus = CPXqpopt(cpx._env, cpx._lp);
        }
        else
        {
          callStatus = CPXlpopt(cpx._env, cpx._lp);
        }
      }

      public bool Stop()
      {
        try
        {
          Finit();
          cpx.FinitCallbacks();
          cpx.FillXcache();
          cpx.SetStatus(callStatus);
          cpx.CheckCallbacks();
        }
        finally
        {
          Finit();
        }
        result = cpx.GetStatusAfterSolve();
        return result;
      }
    }

    /// <summary>
    /// Parallel arrays of fixed parameters for tuning: number/value pairs for double (d), int (i)
    /// and string (s) parameters. The count fields say how many entries are used. Each array has
    /// one more slot than its count, so a count of 0 still gives a one-element array.
    /// </summary>
    internal class CpxTuneArg
    {
      internal readonly int dcnt;

      internal readonly int[] dnum;

      internal readonly double[] dval;

      internal readonly int icnt;

      internal readonly int[] inum;

      internal readonly int[] ival;

      internal readonly int scnt;

      internal readonly int[] snum;

      internal readonly byte[][] sval;

      public CpxTuneArg(int dcnt, int icnt, int scnt)
      {
        this.dcnt = dcnt;
        dnum = new int[dcnt + 1];
        dval = new double[dcnt + 1];
        this.icnt = icnt;
        inum = new int[icnt + 1];
        ival = new int[icnt + 1];
        this.scnt = scnt;
        snum = new int[scnt + 1];
        sval = new byte[scnt + 1][];
      }
    }

    internal sealed class TuneParamHandle : DefaultActionHandle
    {
      private int result;

      private int callStatus;

      private readonly int[] tunestat = new int[1];

      public TuneParamHandle(SelvatoI cpx) : base(cpx)
      {
      }

      /// <summary>
      /// The fixed parameters come from cpx.GetCpxTuneArg, and the native call writes its tuning
      /// status into tunestat. Init is not called, so no callbacks are set up for tuning.
      /// </summary>
      public void Start(Selvato.ParameterSet fixedset)
      {
        CpxTuneArg cpxTuneArg = cpx.GetCpxTuneArg(fixedset);
        callStatus = CPXtuneparam(cpx._env, cpx._lp, cpxTuneArg.icnt, cpxTuneArg.inum, cpxTuneArg.ival, cpxTuneArg.dcnt, cpxTuneArg.dnum, cpxTuneArg.dval, cpxTuneArg.scnt, cpxTuneArg.snum, cpxTuneArg.sval, tunestat);
      }

      /// <summary>
      /// The stored return code goes through cpx.CALL inside try, so Finit still runs if that call
      /// throws. The value returned is the tuning status the native call wrote.
      /// </summary>
      public int Stop()
      {
        try
        {
          Finit();
          cpx.CALL(callStatus);
        }
        finally
        {
          Finit();
        }
        result = tunestat[0];
        return result;
      }
    }

    /// <summary>
    /// Paired index and value arrays whose fixed length is chosen at construction.
    /// </summary>
    internal class MIPStartInfo
    {
      public readonly int[] ind;

      public readonly double[] val;

      private readonly int _length;

      public MIPStartInfo(int length)
      {
        ind = new int[length];
        val = new double[length];
        _length = length;
      }

      public virtual int GetLength()
      {
        return _length;
      }
    }

    internal sealed class FeasoptExtHandle : DefaultActionHandle
    {
      private bool result;

      private int callStatus;

      public FeasoptExtHandle(SelvatoI cpx) : base(cpx)
      {
      }

      /// <summary>
      /// Each non-null constraint becomes one group. Its start offset in grpInd is recorded before
      /// FillGroup appends its members. Example: if the first constraint adds 2 entries and the
      /// second adds 3, grpBeg is [0, 2] and grpInd has 5 entries. Null constraints make no group.
      /// </summary>
      public void Start(IConstraint[] cts, double[] prios)
      {
        IntArray grpBeg = new IntArray();
        IntArray grpInd = new IntArray();
        ByteArray grpType = new ByteArray();
        for (int i = 0; i < cts.Length; i++)
        {
          int ctIndex = i;
          if (cts[ctIndex] != null)
          {
            grpBeg.Add(grpInd.GetSize());
            cpx.FillGroup(cts[ctIndex], grpInd, grpType);
          }
        }
        cpx.Invalidate();
        Init(1);
        callStatus = CPXfeasoptext(cpx.GetEnv(), cpx.GetLP(), grpBeg.GetSize(), grpInd.GetSize(), prios, grpBeg.GetArray(), grpInd.GetArray(), grpType.GetArray());
      }

      /// <summary>
      /// The result is whether a solution exists (IsSoln), not the post-solve status that
      /// SolveHandle returns.
      /// </summary>
      public bool Stop()
      {
        try
        {
          Finit();
          cpx.FillXcache();
          cpx.SetStatus(callStatus);
          cpx.CheckCallbacks();
        }
        finally
        {
          Finit();
        }
        result = cpx.IsSoln();
        return result;
      }
    }

    internal sealed class EFeasoptHandle : DefaultActionHandle
    {
      private bool result;

      private int callStatus;

      public EFeasoptHandle(SelvatoI cpx) : base(cpx)
      {
      }

      /// <summary>
      /// Builds penalty arrays indexed by model row, quadratic-constraint index and column index. A
      /// null array means no penalty of that kind, and inside an array any position not listed
      /// stays 0. rnglb and rngub line up with rows; varlb and varub line up with cols.
      /// </summary>
      public void Start(IRange[] rows, double[] rnglb, double[] rngub, INumVar[] cols, double[] varlb, double[] varub)
      {
        int nrows = cpx.GetNrows();
        int ncols = cpx.GetNcols();
        double[] rhsPen = null;
        double[] rngPen = null;
        double[] lbPen = null;
        double[] ubPen = null;
        double[] qconstrpen = null;
        byte[] sense = null;
        if (rows != null)
        {
          int rowCnt = rows.Length;
          // Row penalties are built only when there is at least one row and at least one of rnglb
          // or rngub is given. The sense of all nrows rows is fetched first.
          if (rowCnt > 0 && (rnglb != null || rngub != null))
          {
            int[] chgInd = new int[nrows + 1];
            byte[] chgSense = new byte[nrows + 1];
            double[] chgRng = new double[nrows + 1];
            int chgCnt = 0;
            sense = new byte[nrows + 1];
            cpx.CALL(CPXgetsense(cpx._env, cpx._lp, sense, 0, nrows - 1));
            rhsPen = new double[nrows];
            if (rnglb != null)
            {
              for (int i = 0; i < rowCnt; i++)
              {
                if (rows[i] != null)
                {
                  int rowIndex = ((CpxRange)rows[i]).GetIndexValue();
                  if (((CpxRange)rows[i]).IsQC())
                  {
                    int[] surplus = new int[1];
                    byte[] qsense = new byte[1];
                    // Reads only the sense of quadratic constraint rowIndex; the zero sizes and
                    // null buffers skip its coefficients.
                    CPXgetqconstr(cpx._env, cpx._lp, null, null, null, qsense, null, null, 0, surplus, null, null, null, 0, surplus, rowIndex);
                    if (qconstrpen == null)
                    {
                      // Allocated on first use, with one slot per quadratic constraint.
                      qconstrpen = new double[cpx._getNQCs()];
                    }
                    // For a quadratic constraint with sense code 76, the penalty comes from rngub
                    // when that is given. For any other sense it comes from rnglb.
                    if (qsense[0] == 76)
                    {
                      if (rngub != null)
                      {
                        qconstrpen[rowIndex] = rngub[i];
                      }
                    }
                    else
                    {
                      qconstrpen[rowIndex] = rnglb[i];
                    }
                  }
                  else
                  {
                    // Linear rows with sense 76 get no lower penalty. Sense 69 rows are changed to
                    // 82 with a zero range value, both in the local sense copy and in the change
                    // list. The second pass then sees 82 and never records the same row again,
                    // which also keeps chgCnt within nrows.
                    if (sense[rowIndex] == 76)
                    {
                      continue;
                    }
                    if (sense[rowIndex] == 69)
                    {
                      sense[rowIndex] = 82;
                      chgInd[chgCnt] = rowIndex;
                      chgSense[chgCnt] = 82;
                      chgRng[chgCnt] = 0.0;
                      chgCnt++;
                    }
                    rhsPen[rowIndex] = rnglb[i];
                  }
                }
              }
            }
            // Upper penalties apply to linear rows only. Sense 71 rows get none, sense 76 rows put
            // the penalty in rhsPen, and every other row puts it in rngPen, which is allocated on
            // first use. Example: a sense 69 row with rnglb 1 and rngub 3 ends with sense 82,
            // range 0, rhsPen 1 and rngPen 3.
            if (rngub != null)
            {
              for (int j = 0; j < rowCnt; j++)
              {
                if (rows[j] == null || ((CpxRange)rows[j]).IsQC())
                {
                  continue;
                }
                int rowIndex = ((CpxRange)rows[j]).GetIndexValue();
                if (sense[rowIndex] != 71)
                {
                  if (sense[rowIndex] == 76)
                  {
                    rhsPen[rowIndex] = rngub[j];
                    continue;
                  }
                  if (sense[rowIndex] == 69)
                  {
                    sense[rowIndex] = 82;
                    chgInd[chgCnt] = rowIndex;
                    chgSense[chgCnt] = 82;
                    chgRng[chgCnt] = 0.0;
                    chgCnt++;
                  }
                  if (rngPen == null)
                  {
                    rngPen = new double[nrows];
                  }
                  rngPen[rowIndex] = rngub[j];
                }
              }
            }
            // The model is changed only when some row was converted, and the sense changes are
            // applied before the range values.
            if (chgCnt > 0)
            {
              cpx.CALL(CPXchgsense(cpx._env, cpx._lp, chgCnt, chgInd, chgSense));
              cpx.CALL(CPXchgrngval(cpx._env, cpx._lp, chgCnt, chgInd, chgRng));
            }
          }
        }
        // Every entry of cols is cast and indexed, so cols must hold no nulls when varlb or varub
        // is given.
        if (cols != null)
        {
          int colCnt = cols.Length;
          if (colCnt > 0)
          {
            if (varlb != null)
            {
              lbPen = new double[ncols];
              for (int k = 0; k < colCnt; k++)
              {
                int varIndexValue = ((CpxNumVar)cols[k]).GetVarIndexValue();
                lbPen[varIndexValue] = varlb[k];
              }
            }
            if (varub != null)
            {
              ubPen = new double[ncols];
              for (int l = 0; l < colCnt; l++)
              {
                int varIndexValue2 = ((CpxNumVar)cols[l]).GetVarIndexValue();
                ubPen[varIndexValue2] = varub[l];
              }
            }
          }
        }
        // Invalidate and Init run after the model edits above and just before the native call.
        cpx.Invalidate();
        Init(1);
        callStatus = CPXEfeasopt(cpx._env, cpx._lp, rhsPen, rngPen, lbPen, ubPen, qconstrpen);
      }

      public bool Stop()
      {
        try
        {
          Finit();
          cpx.FillXcache();
          cpx.SetStatus(callStatus);
          cpx.CheckCallbacks();
        }
        finally
        {
          Finit();
        }
        result = cpx.IsSoln();
        return result;
      }
    }

    /// <summary>
    /// Shared setup for conflict refinement, either on the model or on a MIP start.
    /// </summary>
    internal abstract class DefaultConflictHandle : DefaultActionHandle
    {
      protected bool result;

      protected int callStatus;

      public DefaultConflictHandle(SelvatoI cpx) : base(cpx)
      {
      }

      /// <summary>
      /// Looks at cons[start] through cons[start+num-1] and takes prios at the same positions. Null
      /// and repeated constraints are skipped, so each constraint forms at most one group.
      /// cpx._grpMap is replaced on every call and maps each grouped constraint to its group
      /// number; for example, a, b, a gives a→0 and b→1. mst must be -1 unless isMIPStart, or
      /// CpxRuntimeException is thrown.
      /// </summary>
      protected virtual void InternalStart(IConstraint[] cons, double[] prios, int start, int num, bool isMIPStart, int mst)
      {
        if (!isMIPStart && mst != -1)
        {
          throw new CpxRuntimeException();
        }
        IntArray grpBeg = new IntArray();
        IntArray grpInd = new IntArray();
        DoubleArray grpPrio = new DoubleArray();
        ByteArray grpType = new ByteArray();
        cpx._grpMap = new System.Collections.Generic.Dictionary<IConstraint, int>();
        for (int i = 0; i < num; i++)
        {
          int index = i + start;
          if (cons[index] != null && !cpx._grpMap.ContainsKey(cons[index]))
          {
            grpBeg.Add(grpInd.GetSize());
            grpPrio.Add(prios[index]);
            cpx.FillGroup(cons[index], grpInd, grpType);
            cpx._grpMap.Add(cons[index], grpBeg.GetSize() - 1);
          }
        }
        cpx.FlushNames();
        cpx.Invalidate();
        Init(1);
        if (isMIPStart)
        {
          callStatus = CPXrefinemipstartconflictext(cpx.GetEnv(), cpx.GetLP(), mst, grpBeg.GetSize(), grpInd.GetSize(), grpPrio.GetArray(), grpBeg.GetArray(), grpInd.GetArray(), grpType.GetArray());
        }
        else
        {
          callStatus = CPXrefineconflictext(cpx.GetEnv(), cpx.GetLP(), grpBeg.GetSize(), grpInd.GetSize(), grpPrio.GetArray(), grpBeg.GetArray(), grpInd.GetArray(), grpType.GetArray());
        }
      }
    }

    internal sealed class RefineConflictHandle : DefaultConflictHandle
    {
      public RefineConflictHandle(SelvatoI cpx) : base(cpx)
      {
      }

      public void Start(IConstraint[] cons, double[] prios, int start, int num)
      {
        InternalStart(cons, prios, start, num, isMIPStart: false, -1);
      }

      /// <summary>
      /// The result is false only when CPXgetstat returns 30. It is read inside try, before the
      /// second Finit.
      /// </summary>
      public bool Stop()
      {
        try
        {
          Finit();
          cpx.SetStatus(callStatus);
          cpx.CheckCallbacks();
          result = CPXgetstat(cpx.GetEnv(), cpx.GetLP()) != 30;
        }
        finally
        {
          Finit();
        }
        return result;
      }
    }

    internal sealed class RefineMIPStartConflictHandle : DefaultConflictHandle
    {
      public RefineMIPStartConflictHandle(SelvatoI cpx) : base(cpx)
      {
      }

      public void Start(int mst, IConstraint[] cons, double[] prios, int start, int num)
      {
        InternalStart(cons, prios, start, num, isMIPStart: true, mst);
      }

      /// <summary>
      /// Finit runs first. The stored return code then goes through cpx.CALL before the status is
      /// set to 0, so if that call throws, SetStatus and CheckCallbacks are skipped.
      /// </summary>
      public bool Stop()
      {
        Finit();
        cpx.CALL(callStatus);
        cpx.SetStatus(0);
        cpx.CheckCallbacks();
        result = CPXgetstat(cpx.GetEnv(), cpx.GetLP()) != 30;
        return result;
      }
    }

    /// <summary>
    /// Linked stack node. _prev points to the entry below, and null marks the bottom.
    /// </summary>
    internal class GoalStack
    {
      public Selvato.Goal _goal;

      public GoalStack _prev;

      public GoalStack(Selvato.Goal goal, GoalStack prev)
      {
        _goal = goal;
        _prev = prev;
      }
    }

    /// <summary>
    /// In these message callbacks, handle is cast to SelvatoI and the bytes are decoded with
    /// GetString16. This one keeps only the latest message in _error, replacing any earlier one.
    /// </summary>
    private class ErrorChannelFunction : SelvatoStubs.MsgFunction
    {
      public virtual void CallIt(object handle, byte[] bytes)
      {
        string obj = GetString16(bytes);
        ((SelvatoI)handle)._error = obj;
      }
    }

    /// <summary>
    /// Warning text is written to the instance's Warning() writer as it arrives.
    /// </summary>
    private class WarnChannelFunction : SelvatoStubs.MsgFunction
    {
      public virtual void CallIt(object handle, byte[] bytes)
      {
        string str = GetString16(bytes);
        ((SelvatoI)handle).Warning().Write(str);
      }
    }

    /// <summary>
    /// Normal output is written to the Output() writer.
    /// </summary>
    private class OutChannelFunction : SelvatoStubs.MsgFunction
    {
      public virtual void CallIt(object handle, byte[] bytes)
      {
        string str = GetString16(bytes);
        ((SelvatoI)handle).Output().Write(str);
      }
    }

    /// <summary>
    /// Turns reload properties off for its lifetime: off in the constructor and back on in Dispose,
    /// which suits a using block.
    /// </summary>
    internal sealed class ReloadPropertyManager : IDisposable
    {
      private SelvatoI _this;
      private bool disposed = false;

      public ReloadPropertyManager(SelvatoI param_this)
      {
        _this = param_this;
        _this.DisableReloadProperties();
      }

      /// <summary>
      /// Only an explicit Dispose turns reload properties back on; the finalizer path just marks
      /// the object disposed. A Concert exception from re-enabling is rethrown wrapped in
      /// CpxRuntimeException, and disposed then stays false.
      /// </summary>
      private void Dispose(bool disposing)
      {
        if (!disposed)
        {
          if (disposing)
          {
            try
            {
              _this.EnableReloadProperties();
            }
            catch (ILOG.Concert.Exception ex)
            {
              throw new CpxRuntimeException(ex);
            }
          }
          disposed = true;
        }
      }

      /// <summary>
      /// SuppressFinalize skips the finalizer once Dispose has run.
      /// </summary>
      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }

      ~ReloadPropertyManager()
      {
        Dispose(false);
      }
    }

    /// <summary>
    /// Holds a filter definition: type code, bounds, variables as SelvatoIndex objects, and
    /// optional weights, reference values and name.
    /// </summary>
    private class Filter
    {
      public int _type;

      public double _lb;

      public double _ub;

      public double[] _weight;

      public SelvatoIndex[] _var;

      public double[] _refval;

      public string _name;

      /// <summary>
      /// Weights and reference values are cloned, so later edits to the caller's arrays do not
      /// change the filter. With an empty variable array, _var, _weight, _refval and _name are all
      /// left null.
      /// </summary>
      internal Filter(SelvatoI selvato, int type, double lb, double ub, INumVar[] @var, double[] weight, double[] refval, string name)
      {
        _type = type;
        _lb = lb;
        _ub = ub;
        if (@var.Length != 0)
        {
          _var = new SelvatoIndex[@var.Length];
          for (int i = 0; i < @var.Length; i++)
          {
            _var[i] = ((CpxNumVar)@var[i]).GetVarIndex();
          }
          if (weight != null)
          {
            _weight = (double[])weight.Clone();
          }
          if (refval != null)
          {
            _refval = (double[])refval.Clone();
          }
          _name = name;
        }
      }

      /// <summary>
      /// Same as the constructor above, except that variables are given by column index and looked
      /// up in selvato._cols. Each index must map to a CpxNumVar.
      /// </summary>
      internal Filter(SelvatoI selvato, int type, double lb, double ub, int[] @var, double[] weight, double[] refval, string name)
      {
        _type = type;
        _lb = lb;
        _ub = ub;
        if (@var.Length != 0)
        {
          _var = new SelvatoIndex[@var.Length];
          for (int i = 0; i < @var.Length; i++)
          {
            _var[i] = ((CpxNumVar)selvato._cols.GetObject(@var[i])).GetVarIndex();
          }
          if (weight != null)
          {
            _weight = (double[])weight.Clone();
          }
          if (refval != null)
          {
            _refval = (double[])refval.Clone();
          }
          _name = name;
        }
      }
    }

    /// <summary>
    /// Keeps the abort flag in a native int. SelvatoI instances are tracked in _selvatoList through
    /// RegisterSelvatoI and UnregisterSelvatoI.
    /// </summary>
    public class AborterI
    {
      internal bool _isended;

      internal IntPtr _p;

      internal System.Collections.ArrayList _selvatoList = new System.Collections.ArrayList();

      /// <summary>
      /// Init_cpxinit runs before the native int is allocated.
      /// </summary>
      public AborterI()
      {
        Init_cpxinit();
        _p = NewNativeInt();
      }

      internal virtual void RegisterSelvatoI(SelvatoI c)
      {
        _selvatoList.Add(c);
      }

      internal virtual void UnregisterSelvatoI(SelvatoI c)
      {
        _selvatoList.Remove(c);
      }

      ~AborterI()
      {
        End();
      }

      /// <summary>
      /// Abort sets the flag to 1 and Clear sets it to 0; IsAborted treats any nonzero value as
      /// aborted.
      /// </summary>
      public virtual void Abort()
      {
        setNativeInt(_p, 1);
      }

      public virtual void Clear()
      {
        setNativeInt(_p, 0);
      }

      public virtual bool IsAborted()
      {
        return getNativeInt(_p) != 0;
      }

      /// <summary>
      /// Runs at most once, whether from an explicit call or the finalizer. The loop keeps asking
      /// the first registered SelvatoI to Remove this aborter, and it ends only when those calls
      /// have emptied _selvatoList. The native int is freed last.
      /// </summary>
      public virtual void End()
      {
        if (!_isended)
        {
          _isended = true;
          while (_selvatoList.Count > 0)
          {
            ((SelvatoI)_selvatoList[0]).Remove(this);
          }
          deleteNativeInt(_p);
        }
      }
    }

    /// <summary>
    /// Wraps a native pointer in a reference-type object.
    /// </summary>
    internal sealed class ContextPointer
    {
      public readonly IntPtr ptr;

      public ContextPointer(IntPtr ptr)
      {
        this.ptr = ptr;
      }
    }
  }
}
