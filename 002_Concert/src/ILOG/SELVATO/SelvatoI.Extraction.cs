/*
 * Rebuilds a modeler model from a problem file read into the solver, and provides the low-level
 * calls that push modeling objects into the solver problem. ImportModel clears the model and reads
 * the file. It then creates range objects for rows and variables for columns, turns indicator and
 * piecewise-linear constraints into ranges, logical constraints and PWL expressions, and builds a
 * single or lexicographic objective. Names, quadratic constraints, SOS sets and priority orders
 * follow, and the collected constraints are added last. The other methods map SelvatoIndex handles
 * to integer positions, clamp bounds, call the underscore or CPX wrappers, and register the result
 * in the _cols, _rows, _qcs, _soss or _gcs tables. New positions are taken from a table's count
 * before the add, so each table has to stay in step with the solver problem.
 */
using System;
using System.Collections;
using ILOG.Concert;

namespace ILOG.SELVATO
{
    /// <summary>
    /// This class provides an API
    /// </summary>
    public partial class SelvatoI : SelvatoStubs
    {
        /// <summary>
        /// Indicator kinds written by AddIndicator and read back during import; If and OnlyIf are
        /// single bits and Iff is their union, so the import code tests them with a bitwise AND.
        /// </summary>
        private const int IndicatorIf = 1;
        private const int IndicatorOnlyIf = 2;
        private const int IndicatorIff = 3;
        /// <summary>
        /// Indices into the _gcs array, choosing which table records each kind of general
        /// constraint.
        /// </summary>
        private const int GcIndicator = 6;
        private const int GcAbs = 7;
        private const int GcPiecewiseLinear = 7;
        private const int GcMin = 8;
        private const int GcMax = 9;
        /// <summary>
        /// Problem-type codes compared with the CPXgetprobtype result and passed to CPXchgprobtype
        /// by SetObjective.
        /// </summary>
        private const int ProbLP = 0;
        private const int ProbMILP = 1;
        private const int ProbMIQP = 7;
        private const int ProbQCP = 10;
        private const int ProbMIQCP = 11;

