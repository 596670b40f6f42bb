/*
 * Implements the basis, start-point, sensitivity, conflict, goal-search and file input/output
 * operations of SelvatoI on top of the native CPX functions bound to the shared _env and _lp
 * handles. Most query methods fetch a dense array for every row or column from the native side and
 * then pick out the entries for the caller's objects, using each object's stored index. Native
 * status codes pass through CALL, which turns them into exceptions. Goal search temporarily
 * replaces the callbacks held in _cb and restores them when the solve ends. Branching order data
 * lives in _ord and is pushed to or pulled from the native model around order file operations.
 */
namespace ILOG.SELVATO {
using System;


using System.Threading;

using System.Collections;

using ILOG.Concert;

public partial class SelvatoI : SelvatoStubs
{
    //--------------------------------------------------------------
    // BASIS METHODS

    public virtual Selvato.BasisStatus[] GetColumnBasis(SelvatoIndex[] ind,
            int start, int num) {
        // The full column status array is fetched once, so each requested column is a lookup by
        // its model index. Results are written from r[0], while inputs are read from ind[start]
        // onward.
        int nvars = GetNcols();
        int[] bks = new int[nvars];
        _getBase(bks, null);
        Selvato.BasisStatus[] r = new Selvato.BasisStatus[num];
        for ( int i = 0; i < num; ++i ) {
            // Any native status outside the four known codes maps to NotABasicStatus rather than
            // throwing.
            switch(bks[ind[i+start].GetIndex()]) {
            case CPX_AT_LOWER:
                r[i] = Selvato.BasisStatus.AtLower;
                break;
            case CPX_BASIC:
                r[i] = Selvato.BasisStatus.Basic;
                break;
            case CPX_AT_UPPER:
                r[i] = Selvato.BasisStatus.AtUpper;
                break;
            case CPX_FREE_SUPER:
                r[i] = Selvato.BasisStatus.FreeOrSuperbasic;
                break;
            default:
                r[i] = Selvato.BasisStatus.NotABasicStatus;
                break;
            }
        }
        return r;
    }

    /// <summary>
    /// Fetches the status of every row and returns the one for ind. The column array passed to
    /// _getBase is null, so no column statuses are read.
    /// </summary>
    public virtual Selvato.BasisStatus GetRowBasis(SelvatoIndex ind) {
        int ncons = GetNrows();
        int[] bks = new int[ncons];
        _getBase(null, bks);
        switch (bks[ind.GetIndex()]) {
        case CPX_AT_LOWER:
            return Selvato.BasisStatus.AtLower;
        case CPX_BASIC:
            return Selvato.BasisStatus.Basic;
        case CPX_AT_UPPER:
            return Selvato.BasisStatus.AtUpper;
        case CPX_FREE_SUPER:
            return Selvato.BasisStatus.FreeOrSuperbasic;
        default:
            return Selvato.BasisStatus.NotABasicStatus;
        }
    }

    /// <summary>
    /// Works like GetColumnBasis but for rows, reading each row's index from the CpxRange. For
    /// start=2 and num=3, ind[2], ind[3] and ind[4] fill r[0], r[1] and r[2].
    /// </summary>
    public virtual Selvato.BasisStatus[] GetRowBasis(CpxRange[] ind,
            int start,
            int num) {
        int ncons = GetNrows();
        int[] bks = new int[ncons];
        _getBase(null, bks);
        Selvato.BasisStatus[] r = new Selvato.BasisStatus[num];
        for ( int i = 0; i < num; ++i ) {
            switch(bks[ind[i+start].GetIndexValue()]) {
            case CPX_AT_LOWER:
                r[i] = Selvato.BasisStatus.AtLower;
                break;
            case CPX_BASIC:
                r[i] = Selvato.BasisStatus.Basic;
                break;
            case CPX_AT_UPPER:
                r[i] = Selvato.BasisStatus.AtUpper;
                break;
            case CPX_FREE_SUPER:
                r[i] = Selvato.BasisStatus.FreeOrSuperbasic;
                break;
            default:
                r[i] = Selvato.BasisStatus.NotABasicStatus;
                break;
            }
        }
        return r;
    }

    public virtual void SetBasis(SelvatoIndex[] cind,
            Selvato.BasisStatus[] cstat,
            int cstart,
            int cnum,
            SelvatoIndex[] rind,
            Selvato.BasisStatus[] rstat,
            int rstart,
            int rnum) {
        int nvars = GetNcols();
        int ncons = GetNrows();
        int[] cbase = new int[nvars];
        int[] rbase = new int[ncons];
        // The current basis is the starting point, so statuses the caller does not mention keep
        // their values. If it cannot be read, every row is set basic and every column at its lower
        // bound before the overrides are applied.
        if ( CPXgetbase(_env, _lp, cbase, rbase) != 0 ) {
            for ( int i = 0; i < ncons; ++i ) rbase[i] = CPX_BASIC;
            for ( int i = 0; i < nvars; ++i ) cbase[i] = CPX_AT_LOWER;
        }
        int end = cstart+cnum;
        for ( int i = cstart; i < end; ++i ) {
            // Each entry overwrites the status at the column's model index. A column listed twice
            // keeps the status from its later entry.
            cbase[cind[i].GetIndex()] = cstat[i]._stat;
        }
        end = rstart+rnum;
        for ( int i = rstart; i < end; ++i ) {
            rbase[rind[i].GetIndex()] = rstat[i]._stat;
        }
        // The whole merged basis is installed in a single call.
        _setBase(cbase, rbase);
    }

