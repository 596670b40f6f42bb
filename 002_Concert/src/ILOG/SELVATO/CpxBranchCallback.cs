/*
 * Wraps the branch callback type. The setters load the flat branching data: node count, per-node
 * start offsets, variable indices, bound letters, bounds and estimates. The GetBranches overloads
 * slice that data, or the native branch constraints, into per-node variables or ranges. The
 * MakeBranch overloads go the other way: they flatten variables, bounds or linear ranges into
 * index, sense and coefficient arrays, call the SelvatoStubs branch routines and record user
 * action 2, which Prune also records. _mark is a per-instance scratch array sized to the column
 * count in InitThreads and renewed in each clone.
 */
using System;

namespace ILOG.SELVATO {
using ILOG.Concert;
using ILOG.SELVATO;

class CpxBranchCallback : CpxControlCallback {
    internal int _brtype;
    internal int _brset;
    internal int _nodecnt;
    internal int _bdcnt;
    /// <summary>
    /// _nodebeg[i] is the offset of node i's first entry in _xindex, _lu and _bd; node i ends at
    /// _nodebeg[i+1], and the last node ends at _bdcnt.
    /// </summary>
    internal int[] _nodebeg;
    internal int[] _xindex;
    /// <summary>
    /// GetBranches reads the byte 'L' as direction 1 and any other byte as -1.
    /// </summary>
    internal byte[] _lu;
    internal double[] _nodeest;
    internal double[] _bd;
    /// <summary>
    /// Scratch array passed to RemoveDuplicatesSafe; InitThreads or MakeClone must have allocated
    /// it before any range-based MakeBranch call.
    /// </summary>
    internal int[] _mark;

    internal void SetBrType(int brtype)
    {
        _brtype = brtype;
    }
    internal void SetBrSet(int brset)
    {
        _brset = brset;
    }
    internal void SetNodeCnt(int ndcnt)
    {
        _nodecnt = ndcnt;
    }
    internal void SetBdCnt(int bdcnt)
    {
        _bdcnt = bdcnt;
    }
    internal void SetNodeEst(double[] ndest)
    {
        _nodeest = ndest;
    }
    internal void SetNodeBeg(int[] ndbeg)
    {
        _nodebeg = ndbeg;
    }
    internal void SetXIndex(int[] xind)
    {
        _xindex = xind;
    }
    internal void SetLU(byte[] lu)
    {
        _lu = lu;
    }
    internal void SetBD(double[] bd)
    {
        _bd = bd;
    }

    /// <summary>
    /// Each clone gets its own zeroed _mark of the same length, so clones do not share the scratch
    /// array; this needs _mark to be allocated already, otherwise reading Length throws.
    /// </summary>
    internal override CpxCallback MakeClone()
    {
        CpxBranchCallback cl = (CpxBranchCallback)base.MakeClone();
        cl._mark = new int[_mark.Length];
        return cl;
    }


    // branch callback methods
    internal CpxBranchCallback(Selvato.Callback usercb) : base(usercb)
    {
    }

    internal override int GetCBType()
    {
        return Type.Branch;
    }

    /// <summary>
    /// Allocates one _mark slot per column before the base initialisation runs.
    /// </summary>
    internal override bool InitThreads(int nThreads, int ncols)
    {
        _mark = new int[ncols];
        return base.InitThreads(nThreads, ncols);
    }

    /// <summary>
    /// Wraps the raw value stored by SetBrType.
    /// </summary>
    internal virtual Selvato.BranchType GetBranchType()
    {
        return new Selvato.BranchType(GetIntBranchType());
    }