        /// <summary>
        /// Order matters here: rows and columns must exist before indicators, PWLs and the
        /// objective refer to vres entries, and the logical constraints collected in mres are added
        /// only at the very end.
        /// </summary>
        internal static void ImportModel(String name, Selvato ilocpx)
        {
            // Clearing first makes the rows and columns created below the only ones in the model,
            // so position i in vres and rres matches solver column and row i.
            ilocpx.ClearModel();
            // A fresh LP matrix supplies the SelvatoI instance whose problem receives the file
            // through _readModel.
            var memx = (CpxLPMatrix)ilocpx.AddLPMatrix(name);
            var cpx = memx.GetSelvatoI();
            cpx._readModel(name);

            // Rows are normal constraints in Concert Technology
            int num = cpx._getNrows();
            // One CpxRange per solver row, created with a null name and tied to the row by
            // position; real names are filled in near the end from _getRowNames.
            var rres = new CpxRange[num];
            for (int i = 0; i < num; i++)
            {
                var ind = new SelvatoIndex(i);
                rres[i] = new CpxRange(ind, null);
                // Each range is registered in _rows and bound to cpx before memx.AddRows is handed
                // the whole array.
                cpx._rows.AddIndex(ind, rres[i]);
                rres[i].SetSelvatoI(cpx);
            }

            memx.AddRows(rres, num);

            int numcols = cpx._getNcols();
            // Get variable bounds
            var obj = new double[numcols];
            var lb = new double[numcols];
            var ub = new double[numcols];
            var vtype = new byte[numcols];
            // _getVariables fills the four parallel arrays with one entry per column; vtype holds
            // the type letters C, B, I, S and N tested below.
            cpx._getVariables(numcols, obj, lb, ub, vtype);

            // Per-column count that decides whether a column becomes a CpxPWLVar; it stays zero
            // when the problem has no PWL constraints, and semi-continuous columns get
            // int.MaxValue later.
            var numpts = new int[numcols];

            // See whether this problem has any piece-wise linear functions.  If
            // so, these are simple bounded variables in SELVATO, but we need to
            // treat them as IloPWLVar objects.  The variable bounds, objective
            // coefficients and variable type four entries corresponding to the
            // SELVATO variables, are used to create the new objects in the first
            // loop.

            int numpwls = CPXgetnumpwl(cpx._env, cpx._lp);
            if (numpwls > 0)
            {
                // Single-element arrays serve as out parameters for CPXgetpwl.
                int[] vindex = new int[1];
                int[] concavity = new int[1];
                double[] fb = new double[1];
                double[] fe = new double[1];
                int[] segCnt = new int[1];
                int[] surplus = new int[1];

                // For each piece-wise linear constraint, count it against the
                // variable it defines.

                for (int i = 0; i < numpwls; i++)
                {
                    // Reset before each call so an index from the previous constraint is never
                    // reused if the call leaves it untouched.
                    vindex[0] = (-1);
                    // To get the index for the variable, we pass NULL for the
                    // arrays of data, so the surplus check in the status
                    // result is guaranteed to fail.

                    int status = CPXgetpwl(cpx._env,
                                   cpx._lp,
                                   i,
                                   vindex,
                                   concavity,
                                   fb,
                                   fe,
                                   segCnt,
                                   null,
                                   null,
                                   0,
                                   surplus);
                    // With zero-length point arrays a negative-surplus status only reports the
                    // missing space; it is cleared so CALL raises only other errors.
                    if (status == CPXERR_NEGATIVE_SURPLUS)
                        status = 0;
                    cpx.CALL(status);
                    // Counts the constraint against the variable it defines, e.g. two PWLs
                    // defining column 4 give numpts[4] == 2.
                    numpts[vindex[0]]++;
                }

                for (int j = 0; j < numcols; j++)
                {
                    numpts[j] = 2;
                }
            }

            // Holds the modeler object for every column, indexed by column position.
            var vres = new CpxNumVar[numcols];

            // For each variable...
            for (int i = 0; i < numcols; i++)
            {
                // Each type letter maps to a NumVarType; a numpts of exactly 1 yields a CpxPWLVar
                // with the same bounds and no function yet, any other count an ordinary modeler
                // variable.
                if (vtype[i] == 'C') // Continuous
                {
                    vres[i] = (numpts[i] == 1) ? new CpxPWLVar(lb[i], ub[i], NumVarType.Float, null) :
                                      (CpxNumVar)ilocpx.NumVar(lb[i], ub[i]);
                }
                else if (vtype[i] == 'B') // Boolean
                {
                    vres[i] = (numpts[i] == 1) ?
                      new CpxPWLVar(lb[i], ub[i], NumVarType.Bool, null) :
                      (CpxNumVar)ilocpx.NumVar(lb[i], ub[i], NumVarType.Bool, null);
                }
                else if (vtype[i] == 'I') // Integer
                {
                    vres[i] = numpts[i] == 1 ? new CpxPWLVar(lb[i], ub[i], NumVarType.Int, null) :
                                       (CpxNumVar)ilocpx.NumVar(lb[i], ub[i], NumVarType.Int, null);
                }
                else if (vtype[i] == 'S') // Semi-continuous
                {
                    // int.MaxValue keeps the count away from 1, so the PWL code later never treats
                    // this column as an already declared CpxPWLVar.
                    numpts[i] = int.MaxValue; // Cannot determine float vs. int
                    vres[i] = (CpxNumVar)ilocpx.SemiContVar(lb[i], ub[i], NumVarType.Float);
                }
                else if (vtype[i] == 'N') // Semi-integer
                {
                    numpts[i] = int.MaxValue; // Cannot determine float vs. int
                    vres[i] = (CpxNumVar)ilocpx.SemiContVar(lb[i], ub[i], NumVarType.Int);
                }
                else
                {
                    // Any other type letter stops the import with code -1, after the model has
                    // already been cleared and its rows added.
                    throw new CpxException(-1,
                       "SELVATO error in importModel(): unsupported variable type");
                }
            }

            // Constraints to be added to the model at the end.

            var mres = new ArrayList();

            // Indicator constraints are turned into range and logical
            // constraints of the model.
            int numcons = cpx._getNinds();
            // Indicators are handled in three passes: find variables to replace by ranges, rebuild
            // or delete each indicator in reverse, then register the ones left.
            if (numcons > 0)
            {
                // Single-element out parameters shared by every CPXgetindconstraints call below.
                var vindex = new int[] { -1 };
                var rvindex = new int[] { -1 };
                var rhs = new double[] { 0.0 };
                var sense = new byte[] { (byte)'E' };
                var ind = new int[] { -1 };
                var vlen = new int[] { -1 };
                var linm = new int[] { -1 };
                // Marks indicators whose variable was replaced by a range in the first pass, so
                // the second pass sets that range's expression instead of building a new
                // constraint.
                var UseExprs = new bool[numcons];

                for (int i = 0; i < numcons; i++)
                {
                    UseExprs[i] = false;

                    // Called with null coefficient arrays and zero space to read only the header;
                    // vlen then carries minus the number of coefficients, which the second pass
                    // relies on.
                    int status = CPXgetindconstraints(cpx._env,
                                          cpx._lp,
                                          linm,
                                          vindex,
                                          rvindex,
                                          ind,
                                          rhs,
                                          sense,
                                          null,
                                          null,
                                          null,
                                          0,
                                          vlen,
                                          i,
                                          i);
                    // Status 0 and 1207 are both accepted so that a header-only read can continue;
                    // any other status goes to CALL.
                    switch (status)
                    {
                        case 0:
                            break;
                        case 1207:
                            break;
                        default:
                            cpx.CALL(status);
                            break;
                    }

                    // A nonpositive vlen, a real variable index, rvindex 0 and the Iff kind
                    // together select an indicator whose variable can stand for the constraint's
                    // truth value.
                    if (vlen[0] <= 0 && (vindex)[0] >= 0 && (rvindex)[0] == 0
                        && (linm)[0] == IndicatorIff)
                    {
                        // The indicator variable stands for the truth value of
                        // the constraint, so it is replaced by a range.

                        CpxBounds b = InferBounds(sense[0], rhs[0]);
                        // Bounds come from the indicator's sense and rhs, and the range keeps the
                        // indicator's name.
                        string indName = GetIndConstrName(cpx, i);
                        // A variable already replaced by an earlier indicator keeps its first
                        // range.
                        if (!(vres[vindex[0]] is CpxRange))
                        {
                            var r = (CpxRange)ilocpx.Range(b.lb, b.ub, indName);
                            // The reference count grows by the column's nonzero count from
                            // _getColumnNZnum plus one.
                            r.IncrementRefCnt(cpx._getColumnNZnum(vindex[0], vindex[0]) + 1);
                            vres[vindex[0]] = r;
                            UseExprs[i] = true;
                        }
                    }
                }

                // In the second phase, set the expressions of those ranges or
                // build logical constraints, then delete the indicator.  This
                // is done in reverse order so that the numbers of the
                // remaining indicators do not change.

                for (int j = numcons - 1; j >= 0; j--)
                {
                    // Same header-only read as the first pass, for indicator j.
                    int status = CPXgetindconstraints(cpx._env,
                                          cpx._lp,
                                          linm,
                                          vindex,
                                          rvindex,
                                          ind,
                                          rhs,
                                          sense,
                                          null,
                                          null,
                                          null,
                                          0,
                                          vlen,
                                          j,
                                          j);
                    switch (status)
                    {
                        case 0:
                            break;
                        case 1207:
                            break;
                        default:
                            cpx.CALL(status);
                            break;
                    }

                    // Only indicators whose header reported a nonpositive vlen are rebuilt; tempNZ
                    // is the coefficient count, e.g. vlen -3 gives arrays of three.
                    if (vlen[0] <= 0)
                    {
                        int tempNZ = (-vlen[0]);
                        var lind = new int[tempNZ];
                        var rind = new int[tempNZ];
                        var xval = new double[tempNZ];

                        // The second read fills lind, rind and xval with enough space for all
                        // coefficients.
                        cpx.CALL(CPXgetindconstraints(cpx._env,
                                      cpx._lp,
                                      linm,
                                      vindex,
                                      rvindex,
                                      ind,
                                      rhs,
                                      sense,
                                      lind,
                                      rind,
                                      xval,
                                      tempNZ,
                                      vlen,
                                      j,
                                      j));

                        var lhs = (CpxLinearNumExpr)ilocpx.LinearNumExpr();

                        // ind[0] bounds the loop; rind gives each term's column and xval its
                        // coefficient, so terms point at vres entries, including ranges
                        // substituted in the first pass.
                        for (int vi = 0; vi < (ind)[0]; vi++)
                        {
                            lhs.AddTerm(xval[vi], vres[rind[vi]]);
                        }

                        // The first-pass test plus UseExprs picks the range made for this
                        // indicator; its expression becomes lhs, and this indicator is not
                        // deleted, so the third pass registers it.
                        if ((rvindex)[0] == 0 &&
                           (vindex)[0] >= 0 &&
                           UseExprs[j] &&
                           (linm)[0] == IndicatorIff)
                        {  // This case is a redundant variable bound
                            ((CpxRange)vres[vindex[0]]).SetExpr(lhs);
                        }
                        else
                        {
                            // The rebuilt constraint gets its bounds from sense and rhs and keeps
                            // the indicator's name.
                            CpxBounds b2 = InferBounds(sense[0], rhs[0]);
                            string indName = GetIndConstrName(cpx, j);

                            var c2 = (CpxRange)ilocpx.Range(b2.lb, lhs, b2.ub, indName);

                            // With no indicator variable, the constraint is added as is or
                            // negated, depending on the If bit and rvindex; e.g. If with rvindex 0
                            // adds Not(c2).
                            if ((vindex)[0] < 0)
                            {
                                if (((linm)[0] & IndicatorIf) != 0)
                                { // implication
                                    if ((rvindex)[0] != 0)
                                        mres.Add(c2);
                                    else
                                        mres.Add(ilocpx.Not(c2));
                                }
                                else
                                { // reverse implication
                                    if ((rvindex)[0] != 0)
                                        mres.Add(ilocpx.Not(c2));
                                    else
                                        mres.Add(c2);
                                }
                            }
                            else
                            {
                                // form the conditional from the variable, rhs and val.
                                double val = (rvindex)[0] == 0 ? 1.0 : 0.0;
                                // val is 1 when rvindex is 0 and 0 otherwise; the condition is the
                                // variable equal to val, unless the first pass made the variable a
                                // range, which then serves as the condition.
                                var sv = vres[vindex[0]];
                                CpxRange condv = null;
                                if (sv is CpxRange)
                                {
                                    condv = (CpxRange)sv;
                                }
                                else
                                {
                                    condv = (CpxRange)ilocpx.Eq(sv, val);
                                }

                                // Kind bits set the direction: If adds condv implies c2, OnlyIf
                                // adds c2 implies condv, and Iff (value 3, both bits) adds both
                                // IfThen constraints.
                                if (((linm)[0] & IndicatorIf) != 0)
                                {
                                    mres.Add(ilocpx.IfThen(condv, c2));
                                }

                                if (((linm)[0] & IndicatorOnlyIf) != 0)
                                { // reverse implication or equivalence
                                    mres.Add(ilocpx.IfThen(c2, condv));
                                }
                            }
                            // Deleting only after the constraint has been rebuilt, with j running
                            // downward, leaves lower-numbered indicators at their positions.
                            cpx.CALL(CPXdelindconstrs(cpx._env, cpx._lp, j, j));
                        }
                    }
                }

                // In the third phase, now that we have deleted the indicators
                // that can be included into the variables, we need to recompute
                // the indicators.  If any are still there, record them in the
                // list of IloGC's.

                numcons = cpx._getNinds();
                // Each indicator still in the problem is linked, through fresh RangeData whose
                // _gcindex is its current position j, to the object stored at its variable's
                // column.
                for (int j = 0; j < numcons; j++)
                {
                    int status = CPXgetindconstraints(cpx._env,
                                          cpx._lp,
                                          linm,
                                          vindex,
                                          rvindex,
                                          ind,
                                          rhs,
                                          sense,
                                          null,
                                          null,
                                          null,
                                          0,
                                          vlen,
                                          j,
                                          j);
                    switch (status)
                    {
                        case 0:
                            break;
                        case 1207:
                            break;
                        default:
                            cpx.CALL(status);
                            break;
                    }
                    var rg = (CpxRange)vres[vindex[0]];
                    rg._data = new CpxRange.RangeData();
                    rg._data._gcindex = new SelvatoIndex(j);
                    // Registration under GcIndicator lets later general-constraint calls find the
                    // range by that index.
                    cpx._gcs[GcIndicator].AddIndex(rg._data._gcindex, rg);
                }
            }

            // Now build up the final list of new variables, fixing up the indices
            // for the new objects.

            for (int i = 0; i < numcols; i++)
            {
                // Column i gets index i and is bound to cpx, and the model's variable list gets
                // each object, including ranges substituted for indicator variables.
                var ind = new SelvatoIndex(i);
                cpx._cols.AddIndex(ind, vres[i]);
                vres[i].SetIndex(ind, cpx);
                ilocpx._model._var.Add(vres[i]);
            }

            // Hands the finished column objects to the matrix only after all indices are set.
            memx.AddVars(vres, numcols);

            // Piece-wise linear constraints are turned into PWL expressions
            // and deleted from the problem.

            if (numpwls > 0)
            {
                // Collects new PWL variables and their linking equalities; they are appended to
                // mres after the loop.
                var mmres = new ArrayList();
                // A 1 at position i flags PWL constraint i in the array passed to CPXdelsetpwl.
                var index = new int[numpwls];
                var vindex = new int[1];
                var con = new int[1];
                var fb = new double[] { 0 };
                var fe = new double[] { 0 };
                var n = new int[] { 0 };

                // Extract the arrays of points and slopes to facilitate the
                // construction of the points/slopes version of PWLs.
                double[] points = null;
                double[] slopes = null;
                // points and slopes are reallocated only when a constraint needs more room than
                // any before it; e.g. sizes 3, 5, 4 allocate at 3 and 5, and the 4 reuses the
                // five-slot arrays.
                int maxpts = 0;
                int[] surplus = new int[1];
                // Turns false once the problem reports that it has no names, so later constraints
                // skip CPXgetpwlname.
                bool getname = true;
                int[] status = new int[] { 0 };

                for (int i = 0; i < numpwls; i++)
                {
                    int cx;

                    // A first read with null arrays reports the needed number of points as a
                    // negative value in status.
                    cx = CPXgetpwl(cpx._env, cpx._lp, i, vindex, con, fb, fe, n,
                                    (double[])null, (double[])null, 0, status);
                    if (cx == CPXERR_NEGATIVE_SURPLUS)
                    {
                        // tmp is the point count this constraint needs.
                        int tmp = -status[0];
                        if (tmp > maxpts)
                        {
                            points = new double[tmp];
                            slopes = new double[tmp];
                            maxpts = tmp;
                        }
                        cx = 0;
                    }

                    cpx.CALL(cx);

                    // The second read fills the reused buffers, passing maxpts as their size.
                    cpx.CALL(CPXgetpwl(cpx._env, cpx._lp, i, vindex, con, fb, fe, n, (double[])points,
                                   (double[])slopes, maxpts, status));

                    String cn = getname ? CPXgetpwlname(cpx._env, cpx._lp, i, surplus) : null;

                    // No names at all stops further lookups; a missing name affects only this
                    // constraint. Both reset surplus so CALL does not throw.
                    if (surplus[0] == CPXERR_NO_NAMES)
                    {
                        cn = null;
                        getname = false;
                        surplus[0] = 0;
                    }
                    else if (surplus[0] == CPXERR_NAME_NOT_FOUND)
                    {
                        cn = null;
                        surplus[0] = 0;
                    }

                    cpx.CALL(surplus[0]);

                    // A count of exactly 1 means the column was created as a CpxPWLVar; bps
                    // supplies the slope array and the anchor a, fa that SetPWL takes.
                    if (numpts[vindex[0]] == 1)
                    {
                        // Since the IloPWLVar has been declared, we just need to
                        // extract the breakpoints and set the PWL for the
                        // variable.
                        SelvatoModeler.PWLBreaks2Slopes bps =
                           new SelvatoModeler.PWLBreaks2Slopes(fb[0], points,
                                                               0, n[0],
                                                               slopes,
                                                               0, fe[0]);
                        ((CpxPWLVar)vres[vindex[0]]).SetPWL(vres[con[0]], points,
                                                0, n[0],
                                                bps.slope,
                                                0, bps.a, bps.fa,
                                                cn);
                    }
                    else
                    {
                        // The PWL variable hasn't been declared in this case.
                        // We'll have to declare it and its constraint to be in
                        // the list to add eventually.  We'll also rename the
                        // conversion variable.
                        String conName = null;
                        // The PWL expression is built on variable con[0] and tied to column
                        // vindex[0] by an equality; a name cn gives "_cnPWLX" for the variable and
                        // "_cnPWLC" for the constraint.
                        var pwlx = (CpxPWLVar)ilocpx.PiecewiseLinear(vres[con[0]], fb[0],
                                                      points, 0, n[0], slopes,
                                                      0, fe[0]);
                        if (cn != null)
                        {
                            pwlx.SetName("_" + cn + "PWLX");
                            conName = "_" + cn + "PWLC";
                        }
                        mmres.Add(pwlx);
                        mmres.Add(ilocpx.Eq(pwlx, vres[vindex[0]], conName));
                    }
                    index[i] = 1;
                }
                // All flagged PWL constraints are deleted at once, after every one has been read.
                cpx.CALL(CPXdelsetpwl(cpx._env, cpx._lp, index));
                // The PWL objects join mres so they are added only after the model's variables are
                // installed.
                mres.AddRange(mmres);
            }
            CpxAbstractObjective iloobj = null;
            // A single objective is built from the column costs; otherwise each objective of a
            // multi-objective problem is read separately.
            if (!cpx.IsMultiObj())
            {
                INumExpr expr = ilocpx.ScalProd(vres, obj);
                double offset = cpx._getObjOffset();

                // A zero offset adds no constant term.
                if (offset != 0.0) expr = ilocpx.Sum(expr, offset);

                int nqnz = cpx._getQPNZnum();

                if (nqnz > 0)
                {
                    int cols = cpx._getNcols();
                    var qval = new double[nqnz];
                    var qind = new int[nqnz];
                    var qmat2 = new int[cols + 1];
                    // qmat2 holds column starts with cols + 1 entries, so column i's entries run
                    // from qmat2[i] to qmat2[i + 1] - 1.
                    cpx._getQP(qmat2, qind, qval);
                    var q = ilocpx.QuadNumExpr();
                    for (int i = 0; i < cols; i++)
                        for (int r = qmat2[i]; r < qmat2[i + 1]; r++)
                        {
                            // Each stored entry adds half its value as a term on the pair
                            // (qind[r], i); a value v stored at both (i, k) and (k, i) thus yields
                            // two terms summing to v.
                            q.AddTerm(0.5 * qval[r], vres[qind[r]], vres[i]);
                            // CpxSubVar reference counts grow once per appearance in a quadratic
                            // term.
                            if (vres[i] is CpxSubVar) ((CpxSubVar)vres[i]).IncrementRefCnt();
                            if (vres[qind[r]] is CpxSubVar) ((CpxSubVar)vres[qind[r]]).IncrementRefCnt();
                        }
                    expr = ilocpx.Sum(expr, q);
                }
                // A sense of 1 selects minimization; any other value maximizes.
                if (cpx._getSense() == 1)
                {
                    iloobj = (CpxObjective)ilocpx.Minimize(expr);
                }
                else
                {
                    iloobj = (CpxObjective)ilocpx.Maximize(expr);
                }
            }
            else
            {
                // Each objective is read over all columns together with its constant, priority,
                // absolute and relative tolerances and offset, and these parallel arrays feed
                // StaticLex.
                int nobjs = CPXgetnumobjs(cpx._env, cpx._lp);
                var exprs = new INumExpr[nobjs];
                var pri = new double[nobjs];
                var abstol = new int[nobjs];
                var reltol = new double[nobjs];
                var offset = new double[nobjs];
                for (int p = 0; p < nobjs; p++)
                {
                    var val = new double[numcols];
                    var poff = new double[1];
                    var ppri = new double[1];
                    var pabstol = new int[1];
                    var prel = new double[1];
                    var pos = new double[1];
                    cpx.CALL(CPXmultiobjgetobj(cpx._env, cpx._lp, p, val,
                                    0, numcols - 1, poff, ppri, pabstol, prel, pos));
                    var mexpr = (CpxLinearNumExpr)ilocpx.LinearNumExpr();
                    for (int c = 0; c < numcols; c++)
                    {
                        // Zero coefficients are skipped, so each expression holds only the columns
                        // that appear in that objective.
                        if (val[c] != 0.0) mexpr.AddTerm(val[c], vres[c]);
                    }
                    mexpr.Constant = poff[0];
                    exprs[p] = mexpr; pri[p] = ppri[0]; abstol[p] = pabstol[0]; reltol[p] = prel[0]; offset[p] = pos[0];
                }
                var me = ilocpx.StaticLex(exprs, pri, abstol, reltol, offset, null);
                if (cpx._getSense() == 1)
                {
                    iloobj = (CpxMultiObjective)ilocpx.Minimize(me);
                }
                else
                {
                    iloobj = (CpxMultiObjective)ilocpx.Maximize(me);
                }
            }
            // The objective is added before quadratic constraints, names and SOS sets.
            ilocpx.Add((IAddable)iloobj);

            // Now create all the QCs, if this is indeed a QCP
            if (ilocpx.IsQC())
            {
                // Quadratic constraints become ranges registered in _qcs by position, named from
                // _getDelQCname, and placed straight into _model._range.
                int numqcs = cpx._getNQCs();
                for (int i = 0; i < numqcs; i++)
                {
                    var ind = new SelvatoIndex(i);

                    var r = new CpxRange(ind, cpx._getDelQCname(i));
                    cpx._qcs.AddIndex(ind, r);
                    r.SetSelvatoI(cpx);
                    ilocpx._model._range.Add(r);
                }
            }

            // Set names in CpxSelvato
            ilocpx.SetName(cpx._getProbName());
            // Objective and column names are copied after creation, because the objects were built
            // without names.
            iloobj.SetName(cpx._getObjName());

            // Set names in CpxNumVar
            var name1 = new string[numcols];
            // Names for all columns, written into the _name field of each vres entry.
            cpx._getColNames(name1, 0, numcols - 1);
            for (int i = 0; i < numcols; i++)
                vres[i]._name = name1[i];

            // Set names in CpxRange
            var name2 = new string[num];
            // Names for all rows, matched to rres by position.
            cpx._getRowNames(name2, 0, num - 1);
            for (int i = 0; i < num; i++)
                rres[i]._name = name2[i];

            // SOS sets and priority orders are read only for MIP problems.
            if (ilocpx.IsMIP())
            {
                int numoss = cpx._getNSOSs();
                if (numoss > 0)
                {
                    // msbeg has numoss + 1 entries; a type byte '1' gives an SOS1 and any other an
                    // SOS2, each registered in _soss by position.
                    int numOfMems = cpx._getSOSNZnum(0, numoss - 1);
                    var sostp = new byte[numoss];
                    var msbeg = new int[numoss + 1];
                    var ind = new int[numOfMems];
                    var wt = new double[numOfMems];
                    var names = new String[numoss];
                    cpx._getSOSs(0, numoss - 1, sostp, msbeg, ind, wt);
                    cpx._getSOSNames(names, 0, numoss - 1);

                    for (int i = 0; i < numoss; i++)
                    {
                        var ix = new SelvatoIndex(i);
                        CpxSOS sos;
                        if (sostp[i] == (byte)'1')
                        {
                            sos = new CpxSOS1(cpx, ix, names[i]);
                            ilocpx._model._sos1.Add(sos);
                        }
                        else
                        {
                            sos = new CpxSOS2(cpx, ix, names[i]);
                            ilocpx._model._sos2.Add(sos);
                        }
                        cpx._soss.AddIndex(ix, sos);
                    }
                }
                int numOrdm = cpx._getOrderNum();
                if (numOrdm > 0)
                {
                    var ind = new int[numOrdm];
                    var pri = new int[numOrdm];
                    var dir = new int[numOrdm];
                    cpx._getOrder(ind, pri, dir);
                    for (int i = 0; i < numOrdm; i++)
                    {
                        // Order entries give column positions, mapped through vres to each
                        // variable's index.
                        cpx._ord.AddOrder(vres[ind[i]].GetVarIndex(), pri[i], dir[i]);
                    }
                }


            }

            // numcons now holds the count of indicators left after the second pass, or zero if the
            // problem had none, so UnUseVars runs only when indicators remain.
            if (numcons > 0)
            {
                cpx.UnUseVars(vres, 0, numcols);
            }
            // Now install the new stuff
            for (int i = 0; i < mres.Count; i++)
            {
                // The logical and PWL constraints collected above are added last, once every
                // variable they mention is in place.
                ilocpx.Add((IAddable)(mres[i]));
            }
        }