    internal virtual void SetStart(double[] x,
            double[] dj,
            INumVar[] vars,
            int vstart,
            int vnum,
            double[] slack,
            double[] pi,
            IRange[] rng,
            int rstart,
            int rnum) {
        // vi and ri are sized to the last position used, not to the count. This keeps vi[i]
        // aligned with vars[i], since _copyStart is given vstart and vnum and reads from that
        // offset.
        int vlast = vstart + vnum;
        int[] vi = new int[vlast];
        for ( int i = vstart; i < vlast; ++i ) {
            // The cast requires every variable in the range to be a CpxNumVar.
            vi[i] = ((CpxNumVar)vars[i]).GetVarIndexValue();
        }
        int rlast = rstart + rnum;
        int[] ri = new int[rlast];
        for ( int i = rstart; i < rlast; ++i ) {
            ri[i] = ((CpxRange)rng[i]).GetIndexValue();
        }
        _copyStart(x, dj, vi, vstart, vnum,
                   slack, pi, ri, rstart, rnum);
    }

    //--------------------------------------------------------------
    // MIP Start

    public virtual int AddMIPStart(INumVar[] vars,
                                   double[] values,
                                   int vstart,
                                   int vnum,
                                   Selvato.MIPStartEffort effort,
                                   String name)
    {
        // The count is read before the add. Because the new start goes after the existing ones,
        // this count is the index it gets, and that is what the method returns.
        int nummst = GetNMIPStarts();
        double[] vals = new double[vnum];
        int[] ind = new int[vnum];
        // One start is added, so its nonzeros begin at offset 0 and it has one effort level.
        int[] begin = new int[1]{0};
        int[] effortlevel = new int[1]{ effort._value };
        // The caller's slice starting at vstart is copied into zero-based arrays for the native
        // call.
        for (int i = 0; i < vnum; i++) {
            ind[i]   = ((CpxNumVar)vars[vstart+i]).GetVarIndexValue();
            vals[i]  = values[vstart+i];
        }
        // The native call gets a name array only when a name is given. Otherwise null is passed.
        if (name != null) {
            String[] names = new String[1] {name};
            CALL( CPXaddmipstarts(_env, _lp, 1, vnum,
                                  begin, ind, vals,
                                  effortlevel, names) );
        }
        else {
            CALL( CPXaddmipstarts(_env, _lp, 1, vnum,
                                  begin, ind, vals,
                                  effortlevel, null) );
        }
        return nummst;
    }
    public virtual void ChangeMIPStart(int mipstartindex,
                                       INumVar[] vars,
                                       double[] values,
                                       int vstart,
                                       int vnum)
    {
        // Changes the entries of one existing start without passing an effort array. The
        // single-element effs array, zero by default, serves as the begin offsets of that one
        // start.
        double[] vals = new double[vnum];
        int[] ind = new int[vnum];
        int[] effs = new int[1];
        int[] mstart = new int[] {mipstartindex};
        for (int i = 0; i < vnum; i++) {
            ind[i]   = ((CpxNumVar)vars[vstart+i]).GetVarIndexValue();
            vals[i]  = values[vstart+i];
        }
        CALL( CPXchgmipstarts(_env, _lp, 1, mstart, vnum, effs, ind, vals, null) );
    }

    public virtual void ChangeMIPStart(int mipstartindex,
                                       INumVar[] vars,
                                       double[] values,
                                       int vstart,
                                       int vnum,
                                       Selvato.MIPStartEffort effort)
    {
        // Same as the overload above, but it also sets the effort level, passing a zero begin
        // array and a one-element effort array.
        double[] vals = new double[vnum];
        int[] ind = new int[vnum];
        int[] begin = new int[1];
        int[] effs = new int[1] {effort._value};
        int[] mstart = new int[] {mipstartindex};
        for (int i = 0; i < vnum; i++) {
            ind[i]   = ((CpxNumVar)vars[vstart+i]).GetVarIndexValue();
            vals[i]  = values[vstart+i];
        }
        CALL( CPXchgmipstarts(_env, _lp, 1, mstart, vnum, begin, ind, vals, effs) );
    }


    public virtual void DeleteMIPStarts(int first, int num) {
        // last is an inclusive bound and is clamped to the final existing start. With 5 starts,
        // first=3 and num=10, last becomes 4, so starts 3 and 4 are deleted.
        int last = first+num-1;
        if (last >= GetNMIPStarts())
            last = GetNMIPStarts()-1;
        CALL( CPXdelmipstarts(_env, _lp, first, last) );
    }

    public virtual int GetNMIPStarts()
    {
        return CPXgetnummipstarts(_env, _lp);
    }

    public virtual String GetMIPStartName(int mipstartindex)
    {
        int[] surplus = new int[1];
        // Asks for the inclusive range [mipstartindex, mipstartindex] and returns the single name
        // produced.
        return CPXgetmipstartname(_env, _lp, mipstartindex, mipstartindex, surplus)[0];
    }

    public virtual int GetMIPStartIndex(String name)
    {
        int[] pos = new int[1];
        CALL( CPXgetmipstartindex(_env, _lp, name, pos));
        return pos[0];
    }

