/*
 * Wraps the native solver's C-style API for one problem object held in _env and _lp. Most
 * modifiers call OrigProbType and Invalidate before they change the problem. Count queries pass
 * zero space and read the needed size from a negative surplus. Row and column names are queued by
 * SetRowName and SetColName and pushed to the native problem in one batch by FlushNames. Solution
 * getters pass caller-sized arrays straight through, and most native status codes go through CALL.
 * Init must run before any other member, because it creates _env and _lp, and Finit releases both.
 */
using System;
namespace ILOG.SELVATO {

using ILOG.Concert;

public partial class SelvatoI : SelvatoStubs {

    /// <summary>
    /// Changes only the upper side of row ind and keeps its lower side by switching the row's
    /// sense. For example, a 'G' row with rhs 2 and a new ub of 5 becomes 'R' with rhs 2 and range
    /// 3. A 'G' row with an infinite ub is left unchanged.
    /// </summary>
    internal void _setRHS(int ind, double ub) {
        
        byte[] sense = new byte[1];
        int[] cpxind = {ind};
        double[] cpxrhs = {ub};
            
        OrigProbType();
        Invalidate();
        CALL(CPXgetsense(_env, _lp,  sense, ind, ind));
        // A 'L' row's rhs already is its upper bound, so only the rhs changes.
        if (sense[0] == (byte) 'L') { 
            CALL(CPXchgrhs(_env, _lp, 1, cpxind, cpxrhs));
        } else if (sense[0] == (byte) 'G') {
            if (ub < CPX_INFBOUND) {
                double[] rangeval = new double[1];
                CALL(CPXgetrhs(_env, _lp, rangeval, ind, ind));
                // For a 'G' row the stored rhs is the lower bound, so an equal ub turns the row
                // into an equality.
                if (rangeval[0] == ub) {
                    sense[0] = (byte) 'E';
                    CALL(CPXchgsense(_env, _lp, 1, cpxind, sense));
                } else if (rangeval[0] <= -1e+20) {
                    sense[0] = (byte) 'L';
                    CALL(CPXchgsense(_env, _lp, 1, cpxind, sense));                    
                    rangeval[0] = ub;
                    CALL(CPXchgrhs(_env, _lp, 1, cpxind, rangeval));
                } else {
                    sense[0] = (byte) 'R';
                    CALL(CPXchgsense(_env, _lp, 1, cpxind, sense));
                    // The sense is changed before the range value is written, and the lower bound
                    // stays in rhs.
                    CALL(CPXchgrhs(_env, _lp, 1, cpxind, rangeval));
                    rangeval[0] = (ub - rangeval[0]);
                    CALL(CPXchgrngval(_env, _lp, 1, cpxind, rangeval));
                }
            }
        } else if (sense[0] == (byte) 'E') {
            // An equality row given an infinite upper bound keeps its rhs as the lower bound and
            // becomes 'G'.
            if (ub >= CPX_INFBOUND) {
                sense[0] = (byte) 'G';
                CALL(CPXchgsense(_env, _lp, 1, cpxind, sense));
            } else {
                double[] rangeval = new double[1];
                CALL(CPXgetrhs(_env, _lp, rangeval, ind, ind));
                // When ub equals the current rhs nothing changes. Otherwise, rhs 4 and ub 9 become
                // an 'R' row with rhs 4 and range 5.
                if (rangeval[0] != ub) {
                    sense[0] = (byte) 'R';
                    CALL(CPXchgsense(_env, _lp, 1, cpxind, sense));
                    CALL(CPXchgrhs(_env, _lp, 1, cpxind, rangeval));
                    rangeval[0] = (ub - rangeval[0]);
                    CALL(CPXchgrngval(_env, _lp, 1, cpxind, rangeval));
                }
            }
        } else {
            // A row whose sense is none of 'L', 'G' or 'E' is treated as a ranged row, and its rhs
            // is its lower bound.
            if (ub >= CPX_INFBOUND) {
                sense[0] = (byte) 'G';
                CALL(CPXchgsense(_env, _lp, 1, cpxind, sense));
            } else {
                double[] rangeval = new double[1];
                CALL(CPXgetrhs(_env, _lp, rangeval, ind, ind));
                 
                double[] rval = new double[1];
                rval[0] = (ub - rangeval[0]);
                // A range of exactly zero collapses the row to an equality at the same rhs.
                if (rval[0] == 0) {
                    sense[0] = (byte) 'E';
                    CALL(CPXchgsense(_env, _lp, 1, cpxind, sense));
                }
                else {
                    CALL(CPXchgrngval(_env, _lp, 1, cpxind, rval));
                }
            }
        }
    }