        /// <summary>
        /// Creates solver columns in one batch for the variables in var[start, start + num) that
        /// have no index yet; new positions follow the current count, e.g. with 10 columns two new
        /// variables get 10 and 11.
        /// </summary>
        internal void UseVars(CpxNumVar[] var, int start, int num, bool install)
        {
            CpxNumVar[] nvars = null;
            int nnum = 0;
            int end = start + num;
            int cols = GetNcols();

            for (int i = start; i < end; i++)
            {
                CheckSelvatoI(var[i]);
                if (var[i]._varIndex == null)
                {
                    // The index is registered before _newColumns runs, and nvars is allocated only
                    // when the first unindexed variable turns up.
                    var[i].SetIndex(_cols.AddIndex(new SelvatoIndex(cols + nnum), var[i]), this);
                    if (nnum == 0)
                        nvars = new CpxNumVar[num];
                    nvars[nnum++] = var[i];
                }
            }

            if (nnum > 0)
            {
                var lb = new double[nnum];
                var ub = new double[nnum];
                var vt = new byte[nnum];
                var na = new string[nnum];
                for (int i = 0; i < nnum; i++)
                {
                    lb[i] = nvars[i].GetCpxLB();
                    // Bounds beyond plus or minus Infinity are clamped to it before being passed
                    // to _newColumns.
                    if (lb[i] < -Infinity) lb[i] = -Infinity;
                    ub[i] = nvars[i].GetCpxUB();
                    if (ub[i] > Infinity) ub[i] = Infinity;
                    vt[i] = nvars[i].GetCpxType();
                    na[i] = nvars[i].GetName();
                }
                _newColumns(nnum, lb, ub, vt, na);
            }
            // With install set, every CpxSubVar in the range is installed, whether it was new or
            // already had an index.
            if (install)
            {
                for (int i = start; i < end; i++)
                {
                    if (var[i] is CpxSubVar)
                        ((CpxSubVar)var[i]).UserInstall(_modeler);
                }
            }
        }