    // The actual branching routines
    // fetch the branches of the node
    internal virtual double[] GetBranches(ILOG.Concert.IRange[][] cuts)
    {
        Selvato selvato = GetSelvato();
        SelvatoI cpxi = GetSelvatoI();

        // The inner fetch fills GetNbranches() slots and this loop reads cuts.Length of them, so
        // cuts must have exactly GetNbranches() entries.
        int nodecnt = cuts.Length;
        int[][] vars = new int[nodecnt][];
        int[][] dirs = new int[nodecnt][];
        double[][] bnds = new double[nodecnt][];

        GetBranches(vars, bnds, dirs);
        for (int n = 0; n < nodecnt; ++n)
        {
            int l = vars[n].Length;
            if (l > 0)
            {
                cuts[n] = new ILOG.Concert.IRange[l];
                for (int i = 0; i < l; i++)
                {
                    INumVar var = cpxi.GetVariable(vars[n][i]);
                    // Direction -1 gives a <= cut on the bound rounded down and direction 1 gives
                    // a >= cut on the bound rounded up, so bound 2.5 yields x <= 2 or x >= 3.
                    if (dirs[n][i] == -1)
                    {
                        cuts[n][i] = selvato.Le(var,
                                              System.Math.Floor(bnds[n][i]));
                    }
                    
                    else 
                    {
                        cuts[n][i] = selvato.Ge(var,
                                              System.Math.Ceiling(bnds[n][i]));
                    }
                }
            }
            else // (l==0)
            {
                // A node with no bound changes is read as branch constraints. A first call with no
                // arrays and zero space returns only the row count and a negative surplus, whose
                // magnitude sizes the nonzero arrays.
                int[] numrows = new int[1];
                int[] numnz = new int[1];
                int[] surplus = new int[1];
                int status = SelvatoStubs.CPXgetcallbackbranchconstraints(
                                 GetEnv(),
                                 GetCBdata(),
                                 GetWherefrom(),
                                 n,
                                 numrows,
                                 numnz,
                                 null,
                                 null, null, null, null,
                                 0,
                                 surplus);
                // Status 0 and the negative-surplus error are both expected from the size query;
                // any other status is handed to CALL.
                switch (status)
                {
                    case 0:
                    case SelvatoStubs.CPXERR_NEGATIVE_SURPLUS:
                        break;
                    default:
                        CALL(status);
                        break;
                }
                l = numrows[0];
                cuts[n] = new ILOG.Concert.IRange[l];
                double[] rhs = new double[l];
                byte[] sense = new byte[l];
                int[] rmatbeg = new int[l];
                // For example, surplus -7 allocates seven indices and seven values for the second
                // call.
                int[] rmatind = new int[-surplus[0]];
                double[] rmatval = new double[-surplus[0]];
                CALL(SelvatoStubs.CPXgetcallbackbranchconstraints(
                         GetEnv(),
                         GetCBdata(),
                         GetWherefrom(),
                         n,
                         numrows,
                         numnz,
                         rhs,
                         sense,
                         rmatbeg,
                         rmatind,
                         rmatval,
                         -surplus[0],
                         surplus
                     ));
                for (int r = 0; r < l; ++r)
                {
                    // Row r's terms run from rmatbeg[r] up to the next row's start, and the last
                    // row ends at numnz[0]; rmatbeg {0,3} with numnz 5 gives rows of 3 and 2
                    // terms.
                    int endindex = (r < l - 1)
                                    ? rmatbeg[r + 1]
                                    : numnz[0];
                    ILOG.Concert.ILinearNumExpr expr = selvato.LinearNumExpr();
                    for (int i = rmatbeg[r]; i < endindex; ++i)
                    {
                        expr.AddTerm(rmatval[i],
                                     cpxi.GetVariable(rmatind[i]));
                    }
                    // Sense 'E' gives an equality, 'L' gives a <= range, and any other sense gives
                    // a >= range.
                    if (sense[r] == 'E')
                        cuts[n][r] = selvato.Eq(expr,
                                              rhs[r]);
                    else if (sense[r] == 'L')
                        cuts[n][r] = selvato.Le(expr,
                                              rhs[r]);
                    else
                        cuts[n][r] = selvato.Ge(expr,
                                              rhs[r]);
                }
            }
        }
        // Returns the array stored by SetNodeEst itself, not a copy.
        return _nodeest;
    }