    /// <summary>
    /// Sets both bounds of row ind and picks the sense from them in a fixed order: equal bounds,
    /// then infinite ub, then lb at or below -1e+20, then a range. Because ub is tested before lb,
    /// a row with both bounds infinite becomes 'G' with rhs lb.
    /// </summary>
    internal void _setLRHS(int ind, double lb, double ub) {
        
        byte[] sense = new byte[1];
        int[] cpxind = {ind};
        double[] cpxbgn = {lb};
        double[] cpxend = {ub};

        OrigProbType();
        Invalidate();
        CALL(CPXgetsense(_env, _lp,  sense, ind, ind));
        // The sense is rewritten only when it differs, but the rhs is always written.
        if (lb == ub) {
            if (sense[0] != (byte) 'E') {
                sense[0] = (byte) 'E';
                CALL(CPXchgsense(_env, _lp, 1, cpxind, sense));
            }
            CALL(CPXchgrhs(_env, _lp, 1, cpxind, cpxbgn));
        } else if (ub >= CPX_INFBOUND) {
            if (sense[0] != (byte) 'G') {
                sense[0] = (byte) 'G';
                CALL(CPXchgsense(_env, _lp, 1, cpxind, sense));
            }
            CALL(CPXchgrhs(_env, _lp, 1, cpxind, cpxbgn));
        } else if (lb <= -1e+20) {
            if (sense[0] != (byte) 'L') {
                sense[0] = (byte) 'L';
                CALL(CPXchgsense(_env, _lp, 1, cpxind, sense));
            }
            CALL(CPXchgrhs(_env, _lp, 1, cpxind, cpxend));
        }
        else {
            if (sense[0] != (byte) 'R') {
                sense[0] = (byte) 'R';
                CALL(CPXchgsense(_env, _lp, 1, cpxind, sense));
            }
            CALL(CPXchgrhs(_env, _lp, 1, cpxind, cpxbgn));
            double[] rngval = {ub - lb};
            CALL(CPXchgrngval(_env, _lp, 1, cpxind, rngval));
        }
    }

    internal void _setObjCoef(int ind, double coef) {
        OrigProbType();
        Invalidate();
        int[]    cpxind = {ind};
        double[] cpxcoef = {coef};
        CALL(CPXchgobj(_env, _lp, 1, cpxind, cpxcoef));
    }

    /// <summary>
    /// num is passed as the count, so col and val need at least num entries.
    /// </summary>
    internal void _setObjCoefs(int num, int[] col, double[] val) {
        OrigProbType();
        Invalidate();
        CALL(CPXchgobj(_env, _lp, num, col, val));
    }

    /// <summary>
    /// Moves a problem with no quadratic objective and no quadratic constraints to the QP or MIQP
    /// type before it sets the entry, keeping any integer part.
    /// </summary>
    internal void _setObjQCoef(int ind1, int ind2, double coef) {
        OrigProbType();
        Invalidate();
        if (!IsQO() && !IsQC()) {
            if (IsMIP()) {
                CALL(CPXchgprobtype(_env, _lp, CPXPROB_MIQP));
            }
            else {
                CALL(CPXchgprobtype(_env, _lp, CPXPROB_QP));
            }
        }
        // A diagonal entry is stored as twice coef, and an off-diagonal entry as coef itself. For
        // example, coef 3 on (2,2) is stored as 6.
        if (ind1 == ind2) {
            CALL(CPXchgqpcoef(_env, _lp, ind1, ind2, 2.0*coef));
        }
        else {
            CALL(CPXchgqpcoef(_env, _lp, ind1, ind2, coef));
        }
    }

    internal void _setNZ(int row, int col, double val) {
        OrigProbType();
        Invalidate();
        CALL(CPXchgcoef(_env, _lp, row, col, val));
    }

    internal void _setNZs(int num, int[] row, int[] col, double[] val) {
        OrigProbType();
        Invalidate();
        CALL(CPXchgcoeflist(_env, _lp, num, row, col, val));
    }

    /// <summary>
    /// Finds the number of quadratic objective nonzeros with a zero-space query over all columns. A
    /// surplus of -12 means 12 nonzeros. Output is turned off only around the native call.
    /// </summary>
    internal int _getQPNZnum() {
        DisableOutput();
        int[] nz = new int[1];
        int[] surplus = new int[1];
        int status = CPXgetquad(_env,
                                _lp,
                                nz,
                                null, null, null,
                                0,
                                surplus,
                                0, CPXgetnumcols(_env,_lp) - 1);
        EnableOutput();
        // The negative-surplus status is the expected outcome of this query, so only other errors
        // are raised. The error text it leaves behind is then cleared.
        if (status != 0 && status != CPXERR_NEGATIVE_SURPLUS) {
            CALL(status);
        }
        ClearErrorMessage();
        return - surplus[0];
    }

    /// <summary>
    /// cpxend must hold numCols+1 entries and cpxind must be sized from _getQPNZnum. The method
    /// fills the begin array and then puts the total count in the last slot, so column j spans
    /// cpxend[j] to cpxend[j+1].
    /// </summary>
    internal void _getQP(int[] cpxend, int[] cpxind, double[] cpxval) {
        int[] nz = new int[1];
        int[] surplus = new int[1];
        int numCols = CPXgetnumcols(_env, _lp);
        CALL(CPXgetquad(_env,
                        _lp,
                        nz,
                        cpxend,
                        cpxind, cpxval,
                        cpxind.Length,
                        surplus,
                        0, numCols - 1));
        cpxend[0] = 0;
        cpxend[numCols] = (int) nz[0];
    }

    /// <summary>
    /// Counts nonzeros in rows beg..end the same way as _getQPNZnum, with a zero-space query, but
    /// leaves output on.
    /// </summary>
    internal int _getRowNZnum(int beg, int end) {
        int[] nz = new int[1];
        int[] surplus = new int[1];
        int status = CPXgetrows(_env,
                                _lp,
                                nz,
                                null, null, null,
                                0,
                                surplus,
                                beg, end);
        if (status != 0 && status != CPXERR_NEGATIVE_SURPLUS) {
            CALL(status);
        }
        ClearErrorMessage();
        return - surplus[0];
    }