    public virtual Selvato.MIPStartEffort GetMIPStart(int mipstartindex, SelvatoIndex[] vars, double[] vals, bool[] isset) 
    {
        int[] cnt = new int[1];
        int[] surp = new int[1];
        int[] effortlevel = new int[1];
        // The first call passes no buffers and zero space, only to learn the size. Its status is
        // not checked, and the negated surplus is used as the number of entries to allocate.
        CPXgetmipstarts(_env, _lp, cnt, null, null, null, null, 0, surp, mipstartindex, mipstartindex);
        
        int[] begin = new int[1];
        double[] vals2 = new double[-surp[0]];
        int[] ind = new int[-surp[0]];
        // The second call fills buffers of exactly that size and also reads the effort level.
        CALL( CPXgetmipstarts(_env, _lp, cnt, begin, ind, vals2, effortlevel, ind.Length, surp, mipstartindex, mipstartindex) );

        // The sparse start is spread into dense arrays indexed by column. isset2 records which
        // columns the start actually sets, so a stored value of zero can be told apart from an
        // absent one.
        int crange = GetNcols();
        double[] vars2 = new double[crange];
        bool[] isset2 = new bool[crange];
        for (int i = 0; i < crange; i++)
            isset2[i] = false;

        for (int i = 0; i < cnt[0]; i++) {
            vars2[ind[i]]  = vals2[i];
            isset2[ind[i]] = true;
        }

        // vals must be at least as long as vars. For example, if the start sets columns 2 and 5
        // and vars holds columns 5 and 3, vals becomes [value of column 5, 0] and isset becomes
        // [true, false]. A variable with a negative index is reported as unset.
        if (vars != null) {
            for (int i = 0; i < vars.Length; i++) {
                int vindex = vars[i].GetIndex();
                if ((vindex >= 0) && isset2[vindex]) {
                    vals[i] = vars2[vindex];
                    if (isset != null)
                        isset[i] = true;
                }
                else {
                    vals[i] = 0;
                    if (isset != null)
                        isset[i] = false;
                }
            }
        }
                    
        // Native effort codes 0 to 5 map to the enum values in order. Any other code raises an
        // exception.
        switch (effortlevel[0]) {
            case 0 : return Selvato.MIPStartEffort.Auto;
            case 1 : return Selvato.MIPStartEffort.CheckFeas;
            case 2 : return Selvato.MIPStartEffort.SolveFixed;
            case 3 : return Selvato.MIPStartEffort.SolveMIP;
            case 4 : return Selvato.MIPStartEffort.Repair;
            case 5 : return Selvato.MIPStartEffort.NoCheck;
            default: throw new ILOG.Concert.Exception("Unexpected effort level!");
        }

    }

    internal virtual MIPStartInfo GetMIPStartInfo(int mipstartindex) 
    {
        int[] cnt = new int[1];
        int[] surp = new int[1];
        // Uses the same two-pass pattern as GetMIPStart: a size query whose status is unchecked,
        // then a fetch into a MIPStartInfo of the reported size. surp2 takes the begin offset, and
        // the effort level is not requested.
        CPXgetmipstarts(_env, _lp, cnt, null, null, null, null, 0, surp, mipstartindex, mipstartindex);

        int[] surp2 = new int[1];
        MIPStartInfo mst = new MIPStartInfo(-surp[0]);
        CALL( CPXgetmipstarts(_env, _lp, cnt, surp2, mst.ind, mst.val, null, mst.GetLength(), surp, mipstartindex, mipstartindex) );

        return mst;
    }


    public virtual INumVar[] GetMIPStartVars(int mipstartindex)
    {
        MIPStartInfo mst = GetMIPStartInfo(mipstartindex);
        INumVar[] vars = new INumVar[mst.GetLength()];
        for (int i = 0; i < mst.GetLength(); i++) {
            // Each stored column index is turned back into its variable through _cols, keeping the
            // start's own entry order.
            vars[i] = (INumVar) _cols.GetObject(mst.ind[i]);
        }
        return vars;
    }


    public virtual double[] GetMIPStartValues(int mipstartindex)
    {
        // Values come back in the same order as GetMIPStartVars returns the variables, as both
        // read one MIPStartInfo layout.
        return GetMIPStartInfo(mipstartindex).val;
    }
 
    //--------------------------------------------------------------
    // SENSITIVITY METHODS

    public virtual void GetRangeSA(double[] lblower,
                                   double[] lbupper,
                                   double[] ublower,
                                   double[] ubupper,
                                   CpxRange[] row,
                                   int start,
                                   int num)
    {
        int ncons = GetNrows();
        double[] lbloa = new double[ncons];
        double[] lbupa = new double[ncons];
        double[] ublob = new double[ncons];
        double[] ubupb = new double[ncons];
        // Sensitivity ranges are computed for all rows from 0 to ncons-1 in one call, then copied
        // out for the requested rows.
        _rangesa(0, ncons-1, lbloa, lbupa, ublob, ubupb);
        int last = start+num;
        // Any output array may be null, and its quantity is then skipped. Non-null outputs are
        // filled from position 0, for the num rows starting at row[start].
        if ( lblower != null ) {
            for ( int i = start; i < last; ++i ) {
                lblower[i-start] = lbloa[row[i].GetIndexValue()];
            }
        }
        if ( lbupper != null ) {
            for ( int i = start; i < last; ++i ) {
                lbupper[i-start] = lbupa[row[i].GetIndexValue()];
            }
        }
        if ( ublower != null ) {
            for ( int i = start; i < last; ++i ) {
                ublower[i-start] = ublob[row[i].GetIndexValue()];
            }
        }
        if ( ubupper != null ) {
            for ( int i = start; i < last; ++i ) {
                ubupper[i-start] = ubupb[row[i].GetIndexValue()];
            }
        }
    }