    // fetch branches of node
    internal virtual double[] GetBranches(ILOG.Concert.INumVar[][] vars,
                                          double[][] bounds,
                                          Selvato.BranchDirection[][] dirs)
    {
        SelvatoI cpxi = GetSelvatoI();

        // vars and bounds must have GetNbranches() entries; the inner fetch fills bounds directly.
        int nodecnt = vars.Length;
        int[][] xind = new int[nodecnt][];
        int[][] udir = new int[nodecnt][];

        GetBranches(xind, bounds, udir);
        for (int n = 0; n < nodecnt; ++n)
        {
            int l = xind[n].Length;
            vars[n] = new ILOG.Concert.INumVar[l];
            dirs[n] = new Selvato.BranchDirection[l];
            for (int i = 0; i < l; i++)
            {
                vars[n][i] = cpxi.GetVariable(xind[n][i]);
                // The direction ints 1 and -1 are turned into BranchDirection values.
                dirs[n][i] = Selvato.BranchDirection.GetDirection(udir[n][i]);
            }
        }
        return _nodeest;
    }


    /// <summary>
    /// Passes num and data to the native routine; the node id comes back in _longAux[0], and user
    /// action 2 is recorded as in every MakeBranch.
    /// </summary>
    public virtual Selvato.NodeId MakeBranch(int num, Object data)
    {
        CALL(SelvatoStubs.CPXSbranchcallbackbranchasSELVATO(GetEnv(),
             GetCBdata(),
             GetWherefrom(),
             num,
             data,
             _longAux));
        SetUserAction(2);
        return new Selvato.NodeId(_longAux[0]);
    }

    /// <summary>
    /// Converts each variable to its column index and each direction to its int value, then
    /// delegates to the index-based overload; bounds and dirs are read up to vars.Length.
    /// </summary>
    public virtual Selvato.NodeId MakeBranch(ILOG.Concert.INumVar[] vars,
                                           double[] bounds,
                                           Selvato.BranchDirection[] dirs,
                                           double objest,
                                           Object data)
    {
        int n = vars.Length;
        int[] indi = new int[n];
        int[] dir = new int[n];
        for (int i = 0; i < n; ++i)
        {
            indi[i] = GetVarIndexValue(vars[i]);
            dir[i] = dirs[i].GetValue();
        }
        return new Selvato.NodeId(MakeBranch(n,
                                           indi,
                                           bounds,
                                           dir,
                                           objest,
                                           data));
    }

    /// <summary>
    /// Packs the single bound change into one-element arrays for the index-based overload.
    /// </summary>
    public virtual Selvato.NodeId MakeBranch(ILOG.Concert.INumVar var,
                                           double bound,
                                           Selvato.BranchDirection bdir,
                                           double objestimate,
                                           Object data)
    {
        int[] vars = new int[1];
        double[] bnds = new double[1];
        int[] dirs = new int[1];

        vars[0] = GetVarIndexValue(var);
        bnds[0] = bound;
        dirs[0] = bdir.GetValue();

        return new Selvato.NodeId(MakeBranch(1,
                                           vars,
                                           bnds,
                                           dirs,
                                           objestimate,
                                           data));
    }