    /// <summary>
    /// Fills either part independently. The sparse part runs when len, ind and val are all
    /// non-null, and the bounds part when lb and ub are both non-null. Here len needs end-beg+2
    /// entries, and lb and ub need end-beg+1.
    /// </summary>
    internal void _getRows(int beg,
                           int end,
                           double[] lb,
                           double[] ub,
                           int[] len,
                           int[] ind,
                           double[] val) {
        int num = end - beg + 1;
        if (len != null && ind != null && val != null) {
            int[] nz = new int[1];
            int[] surplus = new int[1];
            CALL(CPXgetrows(_env,
                            _lp,
                            nz,
                            len,
                            ind,
                            val,
                            ind.Length,
                            surplus, beg, end));
            // The final len entry receives the total count, so len works as begin and end offsets,
            // as in _getQP.
            len[0] = 0;
            len[num] = nz[0];
        }
        if (lb != null && ub != null) {
            double[] rhs = new double[num];
            byte[] sense = new byte[num];
            CALL(CPXgetsense(_env, _lp,  sense,     beg, end));
            CALL(CPXgetrhs  (_env, _lp,  rhs,       beg, end));
            double[] rngvals = new double[1];
            int i;
            for (i = 0; i < num; ++i) {
                // Turns sense and rhs back into bounds. 'L' gets -1e+20 as its lower bound and 'G'
                // gets CPX_INFBOUND as its upper bound. Any other sense is read as a range, so rhs
                // 2 with range 3 gives [2, 5].
                if (sense[i] == (byte) 'E') {
                    lb[i] = ub[i] = rhs[i];
                } else if (sense[i] == (byte) 'L') {
                    lb[i] = -1e+20;
                    ub[i] = rhs[i];
                } else if (sense[i] == (byte) 'G') {
                    lb[i] = rhs[i];
                    ub[i] = CPX_INFBOUND;
                } else {
                    // Range values are read one row at a time, and only for ranged rows, using the
                    // absolute row index i + beg.
                    CALL(CPXgetrngval(_env, _lp, rngvals, i + beg, i + beg));
                    lb[i] = rhs[i];
                    ub[i] = rhs[i] + rngvals[0];
                }
            }
        }
    }

    /// <summary>
    /// Counts nonzeros in columns beg..end by the same zero-space surplus query used for rows.
    /// </summary>
    internal int _getColumnNZnum(int beg, int end) {
        int[] nz = new int[1];
        int[] surplus = new int[1];
        int status = CPXgetcols(_env,
                                _lp,
                                nz,
                                null, null, null,
                                0,
                                surplus,
                                beg, end);
        if (status != 0 && status != CPXERR_NEGATIVE_SURPLUS) {
            CALL(status);
        }
        ClearErrorMessage();
        return - surplus[0];
    }

    /// <summary>
    /// len must hold end-beg+2 entries, and its final slot receives the total nonzero count.
    /// </summary>
    internal void _getColumns(int beg,
                              int end,
                              int[] len,
                              int[] ind,
                              double[] val) {
        int[] nz = new int[1];
        int[] surplus = new int[1];
        CALL(CPXgetcols(_env,
                        _lp,
                        nz,
                        len,
                        ind,
                        val,
                        ind.Length,
                        surplus, beg, end));
        len[0] = 0;
        len[end - beg + 1] = (int) nz[0];
    }

    /// <summary>
    /// Reads objective, bounds and types for columns 0..num-1. Only the four MIP-type problems have
    /// stored column types. Every other type fills type with 'C' for each column.
    /// </summary>
    internal void _getVariables(int num,
                                double[] obj,
                                double[] lb,
                                double[] ub,
                                byte[] type) {
        CALL(CPXgetobj(_env, _lp,  obj,  0, num - 1));
        CALL(CPXgetlb (_env, _lp,  lb,   0, num - 1));
        CALL(CPXgetub (_env, _lp,  ub,   0, num - 1));
        switch (CPXgetprobtype(_env, _lp)) {
        case CPXPROB_MILP:
        case CPXPROB_MIQP:
        case CPXPROB_MIQCP:
        case CPXPROB_FIXEDMILP:
            CALL(CPXgetctype(_env, _lp, type, 0, num - 1));
            break;
        default:
            for (int i = 0; i < num; ++i) {
                type[i] = (byte) 'C';
            }
            break;
        }
    }

/// <summary>
/// Stores a translated solve status in _status and then raises any remaining error through CALL, so
/// _status is already set when CALL throws.
/// </summary>
private void SetStatus(int status) {
        _status = 0;
        // The presolve infeasible-or-unbounded error is turned into internal status 4 and cleared,
        // so CALL does not raise it.
        if (status == CPXERR_PRESLV_INForUNBD) {
            _status = 4;
            status = 0;
        } else {
            _status = CPXgetstat(_env, _lp);
            // Only the listed native codes are renumbered. Any other value returned by CPXgetstat
            // is kept in _status as is.
            if        (_status == CPXMIP_OPTIMAL) {
                _status = 1;
            } else if (_status == 127) {
                _status = 23;
            } else if (_status == 103) {                   
                _status = 3;
            } else if (_status == 107) {                    
                _status = 11;
            } else if (_status == 108) {                    
                _status = 11;
            } else if (_status == 131) {
                _status = 25;
            } else if (_status == 132) {
                _status = 25;
            } else if (_status == 113) {
                _status = 13;
            } else if (_status == 114) {
                _status = 13;
            } else if (_status == 115) {
                _status = 5;
            } else if (_status == 121) {
                _status = 15;
            } else if (_status == 120) {
                _status = 14;
            } else if (_status == 123) {
                _status = 17;
            } else if (_status == 122) {
                _status = 16;
            } else if (_status == 125) {
                _status = 19;
            } else if (_status == 124) {
                _status = 18;
            }
        }
        CALL(status);
}