    public virtual void GetRHSSA(double[] lower,
                                 double[] upper,
                                 CpxRange[] row,
                                 int start,
                                 int num)
    {
        int ncons = GetNrows();
        double[] rhsloa = new double[ncons];
        double[] rhsupa = new double[ncons];
        // Gets right-hand-side ranges for all rows and then copies out the requested ones. The
        // copying follows the same rules as GetRangeSA.
        _rhssa(0, ncons-1, rhsloa, rhsupa);
        int last = start+num;
        if ( lower != null ) {
            for ( int i = start; i < last; ++i ) {
                lower[i-start] = rhsloa[row[i].GetIndexValue()];
            }
        }
        if ( upper != null ) {
            for ( int i = start; i < last; ++i ) {
                upper[i-start] = rhsupa[row[i].GetIndexValue()];
            }
        }
    }

    public virtual void GetBoundSA(double[] lblower,
                                   double[] lbupper,
                                   double[] ublower,
                                   double[] ubupper,
                                   SelvatoIndex[] col,
                                   int start,
                                   int num) {
        int nvars = GetNcols();
        double[] lbloa = new double[nvars];
        double[] lbupa = new double[nvars];
        double[] ublob = new double[nvars];
        double[] ubupb = new double[nvars];
        // Gets bound ranges for all columns in one call and then copies out the requested columns,
        // skipping null outputs.
        _boundsa(0, nvars-1, lbloa, lbupa, ublob, ubupb);
        int last = start+num;
        if ( lblower != null ) {
            for ( int i = start; i < last; ++i ) {
                lblower[i-start] = lbloa[col[i].GetIndex()];
            }
        }
        if ( ublower != null ) {
            for ( int i = start; i < last; ++i ) {
                ublower[i-start] = ublob[col[i].GetIndex()];
            }
        }
        if ( lbupper != null ) {
            for ( int i = start; i < last; ++i ) {
                lbupper[i-start] = lbupa[col[i].GetIndex()];
            }
        }
        if ( ubupper != null ) {
            for ( int i = start; i < last; ++i ) {
                ubupper[i-start] = ubupb[col[i].GetIndex()];
            }
        }
    }

    public virtual void GetObjSA(double[] lower,
                                 double[] upper,
                                 SelvatoIndex[] col,
                                 int start,
                                 int num) {
        int nvars = GetNcols();
        double[] objloa = new double[nvars];
        double[] objupa = new double[nvars];
        // Gets objective coefficient ranges for all columns and then copies out the requested
        // ones, filling from position 0.
        _objsa(0, nvars-1, objloa, objupa);
        int last = start+num;
        if ( lower != null ) {
            for ( int i = start; i < last; ++i ) {
                lower[i-start] = objloa[col[i].GetIndex()];
            }
        }
        if ( upper != null ) {
            for ( int i = start; i < last; ++i ) {
                upper[i-start] = objupa[col[i].GetIndex()];
            }
        }
    }
    
    //######################################################################
    // feasopt
    //######################################################################

    internal virtual bool IsSoln() {
        // Returns true only for the fixed set of status codes listed below and false for any other
        // status.
        int stat = CPXgetstat(_env, _lp);
        switch ( stat ) {
        case 1:
        case 5:
        case 6:
        case 41:
        case 23:
        case 127:
        case 15:
        case 14:
        case 17:
        case 16:
        case 19:
        case 18:
        case 12:
        case 101:
        case 102:
        case 115:
        case 105:
        case 107:
        case 131:
        case 109:
        case 111:
        case 113:
        case 126:
        case 121:
        case 120:
        case 123:
        case 122:
        case 125:
        case 124:
        case 116:
            return true;
        default:
            return false;
        }
    }

    public virtual bool FeasOpt(IConstraint[] cts, double[] prios) {
        // The handle runs the relaxation from Start through Stop, and its result is returned.
        // Finit runs in finally, so the handle is released even if Start or Stop throws.
        FeasoptExtHandle h = new FeasoptExtHandle(this);
        try {
            h.Start(cts, prios);
            return h.Stop();
        }
        finally {
            h.Finit();
        }
    }

    internal virtual bool FeasOpt(IRange[] rows,
                                  double[] rnglb, double[] rngub,
                                  INumVar[] cols,
                                  double[] varlb, double[] varub) {
        // Same handle lifecycle as above, but with explicit lower and upper preference values for
        // rows and for variable bounds.
        EFeasoptHandle h = new EFeasoptHandle(this);
        try {
            h.Start(rows, rnglb, rngub, cols, varlb, varub);
            return h.Stop();
        }
        finally {
            h.Finit();
        }
    }