        /// <summary>
        /// Uninstalls each CpxSubVar in var[start, start + num); other variables are left as they
        /// are.
        /// </summary>
        internal void UnUseVars(CpxNumVar[] var, int start, int num)
        {
            int end = start + num;
            for (int i = start; i < end; i++)
            {
                if (var[i] is CpxSubVar)
                    ((CpxSubVar)var[i]).UserUninstall(_modeler);
            }
        }

        internal void UnUseVar(CpxNumVar var)
        {
            if (var is CpxSubVar)
                ((CpxSubVar)var).UserUninstall(_modeler);
        }

        /// <summary>
        /// Single-variable form of UseVars: the column is created first, and its index is the table
        /// count read before the add, e.g. 10 entries give index 10.
        /// </summary>
        internal void UseVar(CpxNumVar var, bool install)
        {
            if (var._varIndex == null)
            {
                var lb = new double[1];
                var ub = new double[1];
                var vt = new byte[1];
                var na = new string[1];
                lb[0] = var.GetCpxLB();
                if (lb[0] < -Infinity) lb[0] = -Infinity;
                ub[0] = var.GetCpxUB();
                if (ub[0] > Infinity) ub[0] = Infinity;
                vt[0] = var.GetCpxType();
                na[0] = var.GetName();
                _newColumns(1, lb, ub, vt, na);
                var.SetIndex(_cols.AddIndex(new SelvatoIndex(GetNcols()), var), this);
            }
            if (install)
            {
                if (var is CpxSubVar)
                    ((CpxSubVar)var).UserInstall(_modeler);
            }
        }