    internal void _getObjValue(double[] objval) {
        CALL(CPXgetobjval(_env, _lp, objval));
    }

    /// <summary>
    /// Only MILP, MIQP and MIQCP problems ask the native library for a best bound. Other problem
    /// types get bigReal for minimization and -bigReal for maximization.
    /// </summary>
    internal void _getBestObjValue(double[] bestval) {
        switch (CPXgetprobtype(_env,_lp)) {
        case CPXPROB_MILP:
        case CPXPROB_MIQP:
        case CPXPROB_MIQCP:
            CALL(CPXgetbestobjval(_env, _lp, bestval));
            break;
        default:
            if (CPXgetobjsen(_env, _lp) == CPX_MIN) {
                bestval[0] =  bigReal;
            }
            else {
                bestval[0] = -bigReal;
            }
            break;
        }
    }

    /// <summary>
    /// A problem without integer parts reports bigReal as its relative gap and makes no native
    /// call.
    /// </summary>
    internal void _getMIPRelativeGap(double[] gap) {
        switch (CPXgetprobtype(_env, _lp)) {
        case CPXPROB_MILP:
        case CPXPROB_MIQP:
        case CPXPROB_MIQCP:
            CALL(CPXgetmiprelgap(_env, _lp, gap));
            break;
        default:
            gap[0] = bigReal;
            break;
        }
    }

    /// <summary>
    /// Uses the same problem-type test and sense-based bigReal fallback as _getBestObjValue.
    /// </summary>
    internal void _getCutoff(double[] cutoff) {
        switch (CPXgetprobtype(_env, _lp)) {
        case CPXPROB_MILP:
        case CPXPROB_MIQP:
        case CPXPROB_MIQCP:
            CALL(CPXgetcutoff(_env, _lp, cutoff));
            break;
        default:
            if (CPXgetobjsen(_env, _lp) == CPX_MIN) {
                cutoff[0] =  bigReal;
            }
            else {
                cutoff[0] = -bigReal;
            }
            break;
        }
    }

    internal void _getAX(int beg, int end, double[] val) {
        CALL(CPXgetax(_env, _lp, val, beg, end));
    }

    internal void _getPi(int beg, int end, double[] val) {
        CALL(CPXgetpi(_env, _lp, val, beg, end));
    }

    /// <summary>
    /// This and the next infeasibility getters pass null as the first array, so only val is filled
    /// for indices beg..end.
    /// </summary>
    internal void _getRowInfeasibilities(int beg, int end, double[] val) {
        CALL(CPXgetrowinfeas(_env, _lp, null, val, beg, end));
    }

    internal void _getQCInfeasibilities(int beg, int end, double[] val) {
        CALL(CPXgetqconstrinfeas(_env, _lp, null, val, beg, end));
    }

    internal void _getIndInfeasibilities(int beg, int end, double[] val) {
        CALL(CPXgetindconstrinfeas(_env, _lp, null, val, beg, end));
    }

    internal void _getSOSInfeasibilities(int beg, int end, double[] val) {
        CALL(CPXgetsosinfeas(_env, _lp, null, val, beg, end));
    }

    internal void _getColInfeasibilities(int beg, int end, double[] val) {
        CALL(CPXgetcolinfeas(_env, _lp, null, val, beg, end));
    }

    internal void _getReducedCosts(int beg, int end, double[] val) {
        CALL(CPXgetdj(_env, _lp, val, beg, end));
    }

    /// <summary>
    /// Builds a linear expression from the sparse array that CPXgetqconstrdslack returns for
    /// quadratic constraint q. Buffers are sized to the column count, and each column index is
    /// turned back into its variable through _cols.
    /// </summary>
    internal CpxLinearNumExpr GetQCDSlack(int q) {
        int numCols = GetNcols();
        int[] nz = new int[1];
        int[] surplus = new int[1];
        int[] ind = new int[numCols];
        double[] slck = new double[numCols];
        CALL(CPXgetqconstrdslack(_env, _lp, q, nz, ind, slck, numCols, surplus));
        // The expression is sized to nz[0] once before any terms are added.
        CpxLinearNumExpr dslack = new CpxLinearNumExpr(null, null, 0, 0, 0.0);
        dslack.MakeSpace(nz[0]);
        for (int i = 0; i < nz[0]; ++i) {
            dslack.AddTerm(slck[i], (INumVar) _cols.GetObject(ind[i]));
        }
        return dslack;
    }

    /// <summary>
    /// A failing native call gives false instead of an exception, so this also returns false when
    /// no solution information exists.
    /// </summary>
    internal bool IsDfeas() {
        int[] dfeas = new int[1];
        int status = CPXsolninfo(_env, _lp, null, null, null, dfeas);
        if (status != 0) {
            return false;
        }
        else {
            return (dfeas[0] != 0);
        }
    }

