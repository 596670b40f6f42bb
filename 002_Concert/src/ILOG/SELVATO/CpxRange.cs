/*
 * Models a range constraint lb <= expression <= ub that lives either inside a solver interface
 * (SelvatoI), as a linear row or a quadratic constraint, or outside it as an ExternalRow that
 * keeps the expression and bounds locally. _conIndex switches between the two forms: InstallCon
 * moves an ExternalRow into the solver through Init, and UninstallCon reads the row back, deletes
 * it and rebuilds an ExternalRow. _conUseCnt counts nested installs, so only the first install and
 * the last uninstall touch the solver. The range is also a boolean variable: InstallVar and
 * UninstallVar build and remove an indicator, a complement row or an And of two one-sided
 * constraints, recorded in _data, and the public setters call ReinstallVar so these follow every
 * edit. Bounds of ±SelvatoI.Infinity in the solver are held as double.MinValue and double.MaxValue
 * outside it.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using ILOG.Concert;

namespace ILOG.SELVATO
{

/// <summary>
/// A range has two roles at once: a constraint reached through _conIndex, and a boolean variable in
/// [0,1] (see the constructors' base call) reached through _varIndex and _data.
/// </summary>
[Serializable]
public class CpxRange : CpxSubVar, IRange, ISerializable {
    /// <summary>
    /// Number of times the range is installed as a constraint. Only the 0 to 1 step in InstallCon
    /// and the 1 to 0 step in UninstallCon add or remove anything in the solver; other calls just
    /// move the count.
    /// </summary>
    internal int _conUseCnt;

    /// <summary>
    /// Set by InstallVar when the range reduces to x == 1 on a binary x and its _varIndex is
    /// replaced by x's index; UninstallVar then drops that borrowed index by setting _varIndex to
    /// null.
    /// </summary>
    internal bool _isBinary;
    /// <summary>
    /// An ExternalRow while the range is outside the solver, or the index returned by AddRow or
    /// AddQC while installed. ExternalRow passes -10 to its base, and IsInstalledCon counts an
    /// index as installed only when GetIndex() is nonnegative.
    /// </summary>
    private SelvatoIndex  _conIndex;

    /// <summary>
    /// Records what InstallVar added for the variable role; null means that role is not installed
    /// (IsInstalledVar). It is not serialized, so a deserialized range starts with the variable
    /// role uninstalled.
    /// </summary>
    [NonSerialized]
    internal RangeData   _data;

    /// <summary>
    /// Removes the row or quadratic constraint from the solver, whatever the use count, then clears
    /// the index and the count before the base class ends the variable side.
    /// </summary>
    internal override void End() {
        if (IsInstalledCon()) {
            if (IsQC()) {
                GetSelvatoI().DelQC(_conIndex);
            }else {
                GetSelvatoI().DelRows(_conIndex);
            }
            _conIndex = null;
            _conUseCnt = 0;
        }

        base.End();
    }

    /// <summary>
    /// Ends num ranges together. Quadratic ranges are ended one by one; linear ranges have their
    /// count decremented, and those that reach 0 are detached and collected so all their rows go to
    /// the solver in a single DelRows call.
    /// </summary>
    internal static void End(CpxRange[] rng,int num) {
         if (num <= 0) return;

        // The solver of the first range is taken up front; the loop fills it in from the first
        // attached range only when that one is null.
        SelvatoI cpxi = rng[0].GetSelvatoI();

        SelvatoIndex[] index = new SelvatoIndex[num];
        int    cur = 0;

        for(int i=0;i<num;i++) {
            CpxRange crange=rng[i];
            if(crange.GetSelvatoI()!=null) {
                if(cpxi==null) cpxi=crange.GetSelvatoI();
                if(crange.IsQC()) {
                    crange.End();
                } else {
                    crange._conUseCnt--;
                    if(crange._conUseCnt==0) {
                        index[cur++]=crange.GetIndex();
                        // Detaching here while _conIndex is kept still lets GetIndex() hand the
                        // solver index to the batch delete below.
                        crange.SetSelvatoI(null);
                    }
                }
            }
        }

        // Only the first cur entries of index are filled; e.g. three ranges of which two drop to
        // count 0 give cur = 2.
        if (cpxi != null) cpxi.DelRows(index,0,cur);
    }

    /// <summary>
    /// True only for a solver index; an ExternalRow or any other negative index means the range is
    /// held outside the solver.
    /// </summary>
    internal virtual bool IsInstalledCon() {
        return (_conIndex.GetIndex() >= 0);
    }

    /// <summary>
    /// Builds a new range through the clone manager's modeler from the current bounds, a clone of
    /// the current expression and the name, so it works the same for installed and external ranges.
    /// </summary>
    public override ICopyable MakeClone(CloneManager copy) {
        return copy.Modeler.Range(GetLB(),
                                  (INumExpr)copy.GetClone(GetCpxExpr()),
                                  GetUB(),
                                  GetName());
    }

    /// <summary>
    /// Variables are removed from an ExternalRow expression, so an attached range is first taken
    /// out of the solver, edited as an ExternalRow, and then put back into the same solver.
    /// </summary>
    internal override void RemoveVars(SelvatoIndex mark) {
        SelvatoI cpxi = GetSelvatoI();
        if (cpxi != null) UninstallCon();
        ((ExternalRow)_conIndex)._expr.RemoveVars(mark);
        if (cpxi != null) InstallCon(cpxi);
    }

    /// <summary>
    /// Only acts on the local copy; an installed row is left as it is.
    /// </summary>
    internal override void RemoveVarsFromSubVar(SelvatoIndex mark) {
        if (!IsInstalledCon()) ((ExternalRow)_conIndex)._expr.RemoveVars(mark);
    }

    /// <summary>
    /// Writes the fields declared on CpxNumVar as one array under "BaseData", then the use count
    /// and the index. An attached range is first forced to count 1 and uninstalled so that
    /// _conIndex is an ExternalRow carrying expression and bounds. Example: count 3 is set to 1,
    /// the uninstall drops it to 0, so 0 and the ExternalRow are written; the reinstall in the
    /// finally block brings it to 1 and the saved 3 is restored afterwards.
    /// </summary>
    public void GetObjectData(SerializationInfo serInfo, StreamingContext streamContext) {
      MemberInfo[] meminfo = FormatterServices.GetSerializableMembers(typeof(CpxNumVar));
      Object[] base_objects = FormatterServices.GetObjectData(this, meminfo);
      serInfo.AddValue("BaseData", base_objects);
      SelvatoI cpx = GetSelvatoI();
      if ( cpx != null) {
        int         tmp_con_cnt = _conUseCnt;
        try {
          if (tmp_con_cnt > 0) {
            _conUseCnt = 1;
            UninstallCon();
          }
          // Serialize Data
          try {
            // These values are written while the range is uninstalled, so a deserialized copy
            // always gets the local form when the original was attached.
            serInfo.AddValue("_conUseCnt", _conUseCnt);
            serInfo.AddValue("_conIndex", _conIndex);
          }
          finally {
            // Reinstalling in finally puts the range back into the solver even when AddValue
            // throws.
            if (tmp_con_cnt > 0) InstallCon(cpx);
          }
        }catch(ILOG.Concert.Exception ex){
          // Solver errors during the round trip are passed on as IOException with the original
          // exception kept as the inner one.
          throw new System.IO.IOException(ex.Message, ex);
        }
        _conUseCnt = tmp_con_cnt;
      } else {
        serInfo.AddValue("_conUseCnt", _conUseCnt);
        serInfo.AddValue("_conIndex", _conIndex);
      }
    }

    /// <summary>
    /// Rebuilds the fields written by GetObjectData; the result is not attached to any solver and
    /// its variable role is not installed.
    /// </summary>
    public CpxRange(SerializationInfo info, StreamingContext ctxt) {
      MemberInfo[] meminfo = FormatterServices.GetSerializableMembers(typeof(CpxNumVar));
      Object[] base_objects = (Object[])info.GetValue("BaseData", typeof(Object[]));
      FormatterServices.PopulateObjectMembers(this, meminfo, base_objects);
      // Rebuild this
      _conUseCnt = (int)info.GetValue("_conUseCnt", typeof(int));
      _conIndex = (SelvatoIndex)info.GetValue("_conIndex", typeof(SelvatoIndex));
    }

    /// <summary>
    /// Wraps existing linear and quadratic parts together; the ExternalRow constructor sets the
    /// linear constant to zero.
    /// </summary>
    private ExternalRow MakeExternalRow(double        lb,
                                        double        ub,
                                        CpxLinearNumExpr expr,
                                        CpxQExpr      qExpr)
    {
        return new ExternalRow(lb, ub, expr, qExpr);
    }

    private ExternalRow MakeExternalRow(double        lb,
                                        double        ub,
                                        double[]      val,
                                        CpxNumVar[]   var,
                                        int           start,
                                        int           num,
                                        double        constant)
    {
        // Builds the linear part from the slice val/var[start .. start+num) together with the
        // given constant.
        CpxLinearNumExpr expr = new CpxLinearNumExpr(val, var, start, num, constant);
        return new ExternalRow(lb, ub, (CpxLinearExpr)expr);
    }

    private ExternalRow MakeExternalRow(double        lb,
                                        double        ub,
                                        int           lnum,
                                        double[]      lval,
                                        CpxNumVar[]   lvar,
                                        int           qnum,
                                        double[]      qval,
                                        CpxNumVar[]   var1,
                                        CpxNumVar[]   var2,
                                        double        constant)
    {
        // Both parts are read from index 0: lnum linear terms and qnum quadratic terms drawn from
        // parallel arrays.
        CpxLinearNumExpr lc = new CpxLinearNumExpr(lval, lvar, 0, lnum, constant);
        CpxQExpr         qc = new CpxQuadNumExpr(qval, var1, var2, 0, qnum);
        return new ExternalRow(lb, ub, lc, qc);
    }

    /// <summary>
    /// Drops one use. When the count reaches 0, the constraint's data is read from the solver
    /// first, because after the delete call it is gone; then the infinite bounds are mapped to
    /// MinValue/MaxValue, an ExternalRow is built, the variables are released and the range is
    /// detached.
    /// </summary>
    internal override void UninstallCon() {
        _conUseCnt--;
        if (_conUseCnt == 0) {
            if (IsQC()) {
                // The quadratic data is fetched before DelQC removes the constraint.
                SelvatoI.CpxQC cpxQC = GetSelvatoI().GetCpxQC(this);

                GetSelvatoI().DelQC(_conIndex);

                // Example: a lower bound of -Infinity is stored as double.MinValue, which Init
                // maps back to -Infinity on reinstall.
                if (cpxQC.lb[0] <= -SelvatoI.Infinity) cpxQC.lb[0] = double.MinValue;
                if (cpxQC.ub[0] >=  SelvatoI.Infinity) cpxQC.ub[0] = double.MaxValue;

                double [] lval = cpxQC.lval[0];
                var lvar = cpxQC.lvar[0];
                var var2 = cpxQC.var2[0];

                int lnum = cpxQC.GetLinLength();
                int qnum = cpxQC.GetQLength();

                // Each array is released only when present, since a constraint may have no linear
                // or no quadratic terms.
                if (lvar != null) GetSelvatoI().UnUseVars(lvar, 0, lnum);
                if (cpxQC.var1[0] != null) GetSelvatoI().UnUseVars(cpxQC.var1[0], 0, qnum);
                if (var2 != null) GetSelvatoI().UnUseVars(var2, 0, qnum);

                _conIndex = MakeExternalRow(cpxQC.lb[0],
                                                cpxQC.ub[0],
                                                lnum,
                                                cpxQC.lval[0],
                                                cpxQC.lvar[0],
                                                qnum,
                                                cpxQC.qval[0],
                                                cpxQC.var1[0],
                                                cpxQC.var2[0],
                                                0);
                SetSelvatoI(null);
            } else {
                // One-element arrays serve as output slots for the single row GetRows reads.
                var values = new double [1][];
                var vars = new CpxNumVar [1][];
                CpxRange [] rangeTmp = new CpxRange [1];
                double[] xlhs = new double [1];
                double[] xrhs = new double [1];

                rangeTmp [0] = this;
                GetSelvatoI().GetRows(rangeTmp, 0, 1, xlhs, xrhs, null, vars, values);

                GetSelvatoI().DelRows(_conIndex);

                if (xlhs [0] <= -SelvatoI.Infinity) xlhs[0] = double.MinValue;
                if (xrhs [0] >=  SelvatoI.Infinity) xrhs[0] = double.MaxValue;


                _conIndex = MakeExternalRow(xlhs[0], xrhs[0],
                                                values[0], vars[0],
                                                0, values[0].Length, 0.0);

                // Variables are released only after the ExternalRow holds them, once the row
                // itself is deleted.
                GetSelvatoI().UnUseVars(vars[0], 0, vars[0].Length);
                SetSelvatoI(null);
            }
        }
    }

    /// <summary>
    /// Batch form of UninstallCon. The first attached range triggers one GetRows call for all num
    /// ranges, so row data at position i matches rng[i]. Quadratic ranges go through UninstallCon;
    /// linear ranges that drop to count 0 get an ExternalRow, release their variables and are
    /// deleted together in one DelRows call.
    /// </summary>
    internal static void UninstallRows(CpxRange[] rng, int num) {
        if (num <= 0) return;

        SelvatoI       cpxi=null;

        CpxNumVar [][] vars = new CpxNumVar [num][];
        double [][]    values = new double [num][];
        double []      xlhs = new double [num];
        double []      xrhs = new double [num];

        SelvatoIndex[]   index = new SelvatoIndex[num];
        int           cur = 0;

        for(int i=0;i<num;i++) {
            CpxRange crange=rng[i];
            if(crange.GetSelvatoI()!=null) {
                if(cpxi==null) {
                    cpxi=crange.GetSelvatoI();
                    cpxi.GetRows(rng,0,num,xlhs,xrhs,null,vars,values);
                }
                if(crange.IsQC()) {
                    crange.UninstallCon();
                } else {
                    crange._conUseCnt--;
                    if(crange._conUseCnt==0) {
                        // Same infinity to MinValue/MaxValue mapping as the single-range path,
                        // applied per position i.
                        if (xlhs[i] <= -SelvatoI.Infinity) xlhs[i] = double.MinValue;
                        if (xrhs[i] >=  SelvatoI.Infinity) xrhs[i] = double.MaxValue;

                        // The solver index is recorded before the next line replaces _conIndex
                        // with the ExternalRow.
                        index[cur++]=crange.GetIndex();
                        crange._conIndex=crange.MakeExternalRow(xlhs[i],
                                                                xrhs[i],
                                                                values[i],
                                                                vars[i],
                                                                0,
                                                                values[i].Length,
                                                                0.0);

                        cpxi.UnUseVars(vars[i], 0, vars[i].Length);
                        crange.SetSelvatoI(null);
                    }
                }
            }
        }
        if (cpxi != null) cpxi.DelRows(index,0,cur);
    }

    /// <summary>
    /// Adds one use. On the first use the ExternalRow's expression is deduplicated and Init creates
    /// either a linear row (no quadratic terms) or a quadratic constraint, replacing _conIndex with
    /// the solver index. Later calls only raise the count.
    /// </summary>
    internal override void InstallCon(SelvatoI cpx) {
        // Called before the count changes, so a failing check leaves the range as it was.
        cpx.CheckSelvatoI(this);
        _conUseCnt++;
        if (_conUseCnt==1) {
            SetSelvatoI(cpx);
            ExternalRow tmpExternal = (ExternalRow)_conIndex;
            tmpExternal._expr.RemoveDuplicates();

            if (tmpExternal._expr.GetQuadNum() == 0) {
                Init(cpx,
                     tmpExternal._lb,
                     tmpExternal._ub,
                     tmpExternal._expr.GetLinearNum(),
                     tmpExternal._expr.GetLinearVals(),
                     tmpExternal._expr.GetLinearVars());
            } else {
                Init(cpx,
                     tmpExternal._lb,
                     tmpExternal._ub,
                     tmpExternal._expr.GetLinearNum(),
                     tmpExternal._expr.GetLinearVals(),
                     tmpExternal._expr.GetLinearVars(),
                     tmpExternal._expr.GetQuadNum(),
                     tmpExternal._expr.GetQuadVals(),
                     tmpExternal._expr.GetQuadVar1(),
                     tmpExternal._expr.GetQuadVar2());
            }
        }
    }

    /// <summary>
    /// The variable role counts as installed exactly while _data is set.
    /// </summary>
    internal virtual bool  IsInstalledVar() { return (null != _data); }

    // virtual function
    protected virtual void  ReinstallVar() {
        // Removes and rebuilds the variable-side structures so they match the current bounds and
        // expression after an edit.
        UninstallVar(null);
        InstallVar(null);
    }

    /// <summary>
    /// Same as the two-argument form, with the bounds discarded.
    /// </summary>
    private CpxQLExpr GetQCExpr() {
        double[] dParam1 = new double[1];
        double[] dParam2 = new double[1];

        return GetQCExpr(dParam1, dParam2);
    }

    /// <summary>
    /// Throws CpxRuntimeException unless the solver holds this range as a quadratic constraint.
    /// Bounds are returned through xlb[0] and xub[0] exactly as the solver stores them, without
    /// mapping infinities.
    /// </summary>
    private CpxQLExpr GetQCExpr(double[] xlb, double[] xub) {
        if (!GetSelvatoI().IsQC(this)) throw new CpxRuntimeException();

        SelvatoI.CpxQC  qc = GetSelvatoI().GetCpxQC(this);
        int   linLen = qc.GetLinLength();
        int   qLen = qc.GetQLength();

        xlb[0] = qc.lb[0];
        xub[0] = qc.ub[0];
        return new CpxQLNumExpr(qc.lval[0],
                                  qc.lvar[0],
                                  0,
                                  linLen,
                                  0,
                                  qc.qval[0],
                                  qc.var1[0],
                                  qc.var2[0],
                                  0,
                                  qLen);
    }


    private CpxQLExpr GetLinExpr() {
        double[] dParam1 = new double[1];
        double[] dParam2 = new double[1];

        return GetLinExpr(dParam1, dParam2);
    }

    /// <summary>
    /// Reads the single row with its bounds through xlb[0]/xub[0]; an empty row can return null
    /// coefficients, which gives a linear length of 0.
    /// </summary>
    private CpxQLExpr GetLinExpr(double[] xlb, double[] xub) {
        CpxRange [] tmp = new CpxRange[]{this};
        CpxNumVar [][]vars = new CpxNumVar[1][];
        double [][]    coefs=new double[1][];

        GetSelvatoI().GetRows(tmp,0,1,xlb,xub,null,vars,coefs);

        int linLen = coefs[0] != null ? coefs[0].Length : 0;

        return new CpxQLNumExpr(coefs[0],
                                  vars[0],
                                  0,
                                  linLen,
                                  0,
                                  null,
                                  null,
                                  null,
                                  0,
                                  0);
    }


    /// <summary>
    /// Installs the boolean variable role. Expression and bounds come from the ExternalRow (as a
    /// clone) or from the solver. Equal bounds give type 'E', an infinite lower bound 'L' with rhs
    /// = ub, an infinite upper bound 'G' with rhs = lb. A finite two-sided range becomes an And of
    /// expr &gt;= lb and expr &lt;= ub, whose variable index the range takes over. Example: 2 &lt;=
    /// x &lt;= 5 named "r" becomes And(x &gt;= 2, x &lt;= 5) named "r_and".
    /// </summary>
    internal override void InstallVar(SelvatoModeler cm) {
        CpxQLExpr expr;
        double lb;
        double ub;

        // A negative index means the range is outside the solver, so the ExternalRow supplies the
        // data.
        if (_conIndex.GetIndex() < 0) {
            expr = ((ExternalRow)_conIndex)._expr.MakeClone();
            lb = ((ExternalRow)_conIndex)._lb;
            ub = ((ExternalRow)_conIndex)._ub;
        } else if (GetSelvatoI().IsQC(this)) {
            double[] d1 = new double[1];
            double[] d2 = new double[1];
            expr = GetQCExpr(d1, d2);
            lb=d1[0];
            ub=d2[0];
        } else {
            double[] d1 = new double[1];
            double[] d2 = new double[1];
            expr = GetLinExpr(d1,d2);
            lb=d1[0];
            ub=d2[0];
        }

        RangeData data = new RangeData();
        _isBinary = false;

        double rhs = 0.0;
        char type = 'E';

        if (lb == ub) {
            rhs = lb;
            type = 'E';
        } else if (lb <= -SelvatoI.Infinity) {
            rhs = ub;
            type = 'L';
        } else if (ub >= SelvatoI.Infinity) {
            rhs = lb;
            type = 'G';
        } else {
            string name = null;
            if (GetName() != null) name = GetName()+"_and";
            // Without a modeler argument, the solver's own modeler builds the And.
            if (cm == null) cm = GetSelvatoI().Modeler;

            data._and = (CpxAnd)cm.And(cm.Ge(GetExpr(),lb),
                                       cm.Le(GetExpr(),ub),
                                       name);
            data._and.InstallVar(cm);
            // The range's variable now stands for the And, and _data keeps it so UninstallVar
            // removes it.
            _varIndex = data._and._varIndex;
            _data = data;
            return;
        }

        int numLinTerms = 0;
        int numQuadTerms = 0;
        double[] quadCoef = null;
        CpxNumVar[] vars1 = null;
        CpxNumVar[] vars2 = null;
        double[] linCoef = null;
        CpxNumVar[]linVars = null;
        CpxNumVar[]slacks = null;

        // Quadratic terms are handled through a new free slack variable: a quadratic constraint
        // with both bounds 0 ties 1·slack to the quadratic terms, and slack is added with
        // coefficient 1 to the linear part, so the indicator below only sees linear terms.
        if (expr.GetQuadNum() > 0) {
            SelvatoI cpx = GetSelvatoI();
            numQuadTerms = expr.GetQuadNum();
            quadCoef = expr.GetQuadVals();
            vars1 = expr.GetQuadVar1();
            vars2 = expr.GetQuadVar2();
            cpx.UseVars(vars1,0,numQuadTerms,true);
            cpx.UseVars(vars2,0,numQuadTerms,true);
            slacks=new CpxNumVar[1];
            slacks[0] = (CpxNumVar)cpx.Modeler.NumVar(Double.MinValue,Double.MaxValue);

            // Added before the linear terms are read, so numLinTerms below includes the slack.
            expr.AddCoef(slacks[0],1.0);
        }

        if (expr.GetLinearNum() > 0) {
            numLinTerms = expr.GetLinearNum();
            linVars = expr.GetLinearVars();
            linCoef = expr.GetLinearVals();
            GetSelvatoI().UseVars(linVars,0,numLinTerms,true);
        }

        if (slacks != null) {
            double[] qc_slack = new double[] {1.0};

            int[] slack_indices = GetVarIndices(slacks,0,1);
            int[] quadindex1 = GetVarIndices(vars1,0,numQuadTerms);
            int[] quadindex2 = GetVarIndices(vars2,0,numQuadTerms);
            data._rowindex = GetSelvatoI().AddQC(this,
                                                   0.0,
                                                   0.0,
                                                   1,
                                                   qc_slack,
                                                   slack_indices,
                                                   numQuadTerms,
                                                   quadCoef,
                                                   quadindex1,
                                                   quadindex2,
                                                   null);
        }

        // Special case: the expression is exactly 1·x == rhs with x binary, or integer with bounds
        // inside [0,1]. For rhs 1 the range simply takes x's variable index. For rhs 0 a row
        // rangeVar + x = 1 is added, so the range is true exactly when x is 0. Any other rhs falls
        // back to an indicator.
        if (numLinTerms == 1 && type == 'E' && linCoef[0] == 1.0)
        {
                if (linVars[0].GetConvType()=='B' ||
                    (linVars[0].GetConvType() == 'I' &&
                     linVars[0].GetLB() >= 0 && linVars[0].GetUB() <= 1))
                {

                    // Column indices of the range's own variable and of x, used only by the rhs 0
                    // row.
                    int[] rowVarIndices = new int[] { _varIndex.GetValue(), linVars[0].GetVarIndexValue() };
                    if (rhs == 1.0)
                    {
                        // Replaces the range's variable index with x's; _isBinary tells
                        // UninstallVar to drop it.
                        _varIndex = linVars[0]._varIndex; // replacement
                        _isBinary = true;
                    }
                    else if (rhs == 0.0)
                    {
                        double[] rowValues = new double[] { 1.0, 1.0 };
                        double rowRhs = 1.0;
                        data._rowindex = GetSelvatoI().AddRow(this,
                                                            rowRhs,
                                                            rowRhs,
                                                            2,
                                                            rowVarIndices,
                                                            rowValues,
                                                            GetName());
                    }
                    else
                        data._gcindex = GetSelvatoI().AddIndicator(this,
                                                                 _varIndex,
                                                                 numLinTerms,
                                                                 linCoef,
                                                                 linVars,
                                                                 type,
                                                                 rhs,
                                                                 GetName());
        }
        else
                data._gcindex = GetSelvatoI().AddIndicator(this,
                                                         _varIndex,
                                                         numLinTerms,
                                                         linCoef,
                                                         linVars,
                                                         type,
                                                         rhs,
                                                         GetName());
        }
        else
        {
            // General case: an indicator links the range's variable to the linear constraint of
            // sense type ('E', 'L' or 'G') and right-hand side rhs.
            data._gcindex = GetSelvatoI().AddIndicator(this,
                                                    _varIndex,
                                                    numLinTerms,
                                                    linCoef,
                                                    linVars,
                                                    type,
                                                    rhs,
                                                    GetName());
        }
        // _data is set only after all solver additions, so IsInstalledVar stays false if one of
        // them throws.
        _data = data;
    }

    /// <summary>
    /// Reverses InstallVar. An And is uninstalled and dropped at once. Otherwise the expression is
    /// rebuilt from the same source InstallVar used, its variables are released, the complement row
    /// or slack quadratic constraint is deleted, a borrowed binary index is cleared and the
    /// indicator is removed with DeleteGC.
    /// </summary>
    internal override void UninstallVar(SelvatoModeler cm) {
        if (_data != null && _data._and != null) {
            _data._and.UninstallVar(cm);
            _data = null;
            return;
        }

        CpxQLExpr expr=null;

        if (_conIndex.GetIndex() < 0)
        {
            expr = ((ExternalRow)_conIndex)._expr;
        }
        else if (GetSelvatoI().IsQC(this)) expr = GetQCExpr();
        else expr = GetLinExpr();

        int numLinTerms = 0;
        int numQuadTerms = 0;
        CpxNumVar[] var1 = null;
        CpxNumVar[] var2 = null;
        CpxNumVar[] linvars = null;
        if (expr.GetLinearNum() > 0) {
            numLinTerms = expr.GetLinearNum();
            linvars = expr.GetLinearVars();
            GetSelvatoI().UnUseVars(linvars,0,numLinTerms);
            // A row recorded for a purely linear expression is the complement row added for the
            // rhs 0 case.
            if (expr.GetQuadNum() == 0 && _data!=null && null != _data._rowindex) GetSelvatoI().DelRows(_data._rowindex);
            if (_isBinary) _varIndex=null;
        }
        if (expr.GetQuadNum() > 0) {
            numQuadTerms = expr.GetQuadNum();
            var1 = expr.GetQuadVar1();
            var2 = expr.GetQuadVar2();
            GetSelvatoI().UnUseVars(var1,0,numQuadTerms);
            GetSelvatoI().UnUseVars(var2,0,numQuadTerms);
            if (null != _data._rowindex) GetSelvatoI().DelQC(_data._rowindex);
        }

        if (_data!=null && null != _data._gcindex) GetSelvatoI().DeleteGC(_data._gcindex,6);
        _data = null;
    }

    /// <summary>
    /// For an ExternalRow the answer comes from its quadratic term count, otherwise from the
    /// solver.
    /// </summary>
    internal bool  IsQC() {
        return !IsInstalledCon()?
            ((ExternalRow)_conIndex)._expr.GetQuadNum() > 0 :
            GetSelvatoI().IsQC(this);
    }

    /// <summary>
    /// Besides the base name, renames the row or quadratic constraint in the solver when
    /// IsInstalledExt is true.
    /// </summary>
    public override void  SetName(String str) {
        base.SetName(str);
        if (IsInstalledExt()) {
            if (GetSelvatoI().IsQC(this)){
                GetSelvatoI().SetQCname(_conIndex, str);
            }
            else {
                GetSelvatoI().SetRowName(_conIndex, str);
            }
        }
    }

    /// <summary>
    /// An ExternalRow returns its stored bound unchanged; an installed range reads the solver and
    /// maps -Infinity or below to double.MinValue.
    /// </summary>
    public override double  GetLB() {
        if (!IsInstalledCon()) {
            return ((ExternalRow)_conIndex).GetLB();
        }

        double[] xlhs = new double[1];
        double[] xrhs = new double[1];

        if (GetSelvatoI().IsQC(this)) {
            SelvatoI.CpxQC  cpxQC = GetSelvatoI().GetCpxQC(this);
            xlhs[0]=cpxQC.lb[0];
            xrhs[0]=cpxQC.ub[0];
        }
        else {
            CpxRange[] tmp = new CpxRange []{this};
            GetSelvatoI().GetRows(tmp, 0, 1, xlhs, xrhs, null, null, null);
        }

        return xlhs[0] <= -SelvatoI.Infinity?double.MinValue:xlhs[0];
    }

    /// <summary>
    /// Mirror of GetLB: a solver value of +Infinity or above is returned as double.MaxValue.
    /// </summary>
    public override double  GetUB() {
        if (!IsInstalledCon()) {
            return ((ExternalRow)_conIndex).GetUB();
        }
        double[] xlhs = new double[1];
        double[] xrhs = new double[1];

        if (GetSelvatoI().IsQC(this)) {
            SelvatoI.CpxQC  cpxQC = GetSelvatoI().GetCpxQC(this);
            xlhs[0]=cpxQC.lb[0];
            xrhs[0]=cpxQC.ub[0];
        }
        else {
            CpxRange[] tmp = new CpxRange []{this};
            GetSelvatoI().GetRows(tmp, 0, 1, xlhs, xrhs, null, null, null);
        }

        return xrhs[0]>=SelvatoI.Infinity?double.MaxValue:xrhs[0];
    }

    /// <summary>
    /// Rejects a lower bound above the current upper bound. A linear row is changed in place with
    /// SetLHS; a quadratic constraint is changed by forcing the count to 1, uninstalling, editing
    /// the ExternalRow and reinstalling, then restoring the saved count. Example: count 2 → 1 → 0
    /// (ExternalRow edited) → 1 on reinstall → 2 restored.
    /// </summary>
    public override void SetLB(double lb) {
        if (GetUB()<lb) throw new CpxException(-1, "IloRange has incompatible bounds");
        if (IsInstalledCon()) {
            if (GetSelvatoI().IsQC(this)) {
              SelvatoI cpxi = GetSelvatoI();
              int    tmp=_conUseCnt;
              _conUseCnt=1;
              UninstallCon();
              ((ExternalRow)_conIndex)._lb=lb;
              InstallCon(cpxi);
              _conUseCnt=tmp;
            } else {
                GetSelvatoI().SetLHS(_conIndex,lb);
            }
         }else {
             ((ExternalRow)_conIndex)._lb=lb;
         }
         // The variable-side structures depend on the bounds, so they are rebuilt.
         if (IsInstalledVar()) {
             ReinstallVar();
         }
    }
    /// <summary>
    /// Mirror of SetLB for the upper bound, using SetRHS for linear rows.
    /// </summary>
    public override void SetUB(double ub) {
        if (ub<GetLB()) throw new CpxException(-1, "IloRange has incompatible bounds");
         if (IsInstalledCon()) {
            if (GetSelvatoI().IsQC(this)) {
              SelvatoI cpxi = GetSelvatoI();
              int    tmp=_conUseCnt;
              _conUseCnt=1;
              UninstallCon();
              ((ExternalRow)_conIndex)._ub=ub;
              InstallCon(cpxi);
              _conUseCnt=tmp;
            } else {
                GetSelvatoI().SetRHS(_conIndex,ub);
            }
         }else {
             ((ExternalRow)_conIndex)._ub=ub;
         }
         if (IsInstalledVar()) {
             ReinstallVar();
         }
    }

    /** The lower bound of the range. */
    public double LB {
        get { return GetLB(); }
        set {
            // The setter checks against UB here, and SetLB checks again against GetUB.
            if (value > this.UB) throw new CpxException(-1, "IloRange has incompatible bounds");
            this.SetLB(value);
        }
    }

    /** The upper bound of the range. */
    public double UB {
        get { return GetUB(); }
        set {
            if (value < this.LB) throw new CpxException(-1, "IloRange has incompatible bounds");
            this.SetUB(value);
        }
    }

    /// <summary>
    /// Only checks the new bounds against each other, so both may move past the old ones at once;
    /// e.g. 0..1 can become 5..8, which SetLB(5) alone would reject. Linear rows use SetLRHS,
    /// quadratic ones the uninstall and reinstall round trip.
    /// </summary>
    public virtual void SetBounds(double lb, double ub) {
        if (ub<lb) throw new CpxException(-1, "IloRange has incompatible bounds");
        if (IsInstalledCon()) {
            if (GetSelvatoI().IsQC(this)) {
              SelvatoI cpxi = GetSelvatoI();
              int    tmp=_conUseCnt;
              _conUseCnt=1;
              UninstallCon();
              ((ExternalRow)_conIndex)._ub=ub;
              ((ExternalRow)_conIndex)._lb=lb;
              InstallCon(cpxi);
              _conUseCnt=tmp;
            } else {
                GetSelvatoI().SetLRHS(_conIndex,lb,ub);
            }
         }else {
             ((ExternalRow)_conIndex)._lb=lb;
             ((ExternalRow)_conIndex)._ub=ub;
         }
        if (IsInstalledVar()) {
            ReinstallVar();
        }
    }
    /// <summary>
    /// Returns the current expression with constant 0: the ExternalRow's copy when outside the
    /// solver, otherwise built from the solver's quadratic or row data.
    /// </summary>
    internal virtual CpxNumExpr GetCpxExpr() {
        if (!IsInstalledCon())
            return ((ExternalRow)_conIndex).GetCpxExpr();

        if (GetSelvatoI().IsQC(this)) {
            SelvatoI.CpxQC xqc = GetSelvatoI().GetCpxQC(this);
            int   linLen = xqc.GetLinLength();
            int   qLen = xqc.GetQLength();
            return new CpxQLNumExpr(xqc.lval[0],
                                      xqc.lvar[0],
                                      0,
                                      linLen,
                                      0,
                                      xqc.qval[0],
                                      xqc.var1[0],
                                      xqc.var2[0],
                                      0,
                                      qLen);
        }
        CpxRange [] r = new CpxRange[1];
        r[0]=this;

        var vars = new CpxNumVar[1][];
        var coefs = new double[1][];

        // Bounds are not needed here, so null is passed for them.
        GetSelvatoI().GetRows(r, 0, 1, null, null, null, vars, coefs);
        return new CpxQLNumExpr(coefs[0],
                                  vars[0],
                                  0,
                                  coefs[0].Length,
                                  0,
                                  null,
                                  null,
                                  null,
                                  0,
                                  0);
    }

    /// <summary>
    /// Same value as GetCpxExpr, typed as the public interface.
    /// </summary>
    public virtual INumExpr GetExpr() { return GetCpxExpr(); }

    /** The expression of the range. */
    public INumExpr Expr {
        get { return GetExpr(); }
        set { SetExpr(value); }
    }

    /// <summary>
    /// Empties the expression. An installed linear row keeps its nonzero positions but has every
    /// coefficient written as 0 through one SetNZs call; a quadratic constraint goes through the
    /// uninstall, clear and reinstall round trip.
    /// </summary>
    public virtual void ClearExpr() {
        if (!IsInstalledCon()) {
            ((ExternalRow)_conIndex).Clear();
        } else if (GetSelvatoI().IsQC(this)) {
          SelvatoI cpxi = GetSelvatoI();
          int    tmp=_conUseCnt;
          _conUseCnt=1;
          UninstallCon();
          ((ExternalRow)_conIndex).Clear();
          InstallCon(cpxi);
          _conUseCnt=tmp;
        } else {
            CpxQLExpr qlexpr = (CpxQLExpr)GetCpxExpr();
            int       n=qlexpr.GetLinearNum();
            double[] lin=qlexpr.GetLinearVals();
            CpxNumVar[] lind=qlexpr.GetLinearVars();
            SelvatoIndex[] range = new SelvatoIndex [n];
            SelvatoIndex[] index = new SelvatoIndex [n];

            for(int i=0;i<n;i++) {
                // The array taken from the expression is reused as the zero values passed to
                // SetNZs.
                lin[i]=0.0;
                range[i]=_conIndex;
                index[i]=lind[i].GetVarIndex();
            }
            GetSelvatoI().SetNZs(range,index,lin,0,n);
        }

        if (IsInstalledVar()) {
            ReinstallVar();
        }
    }
    /// <summary>
    /// Replaces the expression. Accept returning null from CpxQextractor means the expression
    /// cannot be taken apart into linear and quadratic terms, and NotSupportedException is thrown.
    /// The expression's constant is moved into the finite bounds: 2 &lt;= x - 4 &lt;= 3 becomes 6
    /// &lt;= x &lt;= 7.
    /// </summary>
    public virtual void SetExpr(INumExpr iexpr) {
        CpxNumExpr expr = (CpxNumExpr)iexpr;
        CpxQextractor qext = new CpxQextractor();
        if (null == expr.Accept(qext)) {
            throw new NotSupportedException("CpxRange for general expressions");
        }
        qext._expr.RemoveDuplicates();
        // Quadratic expressions are put in place on the ExternalRow, with the range uninstalled
        // first when it was installed and reinstalled afterwards.
        if (qext._expr.GetQuadNum() > 0) {
            SelvatoI cpxi = GetSelvatoI();
            int    oldCnt = _conUseCnt;
            if (oldCnt > 0) {
                _conUseCnt = 1;
                UninstallCon();
            }
            ExternalRow er = (ExternalRow)_conIndex;
            er.Clear();
            er._expr = qext._expr;
            double c = qext._expr.GetConst();
            // Only finite bounds are shifted; a bound held as MinValue or MaxValue fails the test
            // and stays put.
            if (er._lb > -SelvatoI.Infinity) er._lb -= c;
            if (er._ub < SelvatoI.Infinity) er._ub -= c;
            er._expr._lin._const = 0.0;
            if (oldCnt > 0) {
                InstallCon(cpxi);
                _conUseCnt = oldCnt;
            }
        }
        else {
            SetCpxExpr(qext._expr.GetLinearVars(),
                         qext._expr.GetLinearVals(),
                         0,
                         qext._expr.GetLinearNum());
            // Order matters because each setter checks the other bound. For c < 0 both bounds
            // rise, so UB is raised first; for c > 0 they fall, so LB is lowered first. Example:
            // range 2..3 with c = -4 runs SetUB(7) then SetLB(6); SetLB(6) first would fail
            // against ub 3.
            if (qext._expr.GetConst()!=0.0) {
                double c = qext._expr.GetConst();
                double lb = GetLB();
                double ub = GetUB();
                if (c < 0.0 && ub<SelvatoI.Infinity) SetUB(ub-c);
                if (lb>-SelvatoI.Infinity) SetLB(lb-c);
                if (c > 0.0 && ub<SelvatoI.Infinity) SetUB(ub-c);
            }
        }

        if (IsInstalledVar()) {
            ReinstallVar();
        }
    }
    /// <summary>
    /// Sums the current expression with the given one and replaces the expression, so a constant in
    /// the added part shifts the bounds through SetExpr.
    /// </summary>
    public virtual void AddToExpr(INumExpr expr) {
        CpxNumExpr oexpr = GetCpxExpr();
        SetExpr((CpxNumExpr)SelvatoModeler.StaticSum(oexpr,(CpxNumExpr)expr));
    }

    public virtual void SetLinearCoef(INumVar ivar, double val) {
        SetLinearCoef(val, ivar);
    }
    /// <summary>
    /// Only for linear ranges. When installed, the variable's position in the current row is looked
    /// up: a variable not yet present with a nonzero value is registered with UseVar and then
    /// written; a present one is overwritten, 0 included; an absent one with value 0 changes
    /// nothing.
    /// </summary>
    public virtual void SetLinearCoef(double val, INumVar ivar) {
        if (IsQC())
                throw new NotSupportedException("setLinearCoef called for non-linear constraint");
        CpxNumVar var = (CpxNumVar)ivar;
        if (!IsInstalledCon()) {
            ((ExternalRow)_conIndex).SetLinearCoef(var,val);
        } else {
            int     first=((CpxQLExpr)GetCpxExpr())._lin.Find(var);
            if (first<0 && val!=0.0) {
                GetSelvatoI().UseVar(var, true);
                GetSelvatoI().SetNZ(_conIndex,var.GetVarIndex(),val);
            }
            else if (first>=0) {
                GetSelvatoI().SetNZ(_conIndex,var.GetVarIndex(),val);
            }
        }
        if (IsInstalledVar()) {
            ReinstallVar();
        }
    }
    public virtual  void SetLinearCoefs(double[] val,INumVar[] var) {
        SetLinearCoefs(var, val, 0, var.Length);
    }
    public virtual  void SetLinearCoefs(INumVar[] var,double[] val) {
        SetLinearCoefs(var, val, 0, var.Length);
    }
    public virtual  void SetLinearCoefs(double[] val,INumVar[] var,int start,int num){
        SetLinearCoefs(var, val, start, num);
    }
    /// <summary>
    /// Only for linear ranges. Entries start .. start+num are used. When installed, the variables
    /// already in the row are marked: marked ones reuse their original index and new ones are
    /// registered with UseVar. The marks are removed in finally so an exception leaves none behind.
    /// </summary>
    public virtual  void SetLinearCoefs(INumVar[] var,double[] val,int start,int num){
        if (IsQC())
                throw new NotSupportedException("setLinearCoef called for non-linear constraint");
        if (!IsInstalledCon()) {
            int end = start+num;
            // Sized to end so entries keep their positions start .. end of the input arrays.
            CpxNumVar[] tmp = new CpxNumVar [end];
            for(int i=start;i<end;i++) tmp[i]=(CpxNumVar)var[i];
            ((ExternalRow)_conIndex).SetLinearCoefs(tmp,val,start,num);
        } else {
            int end = start+num;
            // Filled only from position start, matching the start and num passed to SetNZs.
            SelvatoIndex[] range = new SelvatoIndex [num+start];
            SelvatoIndex[] index = new SelvatoIndex [num+start];
            CpxQLExpr  qlexpr = (CpxQLExpr)GetCpxExpr();
            qlexpr._lin.MarkVars();
            try {
                for(int i=start;i<end;i++) {
                    CpxNumVar lvar=(CpxNumVar)var[i];
                    if (lvar.IsMarked()) index[i] = lvar.GetOriginalIndex();
                    else {
                        GetSelvatoI().UseVar(lvar, true);
                        index[i] = lvar.GetVarIndex();
                    }
                    range[i]=_conIndex;
                }
            } finally{
                qlexpr._lin.UnmarkVars();
            }
            GetSelvatoI().SetNZs(range,index,val,start,num);
        }
        if (IsInstalledVar()) {
            ReinstallVar();
        }
    }

    /// <summary>
    /// Returns a column that, when installed for a new variable, adds that variable with
    /// coefficient val to this range.
    /// </summary>
    public virtual ILOG.Concert.Column MakeColumn(double val) {
        return new RngColumn(this,val);
    }

    /// <summary>
    /// The slice val[start .. start+num) is copied, so the column array uses the values as they are
    /// now and installs them from index 0.
    /// </summary>
    public virtual ColumnArray MakeColumnArray(double[] val,int start,int num) {
      double [] cp_val = new double [num];
      System.Array.Copy(val, start, cp_val, 0, num);
      return new RngColumnArray(this,cp_val);
    }

    /// <summary>
    /// Raw index value of _conIndex, read the same way for external and installed ranges.
    /// </summary>
    internal int GetIndexValue()       { return _conIndex._index; }
    internal SelvatoIndex  GetIndex()    { return _conIndex; }

    /// <summary>
    /// Replaces the index without changing the use count, unlike SetIndex.
    /// </summary>
    internal void  OverwriteIndex(SelvatoIndex index) { _conIndex=index; }

    /// <summary>
    /// Refuses to replace one non-null index with another. The count follows the index: 0 for null
    /// or an ExternalRow, 1 for a solver index.
    /// </summary>
    internal void  SetIndex(SelvatoIndex index) {
        if (index!=null && _conIndex!=null)
                throw new NotSupportedException("CpxRange for with two indices");
        _conIndex=index;
        if (index==null || (index is ExternalRow)) _conUseCnt=0;
        else                                       _conUseCnt=1;
    }

    /// <summary>
    /// Appends a new term without checking whether the variable is already present, unlike
    /// SetLinearCoef.
    /// </summary>
    internal virtual void AddNewToExpr(CpxNumVar var, double val) {
        if (!IsInstalledCon()) {
            ((ExternalRow)_conIndex).AddNewLinearCoef(var,val);
        }else {
            GetSelvatoI().UseVar(var, true);
            GetSelvatoI().AddNZ(_conIndex,var.GetVarIndex(),val);
        }
        if (IsInstalledVar()) {
            ReinstallVar();
        }
    }
    /// <summary>
    /// Appends num terms. Variables are read from var[0 .. num) but stored at xvar[start ..
    /// start+num), matching the positions of val. Outside the solver they go to the ExternalRow;
    /// inside, the variables are registered and one AddNZs call adds the coefficients.
    /// </summary>
    internal virtual  void AddNewToExpr(INumVar[] var,double[] val,int start,int num) {
        int         end = start+num;
        CpxNumVar[] xvar = new CpxNumVar [end];

        for(int i=start;i<end;i++)
            xvar[i]=(CpxNumVar)var[i-start];

        if (!IsInstalledCon()) {
            ((ExternalRow)_conIndex).AddNewLinearCoefs(xvar,val,start,num);
            return;
        }

        GetSelvatoI().UseVars(xvar, start, num, true);

        int[] index=new int[num];
        int[] range=new int[num];

        for(int i=0;i<num;i++) {
            index[i]=xvar[i+start].GetVarIndexValue();
            range[i]=_conIndex.GetValue();
        }
        // AddNZs reads val from index 0, so for a nonzero start the slice is copied into a
        // zero-based array first.
        if (start==0) {
            GetSelvatoI().AddNZs(range,index,val,num);
        }
        else {
            double[] tmp = new double [num];
            System.Array.Copy(val, start, tmp, 0, num);
            GetSelvatoI().AddNZs(range,index,tmp,num);
        }
    }
    /// <summary>
    /// Replaces the linear expression with the slice start .. start+num. An ExternalRow is cleared
    /// and refilled; a quadratic constraint goes through the uninstall and reinstall round trip; an
    /// installed linear row has its coefficients zeroed by ClearExpr and the new ones added.
    /// </summary>
    internal virtual  void SetCpxExpr(CpxNumVar[] var,double[] val,int start,int num) {
        if (!IsInstalledCon()) {
            ExternalRow er = ((ExternalRow)_conIndex);
            er.Clear();
            er.AddNewLinearCoefs(var,val,start,num);
        } else if (GetSelvatoI().IsQC(this)) {
            SelvatoI cpxi = GetSelvatoI();
            int    tmp=_conUseCnt;
            _conUseCnt=1;
            UninstallCon();
            ExternalRow er = (ExternalRow)_conIndex;
            er.Clear();
            er.AddNewLinearCoefs(var,val,start,num);
            InstallCon(cpxi);
            _conUseCnt=tmp;
        } else {
            ClearExpr();
            GetSelvatoI().UseVars(var,start,num, true);

            int[] range=new int[start+num];
            int[] index=new int[start+num];
            int   end=start+num;

            for(int i=start; i<end; i++) {
                range[i]=_conIndex.GetValue();
                index[i]=var[i].GetVarIndexValue();
            }
            if (start==0) {
                GetSelvatoI().AddNZs(range,index,val,num);
            }
            else {
                double[] tmp = new double [num];
                System.Array.Copy(val, start, tmp, 0, num);
                GetSelvatoI().AddNZs(range,index,tmp,num);
            }
        }
    }

    /// <summary>
    /// Removing marked variables is supported only for a range held outside the solver; both
    /// installed forms throw NotSupportedException.
    /// </summary>
    internal virtual  void RemoveMarked() {
        if (!IsInstalledCon()) {
            ((ExternalRow)_conIndex).RemoveMarked();
            return;
        } else if (GetSelvatoI().IsQC(this)) {
            throw new NotSupportedException("CpxRange.removeMarked()");
        } else {
            throw new NotSupportedException("CpxRange.removeMarked()");
        }
    }

    internal CpxRange()                {
    }

    /// <summary>
    /// Besides the constraint index, the range is set up as a boolean variable in [0,1]. Unlike
    /// SetIndex, any non-null index, an ExternalRow included, gives a use count of 1.
    /// </summary>
    protected internal CpxRange(SelvatoIndex index, string name) : base(0.0, 1.0, NumVarType.Bool, name) {
        _conIndex = index;
        if (index == null) _conUseCnt = 0;
        else               _conUseCnt = 1;
    }

    /// <summary>
    /// Copies the variable indices of var[start .. start+num) into a zero-based array; for num 0 it
    /// returns an empty array without reading var, which lets callers pass null arrays.
    /// </summary>
    internal static int[] GetVarIndices(CpxNumVar[] var, int start, int num) {
        int[] indices = new int[num];
        for (int i = 0; i < num; i++)
            indices[i] = var[i+start].GetVarIndexValue();
        return indices;
    }

    /// <summary>
    /// Creates the quadratic constraint in the solver: bounds at MinValue/MaxValue become
    /// ∓SelvatoI.Infinity, crossed bounds throw, the range is attached, all three variable arrays
    /// are registered, and AddQC's index becomes _conIndex with count 1.
    /// </summary>
    private void Init(SelvatoI      cpxi,
                      double      lb,
                      double      ub,
                      int         lnum,
                      double[]    lval,
                      CpxNumVar[] lvar,
                      int         qnum,
                      double[]    qval,
                      CpxNumVar[] var1,
                      CpxNumVar[] var2)
    {
        if (lb <= double.MinValue) lb = -SelvatoI.Infinity;
        if (ub >= double.MaxValue) ub = SelvatoI.Infinity;
        if (ub < lb) throw new CpxException(-1, "IloRange has incompatible bounds");

        SetSelvatoI(cpxi);
        cpxi.UseVars(lvar, 0, lnum, true);
        cpxi.UseVars(var1, 0, qnum, true);
        cpxi.UseVars(var2, 0, qnum, true);

        int[] linindex = GetVarIndices(lvar, 0, lnum);
        int[] quadindex1 = GetVarIndices(var1, 0, qnum);
        int[] quadindex2 = GetVarIndices(var2, 0, qnum);
        _conIndex = cpxi.AddQC(this, lb, ub, lnum, lval, linindex,
                               qnum, qval, quadindex1, quadindex2, _name);
        _conUseCnt = 1;
    }

    /// <summary>
    /// Linear counterpart of the quadratic Init: same bound mapping and check, then one AddRow for
    /// the num terms.
    /// </summary>
    private void Init(SelvatoI cpxi, double lb, double ub, int num, double[] val, CpxNumVar[] var) {
        if (lb <= double.MinValue) lb = -SelvatoI.Infinity;
        if (ub >= double.MaxValue) ub = SelvatoI.Infinity;
        if (ub < lb) throw new CpxException(-1, "IloRange has incompatible bounds");

        SetSelvatoI(cpxi);
        cpxi.UseVars(var, 0, num, true);
        _conIndex = cpxi.AddRow(this, lb, ub, num, GetVarIndices(var, 0, num), val, _name);
        _conUseCnt = 1;
    }

    /// <summary>
    /// An empty range: with a solver it becomes an empty row at once; without one it is an
    /// ExternalRow with no terms.
    /// </summary>
    protected internal CpxRange(SelvatoI cpxi, double lb, double ub, string name)
        : base(0.0, 1.0, NumVarType.Bool, name)
    {
        if (cpxi != null) {
            Init(cpxi, lb, ub, 0, null, null);
        } else {
            _conIndex = MakeExternalRow(lb, ub, null, null, 0, 0, 0.0);
        }
    }

    /// <summary>
    /// Takes the expression apart and moves its constant into the finite bounds before
    /// deduplicating; e.g. 1 &lt;= x + 2 &lt;= 4 becomes -1 &lt;= x &lt;= 2. Quadratic terms select
    /// the quadratic Init; without a solver the parts are kept in an ExternalRow.
    /// </summary>
    protected internal CpxRange(SelvatoI cpxi, double lb, CpxNumExpr expr, double ub, string name)
        : base(0.0, 1.0, NumVarType.Bool, name)
    {
        CpxQextractor qext = new CpxQextractor();
        if (null == expr.Accept(qext)) {
            throw new NotSupportedException("CpxRange for general expressions");
        }
        if (lb > -SelvatoI.Infinity) lb -= qext._expr.GetConst();
        if (ub < SelvatoI.Infinity) ub -= qext._expr.GetConst();
        qext._expr.RemoveDuplicates();

        if (cpxi != null) {
            if (qext._expr.GetQuadNum() > 0) {
                Init(cpxi,
                     lb,
                     ub,
                     qext._expr.GetLinearNum(),
                     qext._expr.GetLinearVals(),
                     qext._expr.GetLinearVars(),
                     qext._expr.GetQuadNum(),
                     qext._expr.GetQuadVals(),
                     qext._expr.GetQuadVar1(),
                     qext._expr.GetQuadVar2());
            } else {
                Init(cpxi,
                     lb,
                     ub,
                     qext._expr.GetLinearNum(),
                     qext._expr.GetLinearVals(),
                     qext._expr.GetLinearVars());
            }
        } else {
            _conIndex = MakeExternalRow(lb, ub, (CpxLinearNumExpr)qext._expr._lin, qext._expr._quad);
        }
    }

    /// <summary>
    /// Formats as "IloRange name : lb &lt;= expr &lt;= ub" and writes "-infinity"/"infinity" for
    /// bounds beyond ±SelvatoI.Infinity. Exceptions while reading bounds or the expression are
    /// swallowed so printing never fails; a failed expression read leaves a single " &lt;= ".
    /// </summary>
    public override string ToString() {
        StringBuilder buf = new StringBuilder();
        buf.Append("IloRange ");
        if (GetName() != null) buf.Append(GetName());
        buf.Append(" : ");

        double lb = -SelvatoI.Infinity;
        double ub = SelvatoI.Infinity;
        try {
            lb = GetLB();
            ub = GetUB();
        } catch (System.Exception) {
        }

        if (lb > -SelvatoI.Infinity) buf.Append(lb);
        else                       buf.Append("-infinity");

        try {
            CpxNumExpr expr = GetCpxExpr();
            buf.Append(" <= ");
            buf.Append(expr);
            buf.Append(" <= ");
        } catch (System.Exception) {
            buf.Append(" <= ");
        }

        if (ub < SelvatoI.Infinity) buf.Append(ub);
        else                      buf.Append("infinity");

        return buf.ToString();
    }

    /// <summary>
    /// Local form of the constraint while it is outside the solver: the expression plus both
    /// bounds, with bounds set to MinValue/MaxValue when unbounded.
    /// </summary>
    [Serializable]
    internal class ExternalRow : SelvatoIndex  {
        internal CpxQLExpr _expr;
        internal double    _lb;
        internal double    _ub;

        internal ExternalRow() : base(-10)
        {
        }

        internal ExternalRow(double lb,
                           double ub,
                           CpxLinearExpr expr) : base(-10)
        {
            _expr=new CpxQLNumExpr();
            _lb=lb;
            _ub=ub;
            _expr._lin=expr;
        }

        /// <summary>
        /// The constant is zeroed because the constructors and SetExpr have already moved it into
        /// the bounds.
        /// </summary>
        internal ExternalRow(double lb,
                           double ub,
                           CpxLinearExpr expr,
                           CpxQExpr quad) : base(-10)
        {
            _lb = lb;
            _ub = ub;
            _expr = new CpxQLNumExpr(expr, quad);
            _expr._lin._const=0.0;
        }

        internal double GetLB()  { return _lb; }
        internal double GetUB()  { return _ub; }

        /// <summary>
        /// Hands out _expr.MakeClone() rather than the stored expression itself.
        /// </summary>
        internal virtual CpxNumExpr GetCpxExpr() {
            return _expr.MakeClone();
        }

        internal void Clear()  { _expr.Clear(); }
        internal void SetLinearCoef(CpxNumVar var, double val) {
            _expr._lin.SetCoef(var,val);
        }
        internal void SetLinearCoefs(CpxNumVar[] var,double[] val,int start,int num) {
            _expr._lin.SetCoefs(var,val,start,num);
        }
        internal void AddNewLinearCoef(CpxNumVar var,double val) {
            _expr.AddCoef(var,val);
        }
        /// <summary>
        /// Duplicate variables are merged after the append, so a variable added twice ends up as
        /// one term.
        /// </summary>
        internal void AddNewLinearCoefs(CpxNumVar[] var,double[] val,int start,int num) {
            _expr.AddCoefs(var,val,start,num);
            _expr._lin.RemoveDuplicates();
        }
        internal void  RemoveMarked() { _expr.RemoveMarked(); }
    }

    /// <summary>
    /// Holds what InstallVar added: the And for a finite two-sided range, the indicator, or the row
    /// or quadratic constraint added for the binary and slack cases.
    /// </summary>
    internal class RangeData {
        internal CpxAnd                      _and;
        internal SelvatoIndex                  _gcindex;
        internal SelvatoIndex                  _rowindex;
    }

    /// <summary>
    /// Column that adds its range with a fixed coefficient to a newly created variable.
    /// </summary>
    private class RngColumn : ILOG.Concert.Column {
        internal CpxRange _rng;
        internal double     _val;

        internal RngColumn(CpxRange rng,double val) {
            _rng = rng;
            _val = val;
        }

         public override void Install(INumVar var) {
            _rng.AddNewToExpr((CpxNumVar)var, _val);
         }
    }
    /// <summary>
    /// Column array whose Install appends all stored coefficients, from index 0, for the given
    /// variables.
    /// </summary>
    private class RngColumnArray : ILOG.Concert.ColumnArray {
        internal CpxRange _rng;
        internal double[]   _val;

        internal RngColumnArray(CpxRange rng,double[] val) {
            _rng=rng;
            _val=val;
        }
        public override void Install(INumVar[] var) {
            _rng.AddNewToExpr(var,_val,0,_val.Length);
        }
        /// <summary>
        /// The number of variables this column array expects equals the number of stored
        /// coefficients.
        /// </summary>
        internal override int GetSize() { return _val.Length; }
    }
}

}