    /// <summary>
    /// Appends one index and one type code per extracted item, so ind and type stay parallel. Items
    /// with a negative index and unindexed general constraints are skipped. An LP matrix is
    /// expanded into one entry per row.
    /// </summary>
    private void FillElement(Object e, IntArray ind, ByteArray type) {
        if ( e is CpxRange ) {
            int iv = ((CpxRange)e).GetIndexValue();
            if ( iv >= 0 ) {
                ind.Add(iv);
                // Quadratic ranges and linear ranges get different type codes.
                if ( ((CpxRange)e).IsQC() )
                    type.Add((byte)4);
                else
                    type.Add((byte)3);
            }
        }
        else if ( e is CpxNumVarBound ) {
            int iv = ((CpxNumVarBound)e).GetCpxVar().GetVarIndexValue();
            if ( iv >= 0 ) {
                ind.Add(iv);
                type.Add((byte)((CpxNumVarBound)e).GetCpxType());
            }
        }
        else if ( e is CpxSOS ) {
            int iv = ((CpxSOS)e).GetIndexValue();
            if ( iv >= 0 ) {
                ind.Add(iv);
                type.Add((byte)5);
            }
        }
        else if ( e is CpxGC ) {
            if ( ((CpxGC)e).GetGCIndex() != null ) {
                ind.Add(((CpxGC)e).GetGCIndex().GetValue());
                type.Add((byte)((CpxGC)e).GetGCExtractedType());
            }
        }
        else if ( e is CpxLPMatrix ) {
            CpxLPMatrix m = (CpxLPMatrix)e;
            int nr = m.GetNrows();
            for ( int i = 0; i < nr; ++i ) {
                FillElement(m._row[i], ind, type);
            }
        }
    }

    private void FillGroup(Object e, IntArray ind, ByteArray type) {
        // A CpxAnd whose GetSelvatoI is not this instance is flattened recursively. Any other
        // object, including such a group that belongs to this instance, is passed to FillElement
        // as one element.
        if ( e is CpxAnd && ((CpxAnd)e).GetSelvatoI() != this ) {
            IEnumerator it = ((CpxAnd)e).GetEnumerator();
            while ( it.MoveNext() ) {
                FillGroup((CpxExtractable)it.Current, ind, type);
            }
        }
        else FillElement(e, ind, type);
    }
    
    internal virtual bool RefineConflict(IConstraint[] cons, double[] prios) {
        // The arrays must match in length, because each constraint is paired with the preference
        // at the same position.
        if (cons.Length != prios.Length) throw new ILOG.Concert.Exception("IloSelvato.refineConflict : constraint and preference arrays must have the same size.");
        return RefineConflict(cons, prios, 0, cons.Length);
    }

    internal virtual bool RefineConflict(IConstraint[] cons, double[] prios, int start, int num) {
        // Uses the same Start, Stop and Finit lifecycle as FeasOpt, restricted to the cons and
        // prios slice starting at start.
        RefineConflictHandle h = new RefineConflictHandle(this);
        try {
            h.Start(cons, prios, start, num);
            return h.Stop();
        }
        finally {
            h.Finit();
        }
    }
    
    internal virtual bool RefineMIPStartConflict(int mst, IConstraint[] cons, double[] prios, int start, int num) {
        // Same as RefineConflict, but the refinement is made with respect to the MIP start whose
        // index is mst.
        RefineMIPStartConflictHandle h = new RefineMIPStartConflictHandle(this);
        try {
            h.Start(mst, cons, prios, start, num);
            return h.Stop();
        }
        finally {
            h.Finit();
        }
    }

    internal virtual Selvato.ConflictStatus[] GetConflict(IConstraint[] cts,
                                                        int start, int num) {
        // This call passes no buffers, and its status goes through CALL, so an error there raises
        // an exception before any per-constraint query.
        CALL(CPXgetconflict(GetEnv(), GetLP(), null, null, null,
                            null, null, null, null));
        Selvato.ConflictStatus[] r = new Selvato.ConflictStatus[num];
        int last = start + num;
        int[] status = new int[1];
        for (int i = start; i < last; ++i) {
            // Each constraint is looked up in _grpMap to find its group index. The status of that
            // single group is then read and converted with ConflictStatus.Make.
            int idx = _grpMap[cts[i]];
            CALL(CPXgetconflictext(GetEnv(), GetLP(), status, idx, idx));
            r[i - start] = Selvato.ConflictStatus.Make(status[0]);
        }
        return r;
    }
    
    public int GetNNZs() {
        return CPXgetnumnz(_env, _lp);
    }
    
    public int GetNNZs(int[] rowmark) {
        // rowmark is handed to the native count unchanged to select the rows whose nonzeros are
        // counted.
        return CPXEgetnumrownz(_env, _lp, rowmark);
    }

    public int GetNintVars() {
        return CPXgetnumint(_env,_lp);
    }

    public int GetNbinVars() {
        return CPXgetnumbin(_env,_lp);
    }

    public int GetNsemiContVars() {
        return CPXgetnumsemicont(_env,_lp);
    }

    public int GetNsemiIntVars() {
        return CPXgetnumsemiint(_env,_lp);
    }
    
    public long GetNiterations() {
        // A MIP reports its MIP iteration count. Otherwise the sifting count is used if positive,
        // then the barrier count if positive, and the simplex count last. An LP solved by barrier
        // with 12 barrier iterations and no sifting therefore reports 12.
        if ( IsMIP() ) return CPXSgetmipitcnt(_env, _lp);
        long nitsft = CPXSgetsiftitcnt(_env, _lp);
        if ( nitsft > 0 ) return nitsft;
        long nitbar = CPXSgetbaritcnt(_env, _lp);
        if ( nitbar > 0 ) return nitbar;
        return CPXSgetitcnt(_env, _lp) ;
    }