    /// <summary>
    /// Same as IsDfeas, but it reads the primal flag from CPXsolninfo.
    /// </summary>
    internal bool IsPfeas() {
        int[] pfeas = new int[1];
        int status = CPXsolninfo(_env, _lp, null, null, pfeas, null);
        if (status != 0) {
            return false;
        }
        else {
            return (pfeas[0] != 0);
        }
    }

    internal void _getBase(int[] cstat, int[] rstat) {
        CALL(CPXgetbase(_env, _lp, cstat, rstat));
    }

    internal void _setBase(int[] cstat, int[] rstat) {
        CALL(CPXcopybase(_env, _lp, cstat, rstat));
    }

    /// <summary>
    /// These sensitivity wrappers fill the caller's arrays for indices beg..end, so each array
    /// needs end-beg+1 entries.
    /// </summary>
    internal void _rangesa(int beg,
                           int end,
                           double[] lblower,
                           double[] lbupper,
                           double[] ublower,
                           double[] ubupper) {
        CALL(CPXErangesa(_env, _lp,
                         beg, end,
                         lblower, lbupper, ublower, ubupper));
    }

    internal void _rhssa(int beg,
                         int end,
                         double[] lower,
                         double[] upper) {
        CALL(CPXrhssa(_env, _lp, beg, end, lower, upper));
    }

    internal void _boundsa(int beg,
                           int end,
                           double[] lblower,
                           double[] lbupper,
                           double[] ublower,
                           double[] ubupper) {
        CALL(CPXboundsa(_env, _lp,
                        beg, end,
                        lblower, lbupper, ublower, ubupper));
    }

    internal void _objsa(int beg,
                         int end,
                         double[] lower,
                         double[] upper) {
        CALL(CPXobjsa(_env, _lp, beg, end, lower, upper));
    }

    /// <summary>
    /// Reads one quality measure for pool solution soln and reports where it was worst. Constraint,
    /// row and quadratic-constraint indices all start at -1, meaning none. Some codes also fetch
    /// companion measures and keep only the largest, clearing the indices of the measures that
    /// lose.
    /// </summary>
    internal void _getQuality(int   which,
                              int[] cind, // return constraint index
                              int[] rind, // return row index
                              int[] qind, // return qconstr index
                              double[] value,
                              int soln) {
        double[] qcval = new double[1];
        double[] cval  = new double[1];
        double[] tvlt  = new double[1];
        rind[0] = -1;
        cind[0] = -1;
        qind[0] = -1;
        switch (which) {
        // For these codes the returned index is a row index. It is compared with the
        // quadratic-constraint measure, and the larger value keeps its index.
        case 27:
        case 28:
            CALL(CPXgetsolnpoolintquality(_env, _lp, soln, rind, which));
            CALL(CPXgetsolnpooldblquality(_env, _lp, soln, value, which));
            CALL(CPXgetsolnpoolintquality(_env, _lp, soln, qind,  47));
            CALL(CPXgetsolnpooldblquality(_env, _lp, soln, qcval, 47));
            if (qcval[0] > value[0]) {
                value[0] =  qcval[0];
                rind[0] = -1;
            }
            else qind[0] = -1;
            break;
        // Here up to four measures compete. The larger of the two extra measures wins outright
        // only if it beats both others, and then no index is reported.
        case 1:
        case 2:
            CALL(CPXgetsolnpoolintquality(_env, _lp, soln, cind, which));
            CALL(CPXgetsolnpooldblquality(_env, _lp, soln, value, which));
            CALL(CPXgetsolnpoolintquality(_env, _lp, soln, qind, 45));
            CALL(CPXgetsolnpooldblquality(_env, _lp, soln, qcval, 45));
            CALL(CPXgetsolnpooldblquality(_env, _lp, soln, cval, 49));
            CALL(CPXgetsolnpooldblquality(_env, _lp, soln, tvlt, 58));
            if (tvlt[0] > cval[0])
                cval[0] = tvlt[0];
            if (cval[0] > value[0] && cval[0] > qcval[0]) {
                value[0] =  cval[0];
                cind[0] = -1;
                rind[0] = -1;
                qind[0] = -1;
            }
            else if (qcval[0] > value[0]) {
                value[0] =  qcval[0];
                cind[0] = -1;
            }
            else {
                qind[0] = -1;
                // A negative index stands for a row. For example, -4 becomes rind 3, and cind is
                // reset to -1.
                if (cind[0] < 0) {
                    rind[0] = -cind[0]-1;
                    cind[0] = -1;
                }
            }
            break;
        // Same as the row case above, but with a single companion quadratic measure and the
        // negative-index-to-row conversion.
        case 11:
        case 12:
            CALL(CPXgetsolnpoolintquality(_env, _lp, soln, cind, which));
            CALL(CPXgetsolnpooldblquality(_env, _lp, soln, value, which));
            CALL(CPXgetsolnpoolintquality(_env, _lp, soln, qind, 43));
            CALL(CPXgetsolnpooldblquality(_env, _lp, soln, qcval, 43));
            if (qcval[0] > value[0]) {
                value[0] =  qcval[0];
                cind[0] = -1;
            }
            else {
                qind[0] = -1;
                if (cind[0] < 0) {
                    rind[0] = -cind[0]-1;
                    cind[0] = -1;
                }
            }
            break;
        // These codes read one integer and one double measure for soln and apply only the
        // negative-index conversion.
        case 5:
        case 6:
        case 9:
        case 15:
        case 16:
        case 19:
        case 23:
        case 24:
        case 25:
        case 26:
        case 29:
        case 30:
            CALL(CPXgetsolnpoolintquality(_env, _lp, soln, cind, which));
            CALL(CPXgetsolnpooldblquality(_env, _lp, soln, value, which));
            if (cind[0] < 0) {
                rind[0] = -cind[0]-1;
                cind[0] = -1;
            }
            break;
        // These codes read the current solution's quality with CPXgetdblquality, so soln is not
        // used.
        case 52:
        case 53:
        case 54:
        case 55:
        case 56:
        case 57:
            CALL(CPXgetdblquality(_env, _lp, value, which));
            break;

        // Any other code is read directly, and a few codes have related measures added on top, so
        // the result is their sum.
        default:
            CALL(CPXgetsolnpooldblquality(_env, _lp, soln, value, which));
            if (which == 35 || which == 36) {
                CALL(CPXgetsolnpooldblquality(_env, _lp, soln, cval, 48));
                value[0] += cval[0];
            }
            if (which == 3 || which == 4) {
                CALL(CPXgetsolnpooldblquality(_env, _lp, soln, cval, 46));
                value[0] += cval[0];
                CALL(CPXgetsolnpooldblquality(_env, _lp, soln, cval, 50));
                value[0] += cval[0];
                CALL(CPXgetsolnpooldblquality(_env, _lp, soln, cval, 59));
                value[0] += cval[0];
            }
            if (which == 13 || which == 14) {
                CALL(CPXgetsolnpooldblquality(_env, _lp, soln, cval, 44));
                value[0] += cval[0];
            }
            break;
        }
    }