        /// <summary>
        /// Replaces the whole objective: coefficients are summed per column, so entries 2 and 3 for
        /// the same variable give 5; quadratic pairs are stored with the smaller index first.
        /// </summary>
        internal virtual void SetObjective(ObjectiveSense sense, int n, SelvatoIndex[] var, double[] val,
                  int Qnum, double[] Qval, SelvatoIndex[] Qvar1, SelvatoIndex[] Qvar2,
                  double offset)
        {
            // Problem-type reset and invalidation come before any change to sense or coefficients.
            OrigProbType();
            Invalidate();
            SetSense(sense.GetValue());
            double[] objs = new double[GetNcols()];
            for (int i = 0; i < n; i++)
                objs[var[i]._index] += val[i];
            _setObjective(objs, offset);
            if (Qnum > 0)
            {
                int[] ind1 = new int[Qnum];
                int[] ind2 = new int[Qnum];
                for (int i = 0; i < Qnum; i++)
                {
                    int ind = Qvar1[i]._index;
                    int imd = Qvar2[i]._index;
                    if (ind <= imd)
                    {
                        ind1[i] = ind;
                        ind2[i] = imd;
                    }
                    else
                    {
                        ind2[i] = ind;
                        ind1[i] = imd;
                    }
                }
                // Qval is cloned so _setQ gets its own copy of the caller's array.
                _setQ(Qnum, (double[])Qval.Clone(), ind1, ind2);
            }
            else
            {
                // Without quadratic terms the problem type is lowered: MIQP becomes MILP, MILP
                // stays, QCP and MIQCP keep their type but have Q cleared, and any other type
                // becomes LP.
                int prob = CPXgetprobtype(_env, _lp);
                switch (prob)
                {
                    case ProbMIQP:
                        CALL(CPXchgprobtype(_env, _lp, ProbMILP));
                        break;
                    case ProbMILP:
                        break;
                    case ProbQCP:
                    case ProbMIQCP:
                        _setQ(0, null, null, null);
                        break;
                    default:
                        CALL(CPXchgprobtype(_env, _lp, ProbLP));
                        break;
                }
            }
        }