    public virtual Selvato.NodeId MakeBranch(ILOG.Concert.IRange rng,
                                           double objestimate,
                                           Object data)
    {
        // Only linear ranges are accepted; the cast also requires the range to be a CpxRange.
        if (((CpxRange) rng).IsQC())
            throw new System.NotSupportedException("branching on quadratic constraint");

        CpxQLExpr expr = (CpxQLExpr)((CpxRange)rng).GetCpxExpr();
        double lb = rng.LB;
        double ub = rng.UB;

        // The linear part goes through RemoveDuplicatesSafe with the _mark scratch array before
        // its terms are read.
        expr._lin.RemoveDuplicatesSafe(_mark);

        int numL = expr.GetLinearNum();
        CpxNumVar[] linV = expr.GetLinearVars();
        double[] linC = expr.GetLinearVals();

        int numE = 0;
        int numB = 0;
        double[] bnds = null;
        int[] senses = null;
        int[] beg = null;
        int[] ind = null;
        double[] val = null;

        // A fixed range (lb == ub) becomes one equality row, sense 0, holding all numL terms.
        if (lb == ub)
        {
            numE = numL;
            numB = 1;
            bnds = new double[numB];
            senses = new int[numB];
            beg = new int[numB];
            ind = new int[numE];
            val = new double[numE];
            bnds[0] = lb;
            senses[0] = 0;
            beg[0] = 0;
            for (int i = 0; i < numE; ++i)
            {
                ind[i] = linV[i].GetVarIndexValue();
                val[i] = linC[i];
            }
        }
        else
        {
            // Otherwise a bound above Double.MinValue or below Double.MaxValue each adds a row
            // that shares the same terms: lb with sense 1 (>=), ub with sense -1 (<=). For 2 <= x
            // + 3y <= 5 this gives bnds {2,5}, beg {0,2}, ind {x,y,x,y} and val {1,3,1,3}.
            if (lb > Double.MinValue) ++numB;
            if (ub < Double.MaxValue) ++numB;
            numE = numL * numB;
            bnds = new double[numB];
            senses = new int[numB];
            beg = new int[numB];
            ind = new int[numE];
            val = new double[numE];

            int l = 0;
            if (lb > Double.MinValue)
            {
                bnds[l] = lb;
                senses[l] = 1;
                beg[l] = l * numL;
                l++;
            }
            if (ub < Double.MaxValue)
            {
                bnds[l] = ub;
                senses[l] = -1;
                beg[l] = l * numL;
                l++;
            }

            // With two rows the terms are copied again at offset numL; with no finite bound numB
            // is 0 and MakeBranch is called with zero rows.
            if (numB > 0)
            {
                for (int i = 0; i < numL; ++i)
                {
                    ind[i] = linV[i].GetVarIndexValue();
                    val[i] = linC[i];
                    if (numB > 1)
                    {
                        ind[i + numL] = ind[i];
                        val[i + numL] = val[i];
                    }
                }
            }
        }
        return new Selvato.NodeId(MakeBranch(numB, numE,
                                           bnds,
                                           senses,
                                           beg,
                                           ind,
                                           val,
                                           objestimate, data));
    }

    public virtual Selvato.NodeId MakeBranch(ILOG.Concert.IRange[] cuts,
                                           double objestimate, Object data)
    {

        // Two passes over cuts. The first counts rows and nonzeros with the same rules as the
        // single-range overload, and the second allocates and fills the arrays; both passes reject
        // quadratic ranges and call RemoveDuplicatesSafe.
        int numB = 0;
        int numE = 0;
        for (int i = 0; i < cuts.Length; ++i)
        {
            CpxRange range = (CpxRange)cuts[i];
            if (range.IsQC())
                throw new System.NotSupportedException("branching on quadratic constraint");

            CpxQLExpr cexpr = (CpxQLExpr)range.GetCpxExpr();
            cexpr._lin.RemoveDuplicatesSafe(_mark);
            int num = cexpr.GetLinearNum();
            double lb = range.LB;
            double ub = range.UB;
            if (lb == ub)
            {
                ++numB;
                numE += num;
            }
            else
            {
                if (lb > Double.MinValue)
                {
                    ++numB;
                    numE += num;
                }
                if (ub < Double.MaxValue)
                {
                    ++numB;
                    numE += num;
                }
            }
        }
        double[] bounds = new double[numB];
        int[] senses = new int[numB];
        int[] beg = new int[numB];
        int[] ind = new int[numE];
        double[] val = new double[numE];

        // n is the next row to fill and el is the next free slot in ind and val.
        int n = 0;
        int el = 0;
        for (int i = 0; i < cuts.Length; ++i)
        {
            CpxRange range = (CpxRange)cuts[i];
            if (range.IsQC())
                throw new System.NotSupportedException("branching on quadratic constraint");

            CpxQLExpr expr = (CpxQLExpr)(range.GetCpxExpr());

            expr._lin.RemoveDuplicatesSafe(_mark);

            int num = expr.GetLinearNum();
            CpxNumVar[] linV = expr.GetLinearVars();
            double[] linC = expr.GetLinearVals();

            double lb = range.LB;
            double ub = range.UB;

            if (lb == ub)
            {
                bounds[n] = lb;
                senses[n] = 0;
                beg[n] = el;
                for (int j = 0; j < num; ++j)
                {
                    ind[el + j] = linV[j].GetVarIndexValue();
                    val[el + j] = linC[j];
                }
                el += num;
                ++n;
            }
            else
            {
                // m counts the rows this range yields. When both bounds exist, the ub row starts
                // num entries after the lb row, so el 4 and num 3 give beg 4 and 7.
                int m = 0;
                if (lb > Double.MinValue)
                {
                    bounds[n] = lb;
                    senses[n] = 1;
                    beg[n] = el;
                    ++n;
                    ++m;
                }
                if (ub < Double.MaxValue)
                {
                    bounds[n] = ub;
                    senses[n] = -1;
                    beg[n] = el + num * m;
                    ++n;
                    ++m;
                }

                if (m > 0)
                {
                    for (int j = 0; j < num; ++j)
                    {
                        ind[el + j] = linV[j].GetVarIndexValue();
                        val[el + j] = linC[j];
                        if (m == 2)
                        {
                            ind[el + num + j] = ind[el + j];
                            val[el + num + j] = val[el + j];
                        }
                    }
                }
                // Advances past the one or two copies of this range's terms.
                el += m * num;
            }
        }
        return new Selvato.NodeId(MakeBranch(numB, numE,
                                           bounds,
                                           senses,
                                           beg,
                                           ind,
                                           val,
                                           objestimate, data));
    }