    internal void _getRay(double[] ray) { 
        CALL(CPXgetray(_env, _lp, ray)); 
    }
    
    internal void _dualFarkas(double[] y, double[] proof) { 
        CALL(CPXdualfarkas(_env, _lp, y, proof)); 
    }
    
    internal void _qpIndefCertificate(double[] x) { 
        CALL(CPXqpindefcertificate(_env, _lp, x)); 
    }

/// <summary>
/// Returns the name of quadratic constraint q. A no-names status is not raised, and any other error
/// status is passed to CALL.
/// </summary>
internal string _getDelQCname(int q){
 int[]ptr=new int[1];
 string v=CPXgetqconstrname( _env, _lp, q, ptr );
  if  (ptr[0]!=CPXERR_NO_NAMES) {
   CALL(ptr[0]);
  }
 return v;
}

    /// <summary>
    /// Copies names of SOS sets start..end into sosnames beginning at index start. A null result
    /// leaves the array unchanged, and a no-names status is not raised.
    /// </summary>
    internal void _getSOSNames(string[] sosnames, int start, int end) {
        if (sosnames != null) {
            int[] dummy = new int[1];
            string[] tmpnames
                = CPXgetsosname(_env, _lp,
                                (int) start, (int) end,
                                dummy);
            if (dummy[0] != CPXERR_NO_NAMES) {
                CALL(dummy[0]);
            }
            if (tmpnames != null) {
                Array.Copy(tmpnames, 0, sosnames, start, tmpnames.Length);
            }
        }
    }

    internal void SetProbName(String name) {
        CPXchgprobname(_env, _lp, name);
    }

    internal void SetObjName(String name) {
        CPXcopyobjname(_env, _lp, name);
    }

    /// <summary>
    /// Only queues the row for FlushRowNames. The name argument is not stored here, because the
    /// flush reads the name from the row's range. Rows with a negative _index are not queued.
    /// </summary>
    internal void SetRowName(SelvatoIndex row, String name) {
        if (row._index >= 0) {
            rowNameIndices.Add(row);
        }
    }

    /// <summary>
    /// Queues the column for FlushColNames without checking its index.
    /// </summary>
    internal void SetColName(SelvatoIndex col, String name) {
        colNameIndices.Add(col);
    }

    /// <summary>
    /// Collects queued rows whose range has a name and compacts them to the front of idx and tmp. A
    /// row with a null name has its idx slot overwritten by the next row.
    /// </summary>
    internal void FlushRowNames() {
        int    status = 0;
        int    numNames = rowNameIndices.Count;
        if (numNames == 0) {
            return;
        }
        int[]    idx = new int[numNames];
        String[] tmp = new String[numNames];
        int i = 0;
        foreach(SelvatoIndex row in rowNameIndices){
            idx[i] = row._index;
            CpxRange range = GetRange(idx[i]);
            string name = range.GetName();
            if (name != null) {
                tmp[i] = name;
                // The cached _name is cleared before the native rename and restored from tmp
                // afterwards.
                range._name = null;
                ++i;
            }
        }
        numNames = i;
        // The queue is emptied before the native call, so a failing rename is not retried on the
        // next flush.
        rowNameIndices.Clear();
        status = CPXchgrowname(_env, _lp, numNames, idx, tmp);
        // Names are restored before CALL raises any error, so the cached names survive a failed
        // rename.
        for (i = 0; i < numNames; ++i) {
            GetRange(idx[i])._name = tmp[i];
        }
        CALL(status);
    }