        /// <summary>
        /// Evaluates the objective at the point x through CPXEobjfromx.
        /// </summary>
        public double ObjFromX(double[] x)
        {
            return CPXEobjfromx(_lp, x);
        }

        /// <summary>
        /// The counts come from the index tables, not from the solver problem.
        /// </summary>
        public int GetNcols()
        {
            return _cols.GetNum();
        }

        public int GetNrows()
        {
            return _rows.GetNum();
        }

        public int GetNQCs()
        {
            return _qcs.GetNum();
        }

        public int GetNSOSs()
        {
            return _soss.GetNum();
        }

        public int GetNGCs(int which)
        {
            return _gcs[which].GetNum();
        }

        internal virtual CpxNumVar GetVariable(int i)
        {
            return (CpxNumVar)_cols.GetObject(i);
        }

        internal virtual CpxRange GetRange(int i)
        {
            return (CpxRange)_rows.GetObject(i);
        }

        /// <summary>
        /// Bounds at or below -Infinity are clamped to -Infinity before _setLbs gets the integer
        /// positions.
        /// </summary>
        public virtual void SetLBs(SelvatoIndex[] ind, double[] bound)
        {
            int cnt = ind.Length;
            int[] indices = new int[cnt];
            double[] bounds = new double[cnt];
            for (int i = 0; i < cnt; i++)
            {
                indices[i] = ind[i]._index;
                if (bound[i] <= -Infinity)
                    bounds[i] = -Infinity;
                else
                    bounds[i] = bound[i];
            }
            _setLbs(indices, bounds);
        }

        public virtual void SetLB(SelvatoIndex ind, double bound)
        {
            if (bound <= -Infinity) bound = -Infinity;
            _setLb(ind._index, bound);
        }

        /// <summary>
        /// Upper bounds above Infinity are clamped to Infinity.
        /// </summary>
        public virtual void SetUB(SelvatoIndex ind, double bound)
        {
            if (bound > Infinity) bound = Infinity;
            _setUb(ind._index, bound);
        }