    public long GetNbarrierIterations() {
        return CPXSgetbaritcnt(_env, _lp);
    }
    
    public long GetNsiftingIterations() {
        return CPXSgetsiftitcnt(_env, _lp);
    }

    public long GetNsiftingPhaseOneIterations() {
        return CPXSgetsiftphase1cnt(_env, _lp);
    }

    public long GetNphaseOneIterations() {
        return CPXSgetphase1cnt(_env, _lp);
    }
    
    public long GetNcrossDExch() {
        return CPXSgetcrossdexchcnt(_env, _lp);
    }

    public long GetNcrossDPush() {
        return CPXSgetcrossdpushcnt(_env, _lp);
    }

    public long GetNcrossPExch() {
        return CPXSgetcrosspexchcnt(_env, _lp);
    }
    
    public long GetNcrossPPush() {
        return CPXSgetcrossppushcnt(_env, _lp);
    }

    public int GetNdualSuperbasics() {
        return CPXgetdsbcnt(_env, _lp);
    }

    public int GetNprimalSuperbasics() {
        return CPXgetpsbcnt(_env, _lp);
    }
   
    internal virtual CpxLinearNumExpr MakeRay(double[] val) {
        // The ray has one entry per column, position i standing for column i. Zero entries are
        // left out of the expression.
        int nvars = val.Length;
        CpxLinearNumExpr expr = new CpxLinearNumExpr(null, null, 0, 0, 0.0);
        expr.MakeSpace(nvars);
        for ( int i = 0; i < nvars; ++i ) {
            if ( val[i] == 0.0 ) continue;
            expr.AddTerm(val[i], (INumVar) _cols.GetObject(i));
        }
        return expr;
    }
    
    internal virtual CpxLinearNumExpr GetRay() {
        int nvars = GetNcols();
        double[] val = new double[nvars];
        // _getRay fills one value for each column, and MakeRay turns the values into a linear
        // expression.
        _getRay(val);
        return MakeRay(val);
    }
    
    internal virtual ICopyable GetDiverging() {
        int[] i = new int[]{-1};
        int[] j = new int[]{-1};
        CALL( CPXgetijdiv(_env, _lp, i, j) );
        // A column index takes precedence over a row index. If both stay at their initial -1, null
        // is returned.
        if ( j[0] >= 0 ) return _cols.GetObject(j[0]);
        if ( i[0] >= 0 ) return _rows.GetObject(i[0]);
        return null;
    }
    
    internal virtual double DualFarkas(IConstraint[] rng, double[] y) {
        int nrows = GetNrows();
        // If y is null an internal array is used, so only the returned value reaches the caller. A
        // non-null rng receives every row in model order and must have at least nrows entries.
        if ( y == null )  y = new double[nrows];
        double[] feasobj = new double[1];
        _dualFarkas(y, feasobj);
        if ( rng != null ) {
            for ( int i = 0; i < nrows; ++i )
                rng[i] = (IConstraint)_rows.GetObject(i);
        }
        return feasobj[0];
    }

    internal virtual void QpIndefCertificate(INumVar[] vars, double[] x) {
        int nvars = GetNcols();
        // x receives the certificate, and vars gets every column in model order, so both must have
        // room for nvars entries.
        _qpIndefCertificate(x);
        for ( int i = 0; i < nvars; ++i )
            vars[i] = (INumVar)_cols.GetObject(i);
    }

    internal virtual void ProtectVariables(INumVar[] vars,
            int start,
            int num) {
        int end = start + num;
        int[] indices = new int[num];
        int j = 0;
        for ( int i = start; i < end; ++i ) {
            CpxNumVar v = (CpxNumVar)vars[i];
            // A variable that is not in the model has no usable index, and it raises
            // UnknownObjectException before anything is sent to the native side.
            if ( v.GetVarIndex() == null || v.GetVarIndexValue() < 0 )
                throw new Selvato.UnknownObjectException(v);
            indices[j++] = v.GetVarIndexValue();
        }
        // Once the loop finishes, j equals num, so all collected indices are sent in one call.
        CALL(CPXcopyprotected(_env, _lp, j, indices));
    }

    public virtual Selvato.Quality GetQuality(int which, int soln) {
        int[] vi = new int[1];
        int[] ri = new int[1];
        int[] qi = new int[1];
        double[] val = new double[1];
        Selvato.Quality q = new Selvato.Quality();
        // The native call reports at most one offending row, quadratic constraint or variable.
        // They are checked in that order, and the first non-negative index is stored.
        _getQuality(which, vi, ri, qi, val, soln);
        q.var = null;
        q.rng = null;
        if ( ri[0] >= 0 ) q.rng = (CpxRange)_rows.GetObject(ri[0]);
        else if ( qi[0] >= 0 ) q.rng = (CpxRange)_qcs.GetObject(qi[0]);
        else if ( vi[0] >= 0 ) q.var = (CpxNumVar)_cols.GetObject(vi[0]);
        q.value = val[0];
        return q;
    }

    internal void SetPriority(SelvatoIndex col,
                              int        pri) {
        // The priority and direction accessors below all delegate to _ord. They change only its
        // stored data, which reaches the native model when _ord.Install is called.
        _ord.SetPriority(col, pri);
    }