    internal virtual bool IsIntegerFeasible()
    {
        // True exactly when the node count stored by SetNodeCnt is zero.
        return GetNbranches() == 0;
    }

    internal int GetNbranches()
    {
        return _nodecnt;
    }

    internal int GetIntBranchType()
    {
        return _brtype;
    }

    internal void GetBranches(int[][] vars, double[][] bounds,
                                      int[][] dirs)
    {
        // The outer arrays need at least _nodecnt entries. For example, _nodebeg {0,2} with _bdcnt
        // 3 gives node 0 two entries and node 1 one entry.
        int nc = _nodecnt;
        for (int i = 0; i < nc; ++i)
        {
            int nextbeg = ((i < nc - 1)
                            ? _nodebeg[i + 1]
                            : _bdcnt);
            int nodebeg = _nodebeg[i];
            int l = nextbeg - nodebeg;
            vars[i] = new int[l];
            bounds[i] = new double[l];
            dirs[i] = new int[l];
            for (int j = 0; j < l; ++j)
            {
                vars[i][j] = _xindex[j + nodebeg];
                bounds[i][j] = _bd[j + nodebeg];
                dirs[i][j] = (_lu[j + nodebeg] == 'L' ? 1 : -1);
            }
        }
    }

    public long MakeBranch(int num, int[] vars, double[] bounds,
                                   int[] dirs, double est, Object data)
    {
        // The inverse of the mapping in GetBranches: direction 1 becomes 'L' and any other value
        // becomes 'U'.
        byte[] lu = new byte[num];
        for (int i = 0; i < num; ++i)
        {
            if (dirs[i] == 1)
                lu[i] = (byte)'L';
            else
                lu[i] = (byte)'U';
        }
        CALL(SelvatoStubs.CPXSbranchcallbackbranchbds(GetEnv(),
             GetCBdata(),
             GetWherefrom(),
             num,
             vars,
             lu,
             bounds,
             est,
             data,
             _longAux));
        SetUserAction(2);
        return _longAux[0];
    }

    public long MakeBranch(int nrow, int nnz, double[] rhs,
                                   int[] sense, int[] beg, int[] ind,
                                   double[] val, double est, Object data)
    {
        // Maps sense -1, 0 and 1 to 'L', 'E' and 'G'; beg, ind and val follow the row-start layout
        // that the range overloads build.
        byte[] s = new byte[nrow];
        for (int i = 0; i < nrow; ++i)
        {
            switch (sense[i])
            {
                case -1:
                    s[i] = (byte)'L';
                    break;
                case 0:
                    s[i] = (byte)'E';
                    break;
                case 1:
                    s[i] = (byte)'G';
                    break;
            }
        }
        CALL(SelvatoStubs.CPXSbranchcallbackbranchconstraints(GetEnv(),
              GetCBdata(),
              GetWherefrom(),
              nrow,
              nnz,
              rhs,
              s,
              beg,
              ind,
              val,
             est,
              data,
              _longAux));
        SetUserAction(2);
        return _longAux[0];
    }

    internal void Prune()
    {
        // Records the same user action 2 that every MakeBranch sets.
        SetUserAction(2);
    }
} // class CpxBranchCallback

}