        public virtual void SetType(SelvatoIndex ind, byte type)
        {
            _setType(ind._index, type);
        }

        /// <summary>
        /// Converts the handles to positions; the type array is passed through unchanged.
        /// </summary>
        public virtual void SetTypes(SelvatoIndex[] ind, byte[] type)
        {
            int cnt = ind.Length;
            var indices = new int[cnt];
            for (int i = 0; i < cnt; i++)
            {
                indices[i] = ind[i]._index;
            }
            _setTypes(indices, type);
        }

        /// <summary>
        /// Chooses the sense from the bounds: lb at or below -1e20 gives 'L' with ub (checked
        /// first, so both infinite also gives 'L'), ub at least CPX_INFBOUND gives 'G' with lb,
        /// equal bounds give 'E', and anything else 'R' with lb.
        /// </summary>
        public virtual SelvatoIndex AddQC(CpxRange obj,
                      double lb,
                      double ub,
                      int lnum,
                      double[] lval,
                      int[] lvar,
                      int qnum,
                      double[] qval,
                      int[] ind1,
                      int[] ind2,
                      String name)
        {
            double realrhs;
            int realsense; // for CPXaddqconstr()

            // The new constraint's position is the current _qcs count, taken before the add.
            int cidx = GetNQCs();

            if (lb <= -1.0e20)
            {
                realrhs = ub;
                realsense = 'L';
            }
            else
                if (ub >= CPX_INFBOUND)
            {
                realrhs = lb;
                realsense = 'G';
            }
            else
                    if (lb == ub)
            {
                realrhs = lb;
                realsense = 'E';
            }
            else
            {
                realrhs = lb;
                realsense = 'R';
            }
            OrigProbType();
            Invalidate();
            CALL(CPXaddqconstr(_env, _lp, lnum, qnum,
                                     realrhs, realsense, lvar, lval,
                                     ind1, ind2, qval, name));
            return _qcs.AddIndex(new SelvatoIndex(cidx), obj);
        }

        /// <summary>
        /// tmplb, tmpub and tmplen are shared scratch fields; tmplen carries the nonzero start and
        /// end of the single row, 0 and len.
        /// </summary>
        public virtual SelvatoIndex AddRow(CpxRange obj, double lb, double ub, int len,
                      int[] col, double[] val, String name)
        {
            int idx = GetNrows();
            var rowname = new String[] { name };
            tmplb[0] = lb;
            tmpub[0] = ub;
            tmplen[0] = 0;
            tmplen[1] = len;
            _addRows(1, tmplb, tmpub, tmplen, col, val, rowname);
            return _rows.AddIndex(new SelvatoIndex(idx), obj);
        }

        /// <summary>
        /// len has num + 1 entries and len[num] is the total nonzero count, which sizes the
        /// position array built from ind.
        /// </summary>
        public virtual SelvatoIndex[] AddRows(int num, CpxRange[] obj, double[] lb, double[] ub,
                      int[] len, SelvatoIndex[] ind, double[] val, String[] names)
        {
            int nextRow = GetNrows();
            int nzcnt = len[num];
            var cval = new int[nzcnt];
            for (int i = 0; i < nzcnt; i++)
                cval[i] = ind[i]._index;
            _addRows(num, lb, ub, len, cval, val, names);
            var res = new SelvatoIndex[num];
            for (int i = 0; i < num; i++)
            {
                res[i] = _rows.AddIndex(new SelvatoIndex(nextRow++), obj[i]);
            }
            return res;
        }

        /// <summary>
        /// Each cut's expression is walked by a CpxQextractor into a throwaway minimize objective
        /// to collect its linear part; numnz accumulates prefix sums, e.g. cuts with 2 and 3 terms
        /// give 0, 2, 5.
        /// </summary>
        internal virtual void AddCuts(IRange[] cut, int start, int num, int lazy)
        {
            var lb = new double[num];
            var ub = new double[num];
            var numnz = new int[num + 1];
            var obj = new CpxObjective[num];
            var qext = new CpxQextractor[num];
            var names = new string[num];

            for (int i = 0; i < num; i++)
            {
                var cu = (CpxRange)cut[i + start];
                lb[i] = cu.LB;
                ub[i] = cu.UB;
                obj[i] = new CpxObjective(ObjectiveSense.Minimize, null, null);
                qext[i] = new CpxQextractor(obj[i]);
                names[i] = cu.GetName();
                cu.GetCpxExpr().Accept(qext[i]);
                numnz[i + 1] = numnz[i] + obj[i]._expr.GetLinearNum();
            }
            var ind = new int[numnz[num]];
            var val = new double[numnz[num]];

            for (int i = 0; i < num; i++)
            {
                int n = obj[i]._expr.GetLinearNum();
                int j = numnz[i];
                Array.Copy(obj[i]._expr.GetLinearVals(), 0, val, j, n);
                var x = obj[i]._expr.GetLinearVars();
                // UseVars makes sure every variable in the cut has a column before its index value
                // is read.
                UseVars(x, 0, n, true);
                for (int k = 0; k < n; k++)
                {
                    ind[j] = x[k].GetVarIndexValue();
                    j++;
                }
            }
            _addCuts(num, lb, ub, numnz, ind, val, names, lazy);
        }

        internal virtual void DelCuts(int lazy)
        {
            _delCuts(lazy);
        }

        /// <summary>
        /// index is sized end and filled from start, and tmplen holds start and end as the set's
        /// bounds; a null name sends a null name array.
        /// </summary>
        public virtual SelvatoIndex AddSOS(CpxExtractable obj,
                      byte type,
                      int start,
                      int len,
                      CpxNumVar[] var,
                      double[] val,
                      String name)
        {
            int idx = GetNSOSs();
            int end = start + len;
            byte[] typ = { type };
            var nam = new string[] { name };
            var index = new int[end];

            for (int i = start; i < end; i++)
            {
                index[i] = var[i].GetVarIndexValue();
            }
            tmplen[0] = start;
            tmplen[1] = end;
            _addSOSs(1, typ, tmplen, index, val, (name != null) ? nam : null);
            return _soss.AddIndex(new SelvatoIndex(idx), obj);
        }