    internal void SetPriorities(SelvatoIndex[] col,
                                int[]        pri,
                                int          start,
                                int          num) {
        _ord.SetPriorities(col, pri, start, num);
    }
    
    internal void SetDirection(SelvatoIndex col,
                               int        dir) {
        _ord.SetDirection(col, dir);
    }
    
    internal void SetDirections(SelvatoIndex[] col,
                                int[]        dir,
                                int          start,
                                int          num) {
        _ord.SetDirections(col, dir, start, num);
    }

    internal int GetPriority(SelvatoIndex col) {
        return _ord.GetPriority(col);
    }
    
    internal int GetDirection(SelvatoIndex col) {
        return _ord.GetDirection(col);
    }

    internal void GetPriorities(int[] pri,  SelvatoIndex[] col,
                                int   start,
                                int   num) {
        _ord.GetPriorities(col, pri, start, num);
    }

    internal void GetDirections(int[] dir,  SelvatoIndex[] col,
                                int   start,
                                int   num) {
        _ord.GetDirections(col, dir, start, num);
    }

    public virtual void CopyOrder(int[] ind, int[] pri, int[] dir) {
        // Passes the index, priority and direction arrays to the native side directly, without
        // going through _ord.
        _copyOrder(ind, pri, dir);
    }

    internal virtual void WriteOrder(String name) {
        // Names are flushed and _ord is installed first, so the written file includes pending
        // names and order settings.
        FlushNames();
        _ord.Install(this);
        _writeOrder(name);
    }

    internal virtual void WriteConflict(String name) {
        // The same flush and install steps as WriteOrder come before the conflict is written.
        FlushNames();
        _ord.Install(this);
        _writeConflict(name);
    }

    internal virtual void WriteParam(String name) {
        CALL(CPXwriteparam(_env, GetBytes(name)));
    }
    
    internal virtual void WriteBasis(String name) {
        FlushNames();
        CALL(CPXmbasewrite(_env, _lp, GetBytes(name)));
    }
    
    internal virtual void WriteSolution(String name, int soln) 
    {
        FlushNames();
        CALL(CPXsolwritesolnpool(_env, _lp, soln, GetBytes(name)));
    }

    internal virtual void WriteSolutions(String name) 
    {
        FlushNames();
        CALL(CPXsolwritesolnpoolall(_env, _lp, GetBytes(name)));
    }    
    internal virtual void WriteMIPStarts(String name, int first, int num) 
    {
        // The inclusive last index is clamped to the final start, as in DeleteMIPStarts.
        int last = first+num-1;
        int nmstarts = GetNMIPStarts();
        FlushNames();
        if (last >= nmstarts)
            last = nmstarts-1;
        CALL(CPXwritemipstarts(_env, _lp, GetBytes(name), first, last));
    }

    internal virtual void ReadOrder(String name) {
        CALL(CPXreadcopyorder(_env, _lp, GetBytes(name)));
        // After the native model reads the file, _ord.Read copies the order back so that _ord
        // matches it.
        _ord.Read(this);
    }
    
    internal virtual void ReadParam(String name) {
        CALL(CPXreadcopyparam(_env, GetBytes(name)));
    }
    
    internal virtual void ReadBasis(String name) {
        CALL(CPXreadcopybase(_env, _lp, GetBytes(name)));
    }
    
    internal virtual void ReadStartInfo(String name) {
        CALL(CPXreadcopystartinfo(_env, _lp, GetBytes(name)));
    }

    internal virtual void ReadMIPStart(String name) {
        CALL(CPXreadcopymipstarts(_env, _lp, GetBytes(name)));
        int nmstarts = CPXgetnummipstarts(_env, _lp);
        // All starts are read, then every start after the first is deleted, so only start 0
        // remains. With 3 starts in the file, starts 1 to 2 are removed.
        if (nmstarts > 1) {
            CALL(CPXdelmipstarts(_env, _lp, 1, nmstarts-1));
        }
    }

    internal virtual void ReadMIPStarts(String name) {
        CALL(CPXreadcopymipstarts(_env, _lp, GetBytes(name)));
    }

    internal void EnableOutput() {
        IntPtr[] results = new IntPtr[1];
        IntPtr[] warning = new IntPtr[1];
        IntPtr[] error = new IntPtr[1];
        IntPtr[] log = new IntPtr[1];
        // Gets the native handles of the four message channels. Each one is then given a
        // destination function that is bound to this instance.
        CALL(CPXgetchannels(_env, error, warning, results, log));
        CALL(CPXaddfuncdest(_env, results[0], this, new ErrorChannelFunction()));
        CALL(CPXaddfuncdest(_env, warning[0], this, new WarnChannelFunction()));
        CALL(CPXaddfuncdest(_env, error[0], this, new OutChannelFunction()));
        CALL(CPXaddfuncdest(_env, log[0],     this, new OutChannelFunction()));
    }