    /// <summary>
    /// Pushes queued column names in the same way as FlushRowNames, including clearing and
    /// restoring each variable's cached _name.
    /// </summary>
    internal void FlushColNames() {
        int    status = 0;
        int    numNames = colNameIndices.Count;
        if (numNames == 0) {
            return;
        }
        int[]    idx = new int[numNames];
        String[] tmp = new String[numNames];
        int i = 0;
        foreach(SelvatoIndex col in colNameIndices){
            idx[i] = col._index;
            CpxNumVar var = GetVariable(idx[i]);
            string name = var.GetName();
            if (name != null) { 
                tmp[i] = name;
                var._name = null;
                ++i;
            }
        }
        numNames = i;
        colNameIndices.Clear();
        status = CPXchgcolname(_env, _lp, numNames, idx, tmp);
        for (i = 0; i < numNames; ++i) {
            GetVariable(idx[i])._name = tmp[i];
        }
        CALL(status);
    }

    internal void FlushNames() {
        FlushRowNames();
        FlushColNames();
    }
    
    /// <summary>
    /// Renames one quadratic constraint right away instead of queueing it.
    /// </summary>
    internal void SetQCname(SelvatoIndex qc, String name) {
        String[] names = { name };
        int[] idx = { qc._index };
        CPXEchgqcname(_env, _lp,  1,  idx,  names);
    }

    internal void SetSOSname(SelvatoIndex sos, String name) {
        String[] names = { name };
        int[] idx = { sos._index };
        CPXEchgsosname(_env,  _lp,  1,  idx,  names);
    }

    /// <summary>
    /// Returns null instead of raising when the native call reports a nonzero status.
    /// </summary>
    internal String _getProbName(  ){
        String[] ptr=new String[1];
        int status=CPXgetprobname( _env, _lp, ptr );
        if  (status!=0) {
            return null;
        }
        else  {
            return ptr[0];
        }
    }
    
    internal String _getObjName(  ){
        String[] ptr=new String[1];
        int status=CPXgetobjname( _env, _lp, ptr );
        if  (status!=0) {
            return null;
        }
        else  {
            return ptr[0];
        }
    }
    
    /// <summary>
    /// Fetches row names in pieces. Each call covers b..e inclusive, which is CHUNKSIZE+1 names
    /// except for the last piece, and cp tracks how many slots are already filled. For start 0, end
    /// 250 and CHUNKSIZE 100, the calls cover 0–100, 101–201 and 202–250.
    /// </summary>
    internal void _getRowNames(String[] rng,int start,int end) {
        int[]   surplus=   new int[1];
        int cp = 0;
        int b = start;
        int e = Math.Min(start + CHUNKSIZE, end);
        for(; b <= end; cp += e - b + 1, b = e + 1, e = Math.Min(b + CHUNKSIZE, end)) {
            String[] chunk = CPXgetrowname(_env, _lp, b, e, surplus);
            if (chunk != null) {
                Array.Copy(chunk, 0, rng,  start + cp, chunk.Length);
            }
        }
    }
    
    /// <summary>
    /// Uses the same chunked loop as _getRowNames, writing into var at offset start.
    /// </summary>
    internal void _getColNames(String[] var,int start,int end) {
        int[] surplus = new int[1];
        int cp = 0;
        int b = start;
        int e = Math.Min(start + CHUNKSIZE, end);
        for(;b <= end; cp += e - b +1, b = e + 1, e = Math.Min(b + CHUNKSIZE, end)) {
            String[] chunk = CPXgetcolname(_env, _lp, b, e, surplus);
            if (chunk != null) {
                Array.Copy(chunk, 0, var, start + cp, chunk.Length); 
            }
        }
    }
    
    /// <summary>
    /// Gets the size of the priority order with a zero-space query. No order gives 0, and a
    /// negative surplus gives its absolute value.
    /// </summary>
    internal int _getOrderNum() {
        int[]    size = new int[1];
        int[]    dummy = new int[1];
        int[]    surplus = new int[1];
        int      status = CPXgetorder(_env, _lp, size, dummy, dummy, dummy, 0,
                                      surplus);
        if (status == CPXERR_NO_ORDER) {
            ClearErrorMessage();
            return 0;
        }
        else if (status == CPXERR_NEGATIVE_SURPLUS) {
            ClearErrorMessage();
            return (- surplus[0]);
        }
        else CALL(status);
        return 0;
    }
    
    /// <summary>
    /// The space passed is ind.Length, so ind, pri and dir should be sized from _getOrderNum.
    /// </summary>
    internal void _getOrder(int[] ind, int[] pri, int[] dir) {
        int[] surplus = new int[1];
        CALL(CPXgetorder(_env,  _lp,  new int[1],  ind,  pri,  dir,  ind.Length,
                         surplus));
    }

    internal void _copyOrder(int[] ind, int[] pri, int[] dir) {
        CALL(CPXcopyorder(_env, _lp,  ind.Length,  ind,  pri,  dir));
    }

    /// <summary>
    /// Queued names are pushed to the native problem first, so the written file carries them.
    /// </summary>
    internal void _writeOrder(String name) {
        FlushNames();
        CALL(CPXordwrite(_env,  _lp,  GetBytes(name)));
    }