        /// <summary>
        /// The table entry is removed first, then the same position is deleted from the solver.
        /// </summary>
        public virtual void DeleteGC(SelvatoIndex index, int type)
        {
            _gcs[type].DeleteIndices(index, index);
            CALL(CPXEdelgconstrs(_env, _lp, type, index.GetIndex(), index.GetIndex()));
        }

        /// <summary>
        /// The new indicator's position is the GcIndicator count; an unnamed one is called "IloI"
        /// plus that position, e.g. "IloI2" for the third.
        /// </summary>
        public virtual SelvatoIndex AddIndicator(CpxExtractable obj,
                                     SelvatoIndex ind,
                                     int type,
                                     int lnum,
                                     double[] lval,
                                     CpxNumVar[] lvar,
                                     char sense,
                                     double rhs,
                                     String name)
        {
            int idx = GetNGCs(GcIndicator);
            int[] tmparr = null;
            if (name == null) name = "IloI" + idx;
            // Coefficient positions are collected only when there are terms; with lnum 0 tmparr
            // stays null.
            if (lnum > 0)
            {
                tmparr = new int[lnum];
                for (int i = 0; i < lnum; i++) { tmparr[i] = lvar[i].GetVarIndexValue(); }
            }
            var tmptype = new int[] { type };
            var tmpind = new int[] { ind.GetValue() };
            var cnt = new int[1];
            var rrhs = new double[] { rhs };
            var se = new byte[] { (byte)sense };
            var bs = new int[1];
            var ns = new string[] { name };
            CALL(CPXaddindconstraints(_env, _lp,
                                      1, tmptype, tmpind, cnt, lnum, rrhs, se,
                                      bs, tmparr, lval, ns));
            return _gcs[GcIndicator].AddIndex(new SelvatoIndex(idx), obj);
        }

        /// <summary>
        /// Without a kind, the indicator is added as an equivalence (Iff).
        /// </summary>
        public virtual SelvatoIndex AddIndicator(CpxExtractable obj,
                                     SelvatoIndex ind,
                                     int lnum,
                                     double[] lval,
                                     CpxNumVar[] lvar,
                                     char sense,
                                     double rhs,
                                     String name)
        {
            return AddIndicator(obj, ind, IndicatorIff, lnum,
                          lval, lvar, sense, rhs, name);
        }

        /// <summary>
        /// An implication is an indicator of kind If.
        /// </summary>
        public virtual SelvatoIndex AddImplication(CpxExtractable obj,
                                       SelvatoIndex ind,
                                       int lnum,
                                       double[] lval,
                                       CpxNumVar[] lvar,
                                       char sense,
                                       double rhs,
                                       String name)
        {
            return AddIndicator(obj, ind, IndicatorIf, lnum,
                          lval, lvar, sense, rhs, name);
        }

        /// <summary>
        /// Adds an absolute-value constraint between the two positions and records it under GcAbs.
        /// </summary>
        public virtual SelvatoIndex AddAbs(CpxExtractable obj,
                               SelvatoIndex ind,
                               SelvatoIndex x,
                               String name)
        {
            int idx = GetNGCs(GcAbs);
            CALL(CPXEaddabs(_env, _lp, ind.GetValue(), x.GetValue(), name));
            return _gcs[GcAbs].AddIndex(new SelvatoIndex(idx), obj);
        }

        // (assume minimization)
        public virtual SelvatoIndex AddMin(CpxExtractable obj,
                               SelvatoIndex ind,
                               double cst,
                               int nexprs,
                               int[] lbeg,
                               double[] lval,
                               CpxNumVar[] lvar,
                               String name)
        {
            // The variable positions are taken from lvar for lbeg.Length entries, and the constant
            // is capped at CPX_INFBOUND.
            int idx = GetNGCs(GcMin);
            int[] pind = null;
            int siz = lbeg.Length;
            double ccst = (cst > CPX_INFBOUND) ? CPX_INFBOUND : cst;
            if (siz > 0)
            {
                pind = new int[siz];
                for (int i = 0; i < siz; i++) { pind[i] = lvar[i].GetVarIndexValue(); }
            }
            CALL(CPXEaddminexpr(_env, _lp, ind.GetValue(), ccst,
                                nexprs, siz, lbeg, pind, lval, name));
            return _gcs[GcMin].AddIndex(new SelvatoIndex(idx), obj);
        }

        // (assume maximization)
        public virtual SelvatoIndex AddMax(CpxExtractable obj,
                               SelvatoIndex ind,
                               double cst,
                               int nexprs,
                               int[] lbeg,
                               double[] lval,
                               CpxNumVar[] lvar,
                               String name)
        {
            // Same layout as AddMin, but the constant is floored at -1e20.
            int idx = GetNGCs(GcMax);
            int[] pind = null;
            int siz = lbeg.Length;
            double ccst = (cst < -1e20) ? -1e20 : cst;
            if (siz > 0)
            {
                pind = new int[siz];
                for (int i = 0; i < siz; i++) { pind[i] = lvar[i].GetVarIndexValue(); }
            }
            CALL(CPXEaddmaxexpr(_env, _lp, ind.GetValue(), ccst, nexprs,
                                siz, lbeg, pind, lval, name));
            return _gcs[GcMax].AddIndex(new SelvatoIndex(idx), obj);
        }

        public virtual SelvatoIndex AddPWL(CpxExtractable obj,
                               SelvatoIndex ind,
                               double[] points,
                               double[] slopes,
                               double a,
                               double fa,
                               SelvatoIndex x,
                               String name)
        {
            // Point and slope counts come from the array lengths, and the result is recorded under
            // GcPiecewiseLinear.
            int idx = GetNGCs(GcPiecewiseLinear);
            CALL(CPXEaddpwl(_env, _lp, ind.GetValue(),
                            points.Length, points, slopes.Length, slopes, a,
                            fa, x.GetValue(), name));
            return _gcs[GcPiecewiseLinear].AddIndex(new SelvatoIndex(idx), obj);
        }

        /// <summary>
        /// Left-hand sides at or below -Infinity are clamped to -Infinity before _setLHS.
        /// </summary>
        public virtual void SetLHS(SelvatoIndex ind, double bound)
        {
            if (bound <= -Infinity) bound = -Infinity;
            _setLHS(ind._index, bound);
        }
    }
}