    public void Solve(Selvato ilocplex, Selvato.Goal goal) {
        // The maximum thread count sets how many per-thread global cut lists are created, one for
        // each possible thread index.
        int nt = CPXEgetmaxthreads(_env);
        int[] ncon = new int[1];
        int[] ncut = new int[1];
        CpxCallback cbc = null;
        CpxCallback cbn = null;
        CpxCallback cbi = null;
        CpxCallback cbl = null;
        CpxCallback cbu = null;
        FlushNames();
        if ( goal != null ) {
            _globalCuts = new ArrayList[nt];
            for ( int i = 0; i < _globalCuts.Length; ++i ) {
                _globalCuts[i] = new System.Collections.ArrayList();
            }
            // InitGoals fills ncon and ncut, and FinitGoals receives them later. The callbacks in
            // slots 10 to 15 are kept in locals so they can be restored after the goal callbacks
            // replace them.
            InitGoals(ncon, ncut);
            cbc = _cb[10];
            cbn = _cb[13];
            cbi = _cb[15];
            cbl = _cb[11];
            cbu = _cb[12];
            ilocplex.Use(new CpxGoalBranchCallback(this));
            ilocplex.Use(new CpxGoalNodeCallback(this));
            ilocplex.Use(new CpxGoalIncumbentCallback(this, GetDoubleParam(Selvato.DoubleParam.EpRHS.GetValue())));
            ilocplex.Use(new CpxGoalLazyConstraintCallback(this));
            ilocplex.Use(new CpxGoalUserCutCallback(this));
            // The root node has id 0, and the goal is pushed on its stack before the search
            // begins.
            _rootNode = new CpxNode(ilocplex, Infinity);
            _rootNode._nId = new Selvato.NodeId(0);
            _rootNode.AddGoalStack(goal);
        }
        try {
            _rootGoal = goal;
            Solve();
            _rootGoal = null;
        }
        finally {
            // The cleanup runs even if the solve throws. It drops the goal state, unregisters the
            // five native callbacks, reinstalls the callbacks saved earlier, and lets FinitGoals
            // use the counts from InitGoals.
            if ( goal != null ) {
                _globalCuts = null;
                _rootNode = null;
                _cb[10]  = null;
                _cb[13]  = null;
                _cb[15]  = null;
                _cb[11]  = null;
                _cb[12]  = null;
                CPXsetbranchcallbackfunc(GetEnv(),null, null);
                CPXsetincumbentcallbackfunc(GetEnv(),null, null);
                CPXsetnodecallbackfunc(GetEnv(),null, null);
                CPXsetusercutcallbackfunc(GetEnv(),null, null);
                CPXsetlazyconstraintcallbackfunc(GetEnv(),null, null);
                if ( cbc != null ) SetCallback(cbc);
                if ( cbn != null ) SetCallback(cbn);
                if ( cbi != null ) SetCallback(cbi);
                if ( cbl != null ) SetCallback(cbl);
                if ( cbu != null ) SetCallback(cbu);
                FinitGoals(ncon[0], ncut[0]);
            }
        }
    }

    public Selvato.Goal FailGoal() {
        return new CpxFailGoal();
    }

    internal CpxNode GetRootNode() {
        return _rootNode;
    }
    internal void SetRootNode(CpxNode node) {
        _rootNode = node;
    }

    public void AddGlobalCuts(System.Collections.ArrayList gCuts, int thread) {
        // Each thread's list has its own lock, so threads adding cuts to different lists do not
        // block each other. thread must be below the thread count used to size _globalCuts in
        // Solve.
        Monitor.Enter(_globalCuts[thread]);
        try {
            _globalCuts[thread].AddRange(gCuts);
        }
        finally {
            Monitor.Exit(_globalCuts[thread]);
        }
    }
    
    public void PostGlobalCuts(CpxGoalLazyConstraintCallback cb) {
        // Every thread's pending cuts are handed to the callback, one list at a time under that
        // list's lock. The list is cleared afterwards, so each cut is posted once.
        for ( int i = 0; i < _globalCuts.Length; ++i ) {
            Monitor.Enter(_globalCuts[i]);
            try {
                for ( int j = 0; j < _globalCuts[i].Count; ++j ) {
                    cb.AddGlobalCut((IRange)_globalCuts[i][j]);
                }
                _globalCuts[i].Clear();
            }
            finally {
                Monitor.Exit(_globalCuts[i]);
            }
        }
    }

    public void PostGlobalCuts(CpxGoalUserCutCallback cb) {
        // Works the same way as the lazy constraint overload, but posts through the user cut
        // callback.
        for ( int i = 0; i < _globalCuts.Length; ++i ) {
            Monitor.Enter(_globalCuts[i]);
            try {
                for ( int j = 0; j < _globalCuts[i].Count; ++j ) {
                    cb.AddGlobalCut((IRange)_globalCuts[i][j]);
                }
                _globalCuts[i].Clear();
            }
            finally {
                Monitor.Exit(_globalCuts[i]);
            }
        }
    }

    /// <summary>
    /// The default-search flag is stored inverted in _usesEval, so the two methods always agree.
    /// </summary>
    public bool UseDefaultSearch() { return !_usesEval; }
    public void SetDefaultSearch(bool ds) { _usesEval = !ds; }

    internal void CALL(int status) {
        // Status 0 returns normally. Code 1002 becomes ObjectDisposedException, and any other
        // nonzero code becomes a CpxException carrying the native message text.
        if ( status == 1002 ) {
            throw new System.ObjectDisposedException("IloSelvato");
        }
        else if (status != 0) {
            String str = _getErrorMessage(status);
            throw new CpxException(status, str);
        }
    }

    internal void DisableOutput() {
        // Clears the message destinations of the environment's channels.
        CleanChannels(_env);
    }
}

}