    internal void _writeConflict(String name) {
        FlushNames();
        CALL(CPXclpwrite(_env,  _lp,  GetBytes(name)));
    }

    internal int GetProbType(){
        return CPXgetprobtype(_env,_lp);
    }

    internal void SetFixBasis(bool onoff){
        _fixBasis = onoff;
    }

    /// <summary>
    /// Builds full-length start vectors by taking the current native values and overwriting entries
    /// col[cstart..cstart+cnum) and row[rstart..rstart+rnum). For example, col {3,1} with x {7,8}
    /// changes only entries 3 and 1. Slacks are used only when x is given, and duals only when pi
    /// is given, and any part without data is passed as null.
    /// </summary>
    internal void _copyStart(double[] x,
                           double[] dj,
                           int[]    col,
                           int   cstart,
                           int   cnum,
                           double[] s,
                           double[] pi,
                           int[]    row,
                           int   rstart,
                           int   rnum
                           ) {
        OrigProbType();
        int m = CPXgetnumrows(_env,_lp);
        int n = CPXgetnumcols(_env,_lp);
        int ce = cstart + cnum;
        int re = rstart + rnum;
        double[] ux = null;
        double[] us = null;
        double[] udj = null;
        double[] upi = null;
        if (col != null && x != null) {
            ux = new double[n];
            us = new double[m];
            CPXgetx(_env,_lp,ux,0,n-1);
            for (int i = cstart; i < ce; ++i)
                ux[col[i]] = x[i];
            if (row != null && s != null) {
                CPXgetslack(_env, _lp, us, 0, m-1);
                for (int i = rstart; i < re; ++i)
                    us[row[i]] = s[i];
            }
            else us = null;
        }
        if (row != null && pi != null) {
            udj = new double[n];
            upi = new double[m];
            CPXgetpi(_env, _lp, upi, 0, m-1);
            for (int i = rstart; i < re; ++i)
                upi[row[i]] = pi[i];
            if (col != null && dj != null) {
                CPXgetdj(_env,_lp,udj,0,n-1);
                for (int i = cstart;i < ce; ++i)
                    udj[col[i]] = dj[i];
            }
            else udj = null;
        }
        CALL(CPXcopystart(_env, _lp, null, null, ux, us, udj, upi));
    }

 
    /// <summary>
    /// Flushes queued names first, then deletes names both in the native problem and in every
    /// cached collection, including the ten entries of _gcs.
    /// </summary>
    public virtual void DeleteNames() {
        FlushNames();
        CALL(CPXdelnames(_env, _lp));
        _cols.DeleteNames();
        _rows.DeleteNames();
        _qcs.DeleteNames();
        _soss.DeleteNames();
        for (int i=0; i<10; ++i) {
            _gcs[i].DeleteNames();
        }
    }

    /// <summary>
    /// Synchronized so concurrent first uses create at most one shared initializer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    static void Init_cpxinit() {
        if (_cpxinit == null) {
            _cpxinit = new SelvatoInitializer();
        }
    }

    /// <summary>
    /// Must run before any native call on this object. It opens _env, raises any open error, and
    /// then configures the environment and creates _lp in Init2.
    /// </summary>
    void Init() {
        Init_cpxinit();
        int[] dummy = new int[1];
        _env = CPXopenSELVATO(dummy);
        CALL(dummy[0]);
        Init2();
    }

    /// <summary>
    /// Each parameter is set and then passed to CPXEfixparam before the problem is created. bigReal
    /// is read here, and the getters above use it as their fallback value.
    /// </summary>
    void Init2() {
        int[] dummy = new int[1];
        CALL(CPXsetstrparam(_env, 1130, GetBytes("UTF-16le")));
        CALL(CPXEfixparam(_env, 1130));
        CALL(CPXsetintparam(_env, 2055, 0));
        CALL(CPXEfixparam(_env, 2055));
        CALL(CPXsetintparam(_env, CPX_PARAM_SCRIND, 0));
        CALL(CPXEfixparam(_env, CPX_PARAM_SCRIND));
        _lp = CPXcreateprob(_env, dummy, ProbName());
        CALL(dummy[0]);
        _status = 0;
        bigReal = CPXEgetbigreal(_env);
        DisableOutput();
        EnableOutput();
    }


    /// <summary>
    /// Frees _lp only if it is set. Handles are wrapped in one-element arrays because these native
    /// calls take the handle by reference.
    /// </summary>
    internal void Finit() {
        if (_lp != IntPtr.Zero) {
            IntPtr[] ptr = new IntPtr[] { _lp };
            CPXfreeprob(_env, ptr);
        }
        CPXcloseSELVATO(new IntPtr[] { _env });
    }
 
    /// <summary>
    /// Stores the current subtree and advanced-start settings in the caller's arrays before
    /// overriding them, so the caller can restore them later.
    /// </summary>
    internal void InitGoals(int[]prevInSubtree, int[]prevAdvInd) {
        CALL(CPXgetintparam(_env, CPX_PARAM_INSUBTREE, prevInSubtree));
        CALL(CPXsetintparam(_env, CPX_PARAM_INSUBTREE, 1));
        CALL(CPXgetintparam(_env, CPX_PARAM_ADVIND, prevAdvInd));
        CALL(CPXsetintparam(_env, CPX_PARAM_ADVIND, 0));
    }

} // public class SelvatoI
} // namespace
