namespace ILOG.SELVATO {
public partial class Selvato : SelvatoModeler, System.IDisposable 
{
    /// <summary>
    /// Deletion mode starts at LeaveBasis.
    /// </summary>
    private Selvato.DeleteMode                                              _deleteMode = Selvato.DeleteMode.LeaveBasis;

    //------------------------------------------------------------
    // Public Constructors

    /// <summary>
    /// Creates a new Selvato object containing a Selvato optimizer.
    /// </summary>
    /// <exception cref="ILOG.Concert.Exception">If Selvato was unable to load the
    /// native code.
    /// </exception>
    public Selvato()
    {
        // SelvatoI must exist before SetSelvatoI hands it to the base modeler. The clone manager
        // is built on this object as the modeler that copies are created in.
        _cplexi = new SelvatoI();
        _copier = new ILOG.Concert.SimpleCloneManager((ILOG.Concert.IModeler)this);
        SetSelvatoI(_cplexi);
        // This is the back-link from the engine side to this wrapper, set last so that the wrapper
        // is fully wired before the engine can refer to it.
        _cplexi.SetIloSelvato(this);
    }

    /// <summary>
    /// Replaces the current basis statuses of the specified variables and constraints.
    /// Only those that would be part of the current basis can be accepted.
    /// </summary>
    /// <param name="var">array of numeric variables whose basis statuses are to be replaced</param>
    /// <param name="cstat">array of basis statuses to be used to replace basis statuses for columns</param>
    /// <param name="con">array of constraints (ranges) whose basis statuses are to be replaced</param> 
    /// <param name="rstat">array of basis statuses to be used to replace basis statuses for rows</param>
    public virtual void SetBasisStatuses(ILOG.Concert.INumVar[] var,
                                         Selvato.BasisStatus[] cstat,
                                         ILOG.Concert.IRange[] con,
                                         Selvato.BasisStatus[] rstat)
    {
        // Both arrays are dereferenced for Length, so neither var nor con may be null here, unlike
        // SetStart. Pass empty arrays to leave one side unchanged.
        SetBasisStatuses(var, cstat, 0, var.Length, con, rstat, 0, con.Length);
    }

    /// <summary>
    /// Replaces the specified slice of current basis statuses. Only those that would be part of the current basis can be accepted.
    /// </summary>
    /// <param name="var">array of numeric variables whose basis statuses are to be replaced</param>
    /// <param name="cstat">array of first slice of basis statuses to be used to replace basis statuses for columns</param>
    /// <param name="cstart">beginning of slice of array of numeric variables whose basic statuses are to be replaced</param>
    /// <param name="cnum">number of numeric variables to be considered for replace in the slice of the array of numeric variables</param>
    /// <param name="con">array of constraints (ranges) whose basis statuses are to be replaced</param> 
    /// <param name="rstat">array of second slice of basis statuses to be used to
    ///  replace basis statuses for rows</param>
    /// <param name="rstart">beginning of slice of array of constraints
    ///  (ranges) whose basis statuses are to be replaced</param> 
    /// <param name="rnum">number of constraints (ranges) to be considered for
    ///  replace in the slice of the array of constraints (ranges)</param>
    public virtual void SetBasisStatuses(ILOG.Concert.INumVar[] var,
                                         Selvato.BasisStatus[] cstat, int cstart, int cnum, 
                                         ILOG.Concert.IConstraint[] con,
                                         Selvato.BasisStatus[] rstat, int rstart, int rnum)
    {
        // The column index array is sized cstart + cnum and filled at the same absolute positions
        // as var, so entries before cstart stay null. _cplexi.SetBasis receives the same cstart
        // and cnum and is expected to read only that slice. With cstart = 2 and cnum = 3 the array
        // has 5 slots, and only slots 2, 3 and 4 hold indices. cstart + cnum must not exceed
        // var.Length, or the loop throws IndexOutOfRangeException.
        int colend = cstart + cnum;
        SelvatoIndex[] colind = new SelvatoIndex[colend];
        for (int i= cstart; i < colend; ++i) {
            colind[i] = ((CpxNumVar)var[i]).GetVarIndex() ;
        }
        // The rows follow the same absolute layout as the columns. rowind has rstart + rnum slots,
        // and only those from rstart onward are set. Each con[i] must really be a CpxRange even
        // though the parameter type is IConstraint, or the cast throws InvalidCastException before
        // anything reaches the engine.
        int rowend = rstart + rnum;
        SelvatoIndex[] rowind = new SelvatoIndex[rowend];
        for (int i= rstart; i < rowend; ++i) {
            rowind[i] = ((CpxRange)con[i]).GetIndex() ;
        }
        
        _cplexi.SetBasis(colind, cstat, cstart, cnum, 
                         rowind, rstat, rstart, rnum);
    }

    /// <summary>
    /// Gives values for some or all decision variables in a model.
    /// </summary>
    /// <remarks>
    /// Gives values for some or all decision variables in a model. The method accepts a value for each decision variable specified, as well as a constraint violation for some
    /// or all constraints in the model. Gives a starting point to improve the efficiency of mixed integer programming solution times.
    /// </remarks>
    /// <param name="x">the decision variable values</param>
    /// <param name="dj">the reduced costs of decision variables</param>
    /// <param name="var">the decision variables</param>
    /// <param name="slack">the constraint violations</param>
    /// <param name="pi">the dual prices for the constraints</param>
    /// <param name="rng">the constraints</param>
    public virtual void SetStart(double[] x, double[] dj,
                                 ILOG.Concert.INumVar[] var,
                                 double[] slack, 
                                 double[] pi, ILOG.Concert.IRange[] rng)
    {        
        // A null var or rng array collapses to a count of 0, so either side of the start can be
        // omitted. Only x, dj, slack and pi belonging to a present array matter.
        int do_var = var != null ? var.Length : 0;
        int do_rng = rng != null ? rng.Length : 0;
        
        SetStart(x, dj, var, 0, do_var, slack, pi, rng, 0, do_rng);
    }

    /// <summary>
    /// Gives values for some or all decision variables in a model.
    /// </summary>
    /// <remarks>
    /// Gives values for some or all decision variables in a model.
    /// The method accepts a value for each decision variable specified,
    /// as well as a constraint violation for some or all constraints in the model.
    /// Gives a starting point to improve the efficiency of mixed integer programming solution times.
    /// </remarks>
    /// <param name="x">the decision variable values</param>
    /// <param name="dj">the reduced costs of decision variables</param>
    /// <param name="var">the decision variables</param>
    /// <param name="vstart">the start of the slice of the decision variables</param>
    /// <param name="vnum">the number of variables for the slice</param>
    /// <param name="slack">the constraint violations</param>
    /// <param name="pi">the dual prices for the constraints</param>
    /// <param name="rng">the constraints</param>
    /// <param name="rstart">the start of the slice of the constraints</param>
    /// <param name="rnum">the number of constraints for the slice</param>
    public virtual void SetStart(double[] x, double[] dj,
                                 ILOG.Concert.INumVar[] var, int vstart, int vnum,
                                 double[] slack, 
                                 double[] pi, ILOG.Concert.IRange[] rng, int rstart, int rnum)
    {
        // When an array is null, its slice is forced to 0 and 0 whatever the caller passed. A
        // stray vstart or rstart can then never point into a missing array.
        int join_vstart = var != null ? vstart : 0;
        int join_vnum = var != null ? vnum : 0;

        int join_rstart = rng != null ? rstart : 0;
        int join_rnum = rng != null ? rnum : 0;
        
        _cplexi.SetStart(x, dj, var, join_vstart, join_vnum,
                         slack, pi, rng, join_rstart, join_rnum);
    }

    /// <summary>
    /// Adds a new MIP start, describing a new partial or complete feasible solution.
    /// </summary>
    /// <remarks>
    /// Adds a new MIP start, describing a new partial or complete feasible solution. The new MIP start becomes the last MIP start currently in the problem object.
    /// </remarks>
    /// <param name="vars">array of all or some of the variables in the problem object.</param>
    /// <param name="values">array of variable values corresponding to vars.</param>
    /// <param name="vstart">The start point in the var array.</param>
    /// <param name="vnum">The number of variables for this solution</param> 
    /// <param name="effort">MIP start effort level indication.</param>
    /// <param name="name">The name of the MIP start</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual int AddMIPStart(ILOG.Concert.INumVar[] vars, double[] values,
                                   int vstart, int vnum,
                                   Selvato.MIPStartEffort effort,
                                   string name)
    {
        return _cplexi.AddMIPStart(vars, values, vstart, vnum, effort, name);
    }

    /// <summary>
    /// Adds a new MIP start, describing a new complete feasible solution.
    /// </summary>
    /// <remarks>
    /// Adds a new MIP start, describing a new complete feasible solution. The new MIP start becomes the last MIP start currently in the problem object.
    /// </remarks>
    /// <param name="vars">array of all variables in the problem object.</param>
    /// <param name="values">array of variable values corresponding to vars.</param>
    /// <param name="effort">MIP start effort level indication.</param>
    /// <param name="name">The name of the MIP start</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual int AddMIPStart(ILOG.Concert.INumVar[] vars, double[] values, Selvato.MIPStartEffort effort,
                                   string name)
    {
        // A null vars gives an empty slice (0, 0), which is how the empty MIP start overloads
        // below are built. A non-null vars must be matched by a values array at least as long.
        return AddMIPStart(vars, values, 0, vars == null? 0 : vars.Length, effort, name);
    }

    /// <summary>
    /// Adds a new empty MIP start.
    /// </summary>
    /// <remarks>
    /// Adds a new empty MIP start. The new MIP start becomes the last MIP start currently in the problem object.
    /// </remarks>
    /// <param name="effort">MIP start effort level indication.</param>
    /// <param name="name">The name of the MIP start</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual int AddMIPStart(Selvato.MIPStartEffort effort,
                                   string name)
    {
        // Null variables and values make the count 0, so this adds a MIP start with no assigned
        // variables. It still takes a slot at the end of the list and returns its index.
        return AddMIPStart((ILOG.Concert.INumVar[])null, (double[])null, effort, name);
    }

    /// <summary>
    /// Adds a new unnamed MIP start, describing a new complete feasible solution.
    /// </summary>
    /// <param name="vars">array of all variables in the problem object.</param>
    /// <param name="values">array of variable values corresponding to vars.</param>
    /// <param name="effort">MIP start effort level indication.</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual int AddMIPStart(ILOG.Concert.INumVar[] vars, double[] values, Selvato.MIPStartEffort effort)
    {
        return AddMIPStart(vars, values, effort, (string)null);
    }

    /// <summary>
    /// Adds a new MIP start, describing a new complete feasible solution.
    /// </summary>
    /// <remarks>
    /// Adds a new MIP start, describing a new complete feasible solution. The new MIP start becomes the last MIP start currently in the problem object.
    /// </remarks>
    /// <param name="vars">array of all variables in the problem object.</param>
    /// <param name="values">array of variable values corresponding to vars.</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual int AddMIPStart(ILOG.Concert.INumVar[] vars, double[] values)
    {
        return AddMIPStart(vars, values, Selvato.MIPStartEffort.Auto, null);
    }

    /// <summary>
    /// Adds a new MIP start, describing a new complete feasible solution.
    /// </summary>
    /// <remarks>
    /// Adds a new MIP start, describing a new complete feasible solution. The new MIP start becomes the last MIP start currently in the problem object.
    /// </remarks>
    /// <param name="vars">array of all variables in the problem object.</param>
    /// <param name="values">array of variable values corresponding to vars.</param>
    /// <param name="name">The name of the MIP start</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual int AddMIPStart(ILOG.Concert.INumVar[] vars, double[] values,
                                   string name)
    {
        return AddMIPStart(vars, values, Selvato.MIPStartEffort.Auto, name);
    }

    /// <summary>
    /// Adds a new empty MIP start.
    /// </summary>
    /// <remarks>
    /// Adds a new empty MIP start. The new MIP start becomes the last MIP start currently in the problem object.
    /// </remarks>
    /// <param name="effort">MIP start effort level indication.</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual int AddMIPStart(Selvato.MIPStartEffort effort)
    {
        return AddMIPStart((ILOG.Concert.INumVar[])null, (double[])null, effort, (string)null);
    }

    /// <summary>
    /// Adds a new empty MIP start.
    /// </summary>
    /// <remarks>
    /// Adds a new empty MIP start. The new MIP start becomes the last MIP start currently in the problem object.
    /// </remarks>
    /// <param name="name">The name of the MIP start</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual int AddMIPStart(string name)
    {
        return AddMIPStart((ILOG.Concert.INumVar[])null, (double[])null, Selvato.MIPStartEffort.Auto, name);
    }

    /// <summary>
    /// Adds a new empty MIP start.
    /// </summary>
    /// <remarks>
    /// Adds a new empty MIP start. The new MIP start becomes the last MIP start currently in the problem object.
    /// </remarks>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual int AddMIPStart()
    {
        return AddMIPStart((ILOG.Concert.INumVar[])null, (double[])null, Selvato.MIPStartEffort.Auto, (string)null);
    }

    /// <summary>
    /// Modifies existing MIP start, describing a new partial or complete feasible solution.
    /// </summary>
    /// <remarks>
    /// Modifies existing MIP start, describing a new partial or complete feasible solution.
    /// </remarks>
    /// <param name="mipstartindex">the index of the MIP start to change.</param>
    /// <param name="vars">array of all or some of the variables in the problem object.</param>
    /// <param name="values">array of variable values corresponding to vars.</param>
    /// <param name="vstart">The start point in the var array.</param>
    /// <param name="vnum">The number of variables for this solution</param> 
    /// <param name="effort">MIP start effort level indication.</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual void ChangeMIPStart(int mipstartindex,
                                       ILOG.Concert.INumVar[] vars, double[] values,
                                       int vstart, int vnum,
                                       Selvato.MIPStartEffort effort)
    {
        _cplexi.ChangeMIPStart(mipstartindex, vars, values, vstart, vnum, effort);
    }

    /// <summary>
    /// Modifies existing MIP start, describing a new complete feasible solution.
    /// </summary>
    /// <remarks>
    /// Modifies existing MIP start, describing a new complete feasible solution.
    /// </remarks>
    /// <param name="mipstartindex">the index of the MIP start to change.</param>
    /// <param name="vars">array of all variables in the problem object.</param>
    /// <param name="values">array of variable values corresponding to vars.</param>
    /// <param name="effort">MIP start effort level indication.</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual void ChangeMIPStart(int mipstartindex, ILOG.Concert.INumVar[] vars, double[] values,
                                       Selvato.MIPStartEffort effort)
    {
        // As with AddMIPStart, null vars turns into an empty slice, so passing null clears the MIP
        // start's values while keeping its index.
        _cplexi.ChangeMIPStart(mipstartindex, vars, values, 0, vars == null ? 0 : vars.Length, effort);
    }

    /// <summary>
    /// Deletes existing MIP starts, identified by their indexes in the MIP starts list.
    /// </summary>
    /// <param name="first">The first index to delete.</param>
    /// <param name="num">How many consecutive MIP start to delete.</param>
    public virtual void DeleteMIPStarts(int first, int num)
    {
        _cplexi.DeleteMIPStarts(first, num);
    }

    /// <summary>
    /// Deletes existing MIP start, identified by its index in the MIP starts list.
    /// </summary>
    /// <param name="first">The first index to delete.</param>
    public virtual void DeleteMIPStarts(int first)
    {
        // Deleting one MIP start is the range form with a count of 1.
        _cplexi.DeleteMIPStarts(first, 1);
    }

    /// <summary>
    /// Modifies existing MIP start, describing a new empty solution.
    /// </summary>
    /// <remarks>
    /// Modifies existing MIP start, describing a new empty solution.
    /// </remarks>
    /// <param name="mipstartindex">the index of the MIP start to change.</param>
    /// <param name="effort">MIP start effort level indication.</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual void ChangeMIPStart(int mipstartindex, Selvato.MIPStartEffort effort)
    {
        ChangeMIPStart(mipstartindex, (ILOG.Concert.INumVar[])null, (double[])null, effort);
    }

    /// <summary>
    /// Modifies existing MIP start, describing a new complete feasible solution with the default effort level indication.
    /// </summary>
    /// <remarks>
    /// Modifies existing MIP start, describing a new complete feasible solution with the default effort level indication.
    /// </remarks>
    /// <param name="mipstartindex">the index of the MIP start to change.</param>
    /// <param name="vars">array of all or some of the variables in the problem object.</param>
    /// <param name="values">array of variable values corresponding to vars.</param>
    /// <exception cref="ILOG.Concert.Exception">If a MIP start cannot be added.
    /// </exception>
    public virtual void ChangeMIPStart(int mipstartindex, ILOG.Concert.INumVar[] vars, double[] values)
    {
        // This calls the engine overload without an effort argument, so the effort level is left
        // to that overload.
        _cplexi.ChangeMIPStart(mipstartindex, vars, values, 0, vars == null ? 0 : vars.Length);
    }

    /// <summary>
    /// Retrieves the number of MIP starts currently in the problem object.
    /// </summary>
    /// <value>The number of MIP starts in the problem object</value>
    public virtual int GetNMIPStarts()
    {
        return _cplexi.GetNMIPStarts();
    }

    /// <summary>
    /// Retrieves the name of the specified MIP start.
    /// </summary>
    /// <param name="mipstartindex">the index of the MIP start in 
    ///     the problem object.</param>
    /// <value>the name of the MIP start in the problem object</value>
    public virtual string GetMIPStartName(int mipstartindex)
    {
        return _cplexi.GetMIPStartName(mipstartindex);
    }

    /// <summary>
    /// Retrieves the index of the specified MIP start from its name.
    /// </summary>
    /// <param name="name">The name of the MIP start through which the index is extracted.</param>
    /// <value>the index of the MIP start in
    ///     the problem object</value>
    public virtual int GetMIPStartIndex (string name)
    {
        return _cplexi.GetMIPStartIndex (name);
    }

    /// <summary>
    /// Retrieves MIP start information for one MIP start in the problem object.
    /// </summary>
    /// <param name="mipstartindex">the index of the MIP start in 
    ///     the problem object.</param>
    /// <param name="vars">array holding the variables in the problem object.</param>
    /// <param name="begin">the index of the first variable of interest in vars.</param>
    /// <param name="num">the number of variables of interest in vars.</param>
    /// <param name="values">array of values for the decision variables
    ///     in the MIP start.</param>
    /// <param name="isset">boolean indicator for each decision variable, if the value passed in is a valid one</param>
    /// <exception cref="ILOG.Concert.Exception">If MIP start values cannot be
    ///     retrieved.</exception>
    /// <returns>Level of MIP start effort that informs SELVATO on what effort level should be used on specified variables.</returns>
    public virtual Selvato.MIPStartEffort GetMIPStart(int mipstartindex, 
                                                    ILOG.Concert.INumVar[] vars, int begin, int num,
                                                    double[] values, bool[] isset)
    {
        // Unlike the basis and priority setters, this index array is rebased. It has exactly num
        // slots, and slot i holds vars[begin + i]. values and isset are therefore filled from
        // position 0 for the slice, not from begin. With begin = 4 and num = 2 the engine sees a
        // 2-element index array, and the results land in values[0] and values[1].
        SelvatoIndex[] inds = new SelvatoIndex[num];
        for (int i=0; i < num; ++i) {
            inds[i] = ((CpxNumVar)vars[i+begin]).GetVarIndex();
        }
        
        return _cplexi.GetMIPStart(mipstartindex, inds, values, isset);
    }

    /// <summary>
    /// Retrieves MIP start information for one complete MIP start in the problem object.
    /// </summary>
    /// <param name="mipstartindex">the index of the MIP start in 
    ///     the problem object.</param>
    /// <param name="vars">array holding all the variables in the problem object.</param>
    /// <param name="values">array of values for the decision variables
    ///     in the MIP start.</param>
    /// <param name="isset">boolean indicator for each decision variable, if the value passed in is a valid one</param>
    /// <exception cref="ILOG.Concert.Exception">If MIP start values cannot be
    ///     retrieved.</exception>
    /// <returns>Level of MIP start effort that informs SELVATO on what effort level should be used on specified variables.</returns>
    public virtual Selvato.MIPStartEffort GetMIPStart(int mipstartindex, 
                                                    ILOG.Concert.INumVar[] vars,
                                                    double[] values, bool[] isset)
    {
        // vars must not be null, because its Length sets the slice. isset may be null through the
        // overloads that do not take it.
        return GetMIPStart(mipstartindex, vars, 0, vars.Length,
                           values, isset);
    }

    /// <summary>
    /// Retrieves MIP start information for one MIP starts in the problem object.
    /// </summary>
    /// <param name="mipstartindex">the index of the MIP start in 
    ///     the problem object.</param>
    /// <param name="vars">array holding the variables in the problem object.</param>
    /// <param name="begin">the index of the first variable of interest in vars.</param>
    /// <param name="num">the number of variables of interest in vars.</param>
    /// <param name="values">array of values for the decision variables
    ///     in the MIP start.</param>
    /// <exception cref="ILOG.Concert.Exception">If MIP start values cannot be
    ///     retrieved.</exception>
    /// <returns>Level of MIP start effort that informs SELVATO on what effort level should be used on specified variables.</returns>
    public virtual Selvato.MIPStartEffort GetMIPStart(int mipstartindex, 
                                                    ILOG.Concert.INumVar[] vars, int begin, int num,
                                                    double[] values)
    {
        return GetMIPStart(mipstartindex, vars, begin, num,
                           values, null);
    }
    
    /// <summary>
    /// Retrieves MIP start information for one complete MIP start in the problem object.
    /// </summary>
    /// <param name="mipstartindex">the index of the MIP start in 
    ///     the problem object.</param>
    /// <param name="vars">array holding all the variables in the problem object.</param>
    /// <param name="values">array of values for the decision variables
    ///     in the MIP start.</param>
    /// <exception cref="ILOG.Concert.Exception">If MIP start values cannot be
    ///     retrieved.</exception>
    /// <returns>Level of MIP start effort that informs SELVATO on what effort level should be used on specified variables.</returns>
    public virtual Selvato.MIPStartEffort GetMIPStart(int mipstartindex, 
                                                    ILOG.Concert.INumVar[] vars,
                                                    double[] values)
    {
        return GetMIPStart(mipstartindex, vars, 0, vars.Length,
                           values, null);
    }

    /// <summary>
    /// Retrieves MIP start information for one MIP start in the problem object.
    /// </summary>
    /// <param name="mipstartindex">the index of the MIP start in 
    ///     the problem object.</param>
    /// <exception cref="ILOG.Concert.Exception">If MIP start values cannot be
    ///     retrieved.</exception>
    /// <returns>Level of MIP start effort that informs SELVATO on what effort level should be used on specified variables.</returns>
    public virtual Selvato.MIPStartEffort GetMIPStart(int mipstartindex)
    {
        // All three arrays are null, so only the effort level of the MIP start is fetched and no
        // variable values are read.
        return _cplexi.GetMIPStart(mipstartindex, null, null, null);
    }

    /// <summary>
    /// For a problem that for which Selvato determines to be infeasible, finds a minimal subset of preferred constraints that will all be satisfied simultaneously.
    /// </summary>
    /// <remarks>
    /// For a problem that for which Selvato determines to be infeasible, finds a minimal subset of preferred constraints that will all be satisfied simultaneously. 
    /// Or, more precisely, find a feasible relaxation on the given constraints wrt their preference values. Once the constraints have been relaxed as returned,
    /// the normal solve method can then be used to solve the relaxed problem. This function only focuses on the given constraints and their preferences. Other 
    /// individual variable bound preferences are kept as is from the original problem and internal defaults. If done so, this method will intentionally 
    /// relax some constraints so as to arrive at less preferences overall than satisfying all constraints with their prescribed preferences. No variable
    /// bound relaxation will be done in this function.
    /// </remarks>
    /// <param name="cts">constraints that are subject to the relaxation</param> 
    /// <param name="prefs">the preferences for satisfying each constraint</param>
    /// <returns>true if a feasible relaxation is found with the minimum preference set found.</returns>
    /// <exception cref="ILOG.Concert.Exception">If the feasibility of the
    /// given model cannot be solved.</exception>
    public virtual bool FeasOpt(ILOG.Concert.IConstraint[] cts,
                                double[]                   prefs)
    {
        // _setOaasThreads runs with this optimizer before the engine call.
        _setOaasThreads(this);
            
        return _cplexi.FeasOpt(cts, prefs);
    }

    /// <summary>
    /// For a problem that for which Selvato determines to be infeasible, finds a feasible relaxation based on the given preferences for relaxing the given constraints and adjusting variable bounds.
    /// </summary>
    /// <remarks>
    /// For a problem that for which Selvato determines to be infeasible, finds a feasible relaxation based on the given preferences for relaxing the given constraints and adjusting variable bounds. 
    /// Once the constraints or variable bounds have been relaxed as returned, the normal solve method can then be used to solve the new feasible relaxation------the relaxed problem.
    /// </remarks>
    /// <param name="rngs">constraints (range variables) that are subject to the relaxation</param> 
    /// <param name="rnglb">lower bounds of allowed relaxations of the preference(penalty) for violating the constraint(range variable)</param>
    /// <param name="rngub">upper bounds of allowed relaxations of the preference(penalty) for violating the constraint(range variable)</param>
    /// <param name="vars">numeric variables that are subject to the relaxation</param>
    /// <param name="varlb">lower bounds of allowed relaxations of numeric variable bounds</param>
    /// <param name="varub">upper bounds of allowed relaxation of numeric variables</param>
    /// <returns>true if a feasible relaxation is found with the minimum preference set found.</returns>
    /// <exception cref="ILOG.Concert.Exception">If the feasibility of the given
    /// model cannot be relaxed.</exception>
    /// 
    public virtual bool FeasOpt(ILOG.Concert.IRange[] rngs,
                                double[] rnglb, double[] rngub,
                                ILOG.Concert.INumVar[] vars,
                                double[] varlb, double[] varub)
    {
        return _cplexi.FeasOpt(rngs, rnglb, rngub, vars, varlb, varub);
    }

    /// <summary>
    /// For a problem that for which Selvato determines to be infeasible, finds a feasible relaxation based on the given preferences for relaxing the given constraints and adjusting variable bounds.
    /// </summary>
    /// <remarks>
    /// For a problem that for which Selvato determines to be infeasible, finds a feasible relaxation based on the given preferences for relaxing 
    /// the given constraints and adjusting variable bounds. Once the constraints or variable bounds have been relaxed as returned, the normal 
    /// solve method can then be used to solve the new feasible relaxation------the relaxed problem.
    /// </remarks>
    /// <param name="vars">numeric variables that are subject to the relaxation</param>
    /// <param name="varlb">lower bounds of allowed relaxations of numeric variable bounds</param>
    /// <param name="varub">upper bounds of allowed relaxation of numeric variables</param>
    /// <returns>true if a feasible relaxation is found with the minimum preference set found</returns>
    /// <exception cref="ILOG.Concert.Exception">If the feasibility of the
    /// given model cannot be relaxed.</exception>
    /// 
    public virtual bool FeasOpt(ILOG.Concert.INumVar[] vars, double[] varlb, double[] varub)
    {
        // Null ranges and their bounds mean only variable bounds are offered for relaxation.
        return FeasOpt(null, null, null, vars, varlb, varub);
    }

    /// <summary>
    /// For a problem that for which Selvato determines to be infeasible, finds a feasible relaxation based on the given preferences for relaxing the given constraints and adjusting variable bounds.
    /// </summary>
    /// <remarks>
    /// For a problem that for which Selvato determines to be infeasible, finds a feasible relaxation based on the given preferences for relaxing the given constraints and adjusting variable bounds.
    /// Once the constraints or variable bounds have been relaxed as returned, the normal solve method can then be used to solve the new feasible relaxation------the relaxed problem.
    /// </remarks>
    /// <param name="rngs">constraints (range variables) that are subject to the relaxation</param> 
    /// <param name="rnglb">lower bounds of allowed relaxations of the preference(penalty) for violating the constraint(range variable)</param>
    /// <param name="rngub">upper bounds of allowed relaxations of the preference(penalty) for violating the constraint(range variable)</param>
    /// <returns>true if a feasible relaxation is found with the minimum preference set found</returns>
    /// <exception cref="ILOG.Concert.Exception">If the feasibility of the
    /// given model cannot be relaxed.</exception>
    /// 
    public virtual bool FeasOpt(ILOG.Concert.IRange[] rngs, double[] rnglb, double[] rngub)
    {
        // Null variables and bounds mean only the given ranges are offered for relaxation, and no
        // variable bound is relaxed.
        return FeasOpt(rngs, rnglb, rngub, null, null, null);
    }

    /// <summary>
    /// Constructs a variable bound on the specified numeric variable.
    /// </summary>
    /// <param name="var">specified numeric variable on which the new variable bound is constructed</param>
    /// <param name="type">type of the new variable bound</param>
    /// <returns>new numeric variable bound</returns>
    public virtual ILOG.Concert.INumVarBound Bound(ILOG.Concert.INumVar var, ILOG.Concert.NumVarBoundType type)
    {
        // The bound object is created locally and is not added to any model by this call.
        return new CpxNumVarBound(var, type);
    }

    /// <summary>
    /// Constructs a lower variable bound on the specified numeric variable.
    /// </summary>
    /// <param name="var">the specified numeric variable on which the variable bound is constructed</param>
    /// <returns>new lower numeric variable bound</returns>
    public virtual ILOG.Concert.INumVarBound LowerBound(ILOG.Concert.INumVar var)
    {
        return new CpxNumVarBound(var, ILOG.Concert.NumVarBoundType.Lower);
    }
    
    /// <summary>
    /// Constructs a upper variable bound on the specified numeric variable.
    /// </summary>
    /// <param name="var">specified numeric variable on which to construct bound</param>
    /// <returns>new upper numeric variable bound</returns>
    public virtual ILOG.Concert.INumVarBound UpperBound(ILOG.Concert.INumVar var)
    {
        return new CpxNumVarBound(var, ILOG.Concert.NumVarBoundType.Upper);
    }

    /// <summary>
    /// For a problem that Selvato determines to be infeasible, finds a minimal subset of preferred constraints (and their associated variable bounds) that will, all together, be infeasible.
    /// </summary>
    /// <remarks>
    /// For a problem that Selvato determines to be infeasible, finds a minimal subset of preferred constraints (and their associated variable bounds) that will, all together, be infeasible.
    ///  Or, more precisely, find a preferably minimal conflict subset on the given constraints wrt the given preferences. Once the conflict constraints and their associated variable bounds
    /// have been produced as output, applications can determine why infeasibility is being caused and choose to correct the problem with the input as they see fit. This function only focuses on the given constraints and their preferences.
    /// Variable bounds that are not associated with the given constraints are not involved in the conflict set computation at all. Individual variable bound preferences are kept as is from the original problem and internal defaults. 
    /// If done so, this method will intentionally relax some constraints so as to arrive at less preferences overall than satisfying all constraints with their prescribed preferences.
    /// Another reason that a smaller conflict may be produced is that variables with the same lower or upper bound do not need to be expressed repeatedly in the conflict.
    /// In this case, only a single bound constraint for all those identical constraints is included in the conflict set.
    /// </remarks>
    /// <param name="cons">constraints that are subject to the relaxation</param>
    /// <param name="prefs">the preferences for satisfying each constraint</param>
    /// <returns>true if a conflicting sets found with the minimum preference set found.</returns>
    /// <exception cref="ILOG.Concert.Exception">If the feasibility of the given
    /// model cannot be solved.</exception>
    public virtual bool RefineConflict(ILOG.Concert.IConstraint[] cons, double[] prefs)
    {
        // _setOaasThreads runs with this optimizer before the conflict refinement starts.
        _setOaasThreads(this);

        return _cplexi.RefineConflict(cons, prefs);
    }
    
    /// <summary>
    /// For a problem that Selvato determines to be infeasible, finds a minimal subset of preferred constraints (and their associated variable bounds) that will, all together, be infeasible.
    /// </summary>
    /// <remarks>
    /// For a problem that Selvato determines to be infeasible, finds a minimal subset of preferred constraints (and their associated variable bounds) that will, all together, be infeasible.
    /// Or, more precisely, find a preferably minimal conflict subset on the given constraints wrt the given preferences. Once the conflict constraints and their associated variable bounds have been produced as output,
    /// applications can determine why infeasibility is being caused and choose to correct the problem with the input as they see fit. This function only focuses on the given constraints and their preferences.
    /// Variable bounds that are not associated with the given constraints are not involved in the conflict set computation at all. Individual variable bound preferences are kept as is from the original problem and internal defaults.
    /// If done so, this method will intentionally relax some constraints so as to arrive at less preferences overall than satisfying all constraints with their prescribed preferences.
    /// Another reason that a smaller conflict may be produced is that variables with the same lower or upper bound do not need to be expressed repeatedly in the conflict.
    /// In this case, only a single bound constraint for all those identical constraints is included in the conflict set.
    /// </remarks>
    /// <param name="cons">constraints that are subject to the relaxation</param>
    /// <param name="prefs">the preferences for satisfying each constraint</param>
    /// <param name="start">the start index of the constraints on which the conflict detection should be done</param>
    /// <param name="num"> the number of constraints on which the conflict detection should be done from the start</param>
    /// <returns>true if a conflicting sets found with the minimum preference set found</returns>
    /// <exception cref="ILOG.Concert.Exception">If the feasibility of the given model cannot be solved.</exception>
    public virtual bool RefineConflict(ILOG.Concert.IConstraint[] cons, double[] prefs,
                                       int start, int num)
    {
        return _cplexi.RefineConflict(cons, prefs, start, num);
    }

    /// <summary>
    /// For a problem that Selvato determines to be infeasible with the specified MIP start, finds a minimal subset of preferred constraints (and their associated variable bounds) that will, all together, be infeasible.
    /// </summary>
    /// <remarks>
    /// For a problem that Selvato determines to be infeasible with the specified MIP start, finds a minimal subset of preferred constraints (and their associated variable bounds) that will, all together, be infeasible.
    /// Or, more precisely, find a preferably minimal conflict subset on the given constraints wrt the given preferences. Once the conflict constraints and their associated variable bounds have been produced as output, applications can determine why infeasibility is being caused and choose to correct the problem with the input as they see fit.
    /// This function only focuses on the given constraints and their preferences. Variable bounds that are not associated with the given constraints are not involved in the conflict set computation at all.
    /// Individual variable bound preferences are kept as is from the original problem and internal defaults. If done so, this method will intentionally relax some constraints so as to arrive at less preferences overall than satisfying all constraints with their prescribed preferences.
    /// Another reason that a smaller conflict may be produced is that variables with the same lower or upper bound do not need to be expressed repeatedly in the conflict. In this case, only a single bound constraint for all those identical constraints is included in the conflict set.
    /// </remarks>
    /// <param name="mipstartindex">the index of the MIP start in 
    ///     the problem object.</param>
    /// <param name="cons">constraints that are subject to the relaxation</param>
    /// <param name="prefs">the preferences for satisfying each constraint</param>
    /// <returns>true if a conflicting sets found with the minimum preference set found</returns>
    /// <exception cref="ILOG.Concert.Exception">If the feasibility of the given model cannot be solved.</exception>
    public virtual bool RefineMIPStartConflict(int mipstartindex, ILOG.Concert.IConstraint[] cons, double[] prefs)
    {
        // cons must be non-null, because its full length is used as the slice.
        return _cplexi.RefineMIPStartConflict(mipstartindex, cons, prefs,
                                              0, cons.Length);
    }

    /// <summary>
    /// For a problem that Selvato determines to be infeasible with the specified MIP start, finds a minimal subset of preferred constraints (and their associated variable bounds) that will, all together, be infeasible.
    /// </summary>
    /// <remarks>
    /// For a problem that Selvato determines to be infeasible with the specified MIP start, finds a minimal subset of preferred constraints (and their associated variable bounds) that will, all together, be infeasible.
    /// Or, more precisely, find a preferably minimal conflict subset on the given constraints wrt the given preferences. Once the conflict constraints and their associated variable bounds have been produced as output, applications can determine why infeasibility is being caused and choose to correct the problem with the input as they see fit.
    /// This function only focuses on the given constraints and their preferences. Variable bounds that are not associated with the given constraints are not involved in the conflict set computation at all.
    /// Individual variable bound preferences are kept as is from the original problem and internal defaults. If done so, this method will intentionally relax some constraints so as to arrive at less preferences overall than satisfying all constraints with their prescribed preferences.
    /// Another reason that a smaller conflict may be produced is that variables with the same lower or upper bound do not need to be expressed repeatedly in the conflict.
    /// In this case, only a single bound constraint for all those identical constraints is included in the conflict set.
    /// </remarks>
    /// <param name="mipstartindex">the index of the MIP start in 
    ///     the problem object.</param>
    /// <param name="cons">constraints that are subject to the relaxation</param>
    /// <param name="prefs">the preferences for satisfying each constraint</param>
    /// <param name="start">the start index of the constraints on which the conflict detection should be done</param>
    /// <param name="num"> the number of constraints on which the conflict detection should be done from the start</param>
    /// <returns>true if a conflicting sets found with the minimum preference set found</returns>
    /// <exception cref="ILOG.Concert.Exception">If the feasibility of the given model cannot be solved.</exception>
    public virtual bool RefineMIPStartConflict(int mipstartindex, ILOG.Concert.IConstraint[] cons, double[] prefs,
                                               int start, int num)
    {
        return _cplexi.RefineMIPStartConflict(mipstartindex, cons, prefs,
                                              start, num);
    }

    /// <summary>
    /// Gets the conflict status for any constraint that Selvato determined to be 
    /// a source of infeasibility in the infeasibility conflict.
    /// </summary>
    /// <param name="cts">the constraints from which the conflict status will be returned</param>
    /// <returns>the conflict statuses for all constraints specified</returns>
    /// <exception cref="ILOG.Concert.Exception">If the conflict statuses of the given constraints are not available.</exception>
    public virtual Selvato.ConflictStatus[] GetConflict(ILOG.Concert.IConstraint[] cts)
    {
        // cts must be non-null, and the result has one status per constraint, in the same order.
        return _cplexi.GetConflict(cts, 0, cts.Length);
    }

    /// <summary>
    /// Gets the conflict status for this Constraint.
    /// </summary>
    /// <param name="ct">the constraint from which the conflict status will be returned</param>
    /// <returns>the conflict status for the constraint</returns>
    /// <exception cref="ILOG.Concert.Exception">If the conflict status for the constraint is not available or constraint was unknown.</exception>
    public virtual Selvato.ConflictStatus GetConflict(ILOG.Concert.IConstraint ct)
    {
        // The single constraint is wrapped in a one-element array so the array engine call can be
        // reused, and element 0 of the result is returned.
        ILOG.Concert.IConstraint[] cts = { ct };
        return _cplexi.GetConflict(cts, 0, 1)[0];
    }

    /// <summary>
    /// Gets the conflict statuses for slice of any constraints that Selvato determined to be 
    /// a source of infeasibility in the infeasibility conflict.
    /// Optimization must have terminated as infeasible.
    /// </summary>
    /// <param name="cts">the constraints from which the conflict statuses will be returned</param>
    /// <param name="start">the start index of the constraints from which the conflict statuses will be returned</param>
    /// <param name="num"> the number of constraints from the start for which the conflict statuses will be returned</param>
    /// <returns>the conflict statuses for all constraints specified</returns>
    /// <exception cref="ILOG.Concert.Exception">If the conflict statuses of the
    /// given constraints are not available or constraint was unknown.</exception>
    public virtual Selvato.ConflictStatus[] GetConflict(ILOG.Concert.IConstraint[] cts, 
                                                      int start, int num)
    {
        return _cplexi.GetConflict(cts, start, num);
    }

    /// <summary>
    /// Retrieves the lower and upper bounds of the allowable coefficients for each
    /// <code>INumVar</code> that will leave the current basic solution optimal. It is to be mentioned that
    /// SELVATO allows computing the sensitivity analysis for all variables or a range
    /// of variables being added.
    /// </summary>
    /// <param name="lblower">an array in which to store the lower lower bounds</param>
    /// <param name="lbupper">an array in which to store the lower upper bounds</param>
    /// <param name="ublower">an array in which to store the upper lower bounds</param>
    /// <param name="ubupper">an array in which to store the upper upper bounds</param> 
    /// <param name="matrix">The linear part of the model to which the variables belong.</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be
    ///     retrieved.</exception>
    public virtual void GetBoundSA(double[]           lblower, double[] lbupper, double[] ublower,
                                   double[] ubupper, ILOG.Concert.ILPMatrix matrix)
    {
        // The whole matrix is covered: columns 0 up to Ncols - 1.
        GetBoundSA(lblower, lbupper, ublower, ubupper, matrix, 0, matrix.Ncols);
    }

    /// <summary>
    /// Retrieves the lower and upper bounds of the allowable coefficients for each
    /// <code>INumVar</code> that will leave the current basic solution optimal.
    /// It is to be mentioned that SELVATO allows computing the sensitivity analysis 
    /// for all variables or a range of variables being added.
    /// </summary>
    /// <param name="lblower">an array in which to store the lower lower bounds</param>
    /// <param name="lbupper">an array in which to store the lower upper bounds</param>
    /// <param name="ublower">an array in which to store the upper lower bounds</param>
    /// <param name="ubupper">an array in which to store the upper upper bounds</param> 
    /// <param name="matrix">The linear part of the model to which the variables belong.</param>
    /// <param name="start">the index of the first <code>INumVar</code> of interest</param>
    /// <param name="num">the number of <code>INumVar</code>s of interest</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetBoundSA(double[] lblower, double[] lbupper, double[] ublower, double[] ubupper,
                                   ILOG.Concert.ILPMatrix matrix,
                                   int start, int num)
    {
        // Only a CpxLPMatrix exposes its variable list, so any other ILPMatrix throws
        // InvalidCastException. start and num index into that list.
        CpxLPMatrix _matrix = (CpxLPMatrix) matrix;
        GetBoundSA(lblower, lbupper, ublower, ubupper, _matrix._var,
                   start, num);
    }

    /// <summary>
    /// Retrieves the lower and upper bounds of the allowable coefficients for each
    /// <code>INumVar</code> that will leave the current basic solution optimal.
    /// It is to be mentioned that SELVATO allows computing the sensitivity analysis 
    /// for all variables or a range of variables being added.
    /// </summary>
    /// <param name="lblower">an array in which to store the lower lower bounds</param>
    /// <param name="lbupper">an array in which to store the lower upper bounds</param>
    /// <param name="ublower">an array in which to store the upper lower bounds</param>
    /// <param name="ubupper">an array in which to store the upper upper bounds</param> 
    /// <param name="var">the <code>INumVar</code>s of interest</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetBoundSA(double[] lblower, double[] lbupper, double[] ublower, double[] ubupper,
                                   ILOG.Concert.INumVar[] var)
    {
        // var must be non-null, and the output arrays need room for var.Length values each.
        GetBoundSA(lblower, lbupper, ublower, ubupper, var, 0, var.Length);
    }

    /// <summary>
    /// Retrieves the lower and upper bounds of the allowable coefficients for each
    /// <code>INumVar</code> that will leave the current basic solution optimal.
    /// It is to be mentioned that SELVATO allows computing the sensitivity analysis 
    /// for all variables or a range of variables being added.
    /// </summary>
    /// <param name="lblower">an array in which to store the lower lower bounds</param>
    /// <param name="lbupper">an array in which to store the lower upper bounds</param>
    /// <param name="ublower">an array in which to store the upper lower bounds</param>
    /// <param name="ubupper">an array in which to store the upper upper bounds</param> 
    /// <param name="var">the <code>INumVar</code>s of interest</param>
    /// <param name="start">the index of the first <code>INumVar</code> of interest</param>
    /// <param name="num">the number of <code>INumVar</code>s of interest</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetBoundSA(double[] lblower, double[] lbupper, double[] ublower, double[] ubupper,
                                   ILOG.Concert.INumVar[] var,
                                   int start, int num) 
    {
        // The slice is copied into a zero-based array, so the engine call below uses 0 and num
        // rather than start. The output arrays line up with the slice, not with the original var
        // positions. When num is 0, an empty array is passed and nothing is read from var.
        SelvatoIndex[] vars = new SelvatoIndex[num];
        for (int i = 0; i < num; i++) {
            vars[i] = ((CpxNumVar)var[i+start]).GetVarIndex();
        }
        _cplexi.GetBoundSA(lblower, lbupper, ublower, ubupper, vars, 0, num);
    }

    /// <summary>
    /// Determines the lower and upper bound values for objective coefficients
    /// for which the current basis remains optimal.
    /// </summary>
    /// <param name="lower">the lower value for which the current basis remains optimal</param>
    /// <param name="upper">the upper value for which the current basis remains optimal</param> 
    /// <param name="matrix">The linear part of the model to which the variables
    ///     belong.</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetObjSA(double[] lower, double[] upper, ILOG.Concert.ILPMatrix matrix)
    {
        // The whole matrix is covered, using every column of the matrix.
        GetObjSA(lower, upper, matrix, 0, matrix.Ncols);
    }
    
    /// <summary>
    /// Determines the lower and upper bound values for objective coefficients
    /// for which the current basis remains optimal.
    /// </summary>
    /// <param name="lower">the lower value for which the current basis remains optimal</param>
    /// <param name="upper">the upper value for which the current basis remains optimal</param> 
    /// <param name="matrix">The linear part of the model to which the variables belong.</param> 
    /// <param name="start">the index of the first variable of interest</param>
    /// <param name="num">the number of variables of interest</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetObjSA(double[] lower, double[] upper, ILOG.Concert.ILPMatrix matrix,
                                 int start, int num)
    {
        // The matrix is reduced to its variable list, and the variable overload does the index
        // mapping.
        CpxLPMatrix _matrix = (CpxLPMatrix) matrix;
        GetObjSA(lower, upper, _matrix._var, start, num);
    }

    /// <summary>
    /// Determines the lower and upper bound values for objective coefficients
    /// for which the current basis remains optimal.
    /// </summary>
    /// <param name="lower">the lower value for which the current basis remains optimal</param>
    /// <param name="upper">the upper value for which the current basis remains optimal</param> 
    /// <param name="var">the variables of interest</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetObjSA(double[] lower, double[] upper, ILOG.Concert.INumVar[] var)
    {
        // var must be non-null, and lower and upper need var.Length slots.
        GetObjSA(lower, upper, var, 0, var.Length);
    }

    /// <summary>
    /// Determines the lower and upper bound values for objective coefficients
    /// for which the current basis remains optimal.
    /// </summary>
    /// <param name="lower">the lower value for which the current basis remains optimal</param>
    /// <param name="upper">the upper value for which the current basis remains optimal</param> 
    /// <param name="var">the variables of interest</param>
    /// <param name="start">the index of the first variable of interest</param>
    /// <param name="num">the number of variables of interest</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetObjSA(double[] lower, double[] upper,
                                 ILOG.Concert.INumVar[] var, int start, int num) 
    {
        // Same rebasing as in GetBoundSA. vars[i] is var[start + i], and the engine is told to
        // read from 0 for num entries, so lower[i] and upper[i] describe var[start + i].
        SelvatoIndex[] vars = new SelvatoIndex[num];
        for (int i = 0; i < num; i++) {
            vars[i] = ((CpxNumVar)var[i+start]).GetVarIndex();
        }
        _cplexi.GetObjSA(lower, upper, vars, 0, num);
    }

    /// <summary>
    /// Determines the lower and upper bound values for constraint for which
    /// the current basis remains optimal without altering the associated
    /// optimal values.
    /// </summary>
    /// <param name="lblower">the lower lower bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="lbupper">the lower upper bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="ublower">the upper lower bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="ubupper">the upper upper bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param> 
    /// <param name="rng">the constraints of interest</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetRangeSA(double[] lblower, double[] lbupper, double[] ublower, double[] ubupper,
                                   ILOG.Concert.IRange[] rng)
    {
        // rng must be non-null, and each output array needs rng.Length slots.
        GetRangeSA(lblower, lbupper, ublower, ubupper, rng, 0, rng.Length);
    }

    /// <summary>
    /// Determines the lower and upper bound values for constraint for which
    /// the current basis remains optimal without altering the associated
    /// optimal values.
    /// </summary>
    /// <param name="lblower">the lower lower bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="lbupper">the lower upper bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="ublower">the upper lower bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="ubupper">the upper upper bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param> 
    /// <param name="rng">the constraints of interest</param>
    /// <param name="start">the index of the first constraint of interest</param>
    /// <param name="num">the number of constraints of interest</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetRangeSA(double[] lblower, double[] lbupper,
                                   double[] ublower, double[] ubupper,
                                   ILOG.Concert.IRange[] rng, int start, int num)
    {
        // The ranges are copied into a fresh zero-based CpxRange array, and the engine gets 0 and
        // num. Each rng element must be a CpxRange, or the cast throws before any sensitivity data
        // is requested.
        CpxRange[] rngs = new CpxRange[num];
        for (int i = 0; i < num; i++) {
            rngs[i] = (CpxRange)rng[i+start];
        }
        _cplexi.GetRangeSA(lblower, lbupper, ublower, ubupper, 
                           rngs, 0, num);
    }

    /// <summary>
    /// Determines the lower and upper bound values for constraint for which
    /// the current basis remains optimal without altering the associated
    /// optimal values.
    /// </summary>
    /// <param name="lblower">the lower lower bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="lbupper">the lower upper bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="ublower">the upper lower bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="ubupper">the upper upper bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param> 
    /// <param name="matrix">the linear part of the model to which the constraints of interest belong</param>
    /// <param name="start">the index of the first constraint of interest</param>
    /// <param name="num">the number of constraints of interest</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetRangeSA(double[] lblower, double[] lbupper, double[] ublower, double[] ubupper,
                                   ILOG.Concert.ILPMatrix matrix, int start, int num)
    {
        // The matrix form passes the matrix's own row list straight through with the caller's
        // start and num. The slice is therefore taken inside the engine call, not copied here.
        // matrix must be a CpxLPMatrix.
        _cplexi.GetRangeSA(lblower, lbupper, ublower, ubupper, 
                           ((CpxLPMatrix)matrix)._row, start, num);
    }

    /// <summary>
    /// Determines the lower and upper bound values for constraint for which
    /// the current basis remains optimal without altering the associated
    /// optimal values.
    /// </summary>
    /// <param name="lblower">the lower lower bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="lbupper">the lower upper bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="ublower">the upper lower bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="ubupper">the upper upper bound value for which the current basis remains optimal
    ///     without altering the associated optimal values</param> 
    /// <param name="matrix">the linear part of the model to which the constraints of interest belong</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetRangeSA(double[] lblower, double[] lbupper, double[] ublower, double[] ubupper,
                                   ILOG.Concert.ILPMatrix matrix)
    {
        // The whole matrix is covered: rows 0 up to Nrows - 1.
        GetRangeSA(lblower, lbupper, ublower, ubupper, 
                   matrix, 0, matrix.Nrows);
    }
    
    /// <summary>
    /// Determines the lower and upper bound values for constraint for which
    /// the current basis remains optimal without altering the associated
    /// optimal values.
    /// </summary>
    /// <param name="lower">the lower right hand side value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="upper">the upper right hand side value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="rng">the constraints of interest</param> 
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetRHSSA(double[] lower, double[] upper,
                                 ILOG.Concert.IRange[] rng)
    {
        // rng must be non-null, and lower and upper need rng.Length slots.
        GetRHSSA(lower, upper, rng, 0, rng.Length);
    }
    
    /// <summary>
    /// Determines the lower and upper bound values for constraint for which
    /// the current basis remains optimal without altering the associated
    /// optimal values.
    /// </summary>
    /// <param name="lower">the lower right hand side value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="upper">the upper right hand side value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="rng">the constraints of interest</param> 
    /// <param name="start">the index of the first constraint of interest</param>
    /// <param name="num">the number of constraints of interest</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetRHSSA(double[] lower, double[] upper,
                         ILOG.Concert.IRange[] rng, int start, int num)
    {
        // This is rebased like GetRangeSA. rngs[i] is rng[start + i], so lower[i] and upper[i]
        // belong to rng[start + i].
        CpxRange[] rngs = new CpxRange[num];
        for (int i = 0; i < num; i++) {
            rngs[i] = (CpxRange)rng[i+start];
        }
        _cplexi.GetRHSSA(lower, upper, rngs, 0, num);
    }

    /// <summary>
    /// Determines the lower and upper bound values for constraint for which
    /// the current basis remains optimal without altering the associated
    /// optimal values.
    /// </summary>
    /// <param name="lower">the lower right hand side value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="upper">the upper right hand side value for which the current basis remains optimal
    ///     without altering the associated optimal values</param> 
    /// <param name="matrix">the linear part of the model to which the constraints of interest belong</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetRHSSA(double[] lower, double[] upper,
                                 ILOG.Concert.ILPMatrix matrix)
    {
        // The whole matrix is covered, using every row of the matrix.
        GetRHSSA(lower, upper, matrix, 0, matrix.Nrows);
    }

    /// <summary>
    /// Determines the lower and upper bound values for constraint for which
    /// the current basis remains optimal without altering the associated
    /// optimal values.
    /// </summary>
    /// <param name="lower">the lower right hand side value for which the current basis remains optimal
    ///     without altering the associated optimal values</param>
    /// <param name="upper">the upper right hand side value for which the current basis remains optimal
    ///     without altering the associated optimal values</param> 
    /// <param name="matrix">the linear part of the model to which the constraints of interest belong</param>
    /// <param name="start">the index of the first constraint of interest</param>
    /// <param name="num">the number of constraints of interest</param>
    /// <exception cref="ILOG.Concert.Exception">If sensitivity information cannot be retrieved.</exception>
    public virtual void GetRHSSA(double[] lower, double[] upper,
                                 ILOG.Concert.ILPMatrix matrix, int start, int num)
    {
        // The row list of a CpxLPMatrix is handed over as is, and the slice is chosen by start and
        // num on the engine side. Any other ILPMatrix implementation fails the cast.
        _cplexi.GetRHSSA(lower, upper, ((CpxLPMatrix)matrix)._row, start, num);
    }

    /// <summary>
    /// The annotation lists are excluded from serialization and are created once per instance. They
    /// are typed by LONG_TRAITS and DOUBLE_TRAITS respectively.
    /// </summary>
    [System.NonSerialized]
    private readonly AnnotationList<LongAnnotation, long, long[]>
        longAnnotations = new AnnotationList<LongAnnotation, long, long[]>(LONG_TRAITS);

    [System.NonSerialized]
    private readonly AnnotationList<DoubleAnnotation, double, double[]>
        doubleAnnotations = new AnnotationList<DoubleAnnotation, double, double[]>(DOUBLE_TRAITS);

    /// <summary>
    /// Retrieves the quality of an MIP optimization result.
    /// </summary>
    /// <param name="which">Quality selector.</param>
    /// <exception cref="ILOG.Concert.Exception">If Selvato is unable to determine
    /// the value for the current problem.</exception>
    /// <value>The quality and gap value.</value>
    public virtual Quality GetQuality(Selvato.QualityType which)
    {
        // The engine call receives only the integer code of the selector, so the typed selector is
        // copied onto the returned object afterwards. -1 requests the quality of the incumbent
        // rather than of a pool solution.
        Quality qual = _cplexi.GetQuality(which.GetValue(), -1);
        qual.type = which;
        return qual;
    }        

    /// <summary>
    /// Retrieves the quality and gap value for a specific solution.
    /// </summary>
    /// <param name="which">Quality selector.</param>
    /// <param name="soln">The index of the solution of interest.</param>
    /// <exception cref="ILOG.Concert.Exception">If Selvato is unable to determine
    /// the value for the current problem.</exception>
    /// <value>The quality and gap value.</value>
    public virtual Quality GetQuality(Selvato.QualityType which, int soln)
    {
        // soln selects a solution by index, and the typed selector is attached after the call, as
        // in the other overload.
        Quality qual = _cplexi.GetQuality(which.GetValue(), soln);
        qual.type = which;
        return qual;
    }        

    /// <summary>
    /// Returns the output stream used by the optimizer.
    /// </summary>
    public virtual System.IO.TextWriter Output()
    {
        return _cplexi.Output();
    }

    /// <summary>
    /// Returns the warning stream used by the optimizer.
    /// </summary>
    public virtual System.IO.TextWriter Warning()
    {
        return _cplexi.Warning();
    }

    /// <summary>
    /// Sets the output stream used by the optimizer.
    /// </summary>
    /// <param name="s">the new output stream</param>
    public virtual void SetOut(System.IO.TextWriter s)
    {
        _cplexi.SetOut(s);
    }

    /// <summary>
    /// Sets the warning stream used by the optimizer.
    /// </summary>
    /// <param name="s">the new warning stream</param>
    public virtual void SetWarning(System.IO.TextWriter s)
    {
        _cplexi.SetWarning(s);
    }

    /// <summary>
    /// Performs bound strengthening and detects redundant rows.
    /// </summary>
    /// <param name="vars">the variables of interest</param>
    /// <param name="redlb">array in which to store the strengthened lower bounds</param>
    /// <param name="redub">array in which to store the strengthened upper bounds</param>
    /// <param name="rngs">the constraints of interest</param>
    /// <param name="redundant">array in which to store the redundancy indicators</param>
    public virtual void BasicPresolve(ILOG.Concert.INumVar[] vars, double[] redlb, double[] redub,
                                      ILOG.Concert.IRange[] rngs, bool[] redundant)
    {
        _cplexi.BasicPresolve(vars, redlb, redub, rngs, redundant);
    }

    /// <summary>
    /// Solves the active model.
    /// </summary>
    /// <returns>true if a feasible solution has been found</returns>
    public virtual bool Solve()
    {
        // _setOaasThreads runs with this optimizer before the solve starts.
        _setOaasThreads(this);

        return _cplexi.Solve();
    }

    /// <summary>
    /// Solves the active model using the given parameter sets.
    /// </summary>
    /// <param name="paramsets">the parameter sets to use</param>
    /// <returns>true if a feasible solution has been found</returns>
    public virtual bool Solve(Selvato.ParameterSet[] paramsets)
    {
        return _cplexi.Solve(paramsets);
    }

    /// <summary>
    /// Solves the fixed problem of the incumbent solution.
    /// </summary>
    /// <returns>true if the fixed problem is primal feasible</returns>
    public virtual bool SolveFixed()
    {
        // The engine call's own result is not used. Success is judged by primal feasibility after
        // the fixed solve, and -1 selects the incumbent.
        _cplexi.SolveFixed(-1);
        return _cplexi.IsPfeas();
    }

    /// <summary>
    /// Solves the fixed problem of the specified solution.
    /// </summary>
    /// <param name="soln">the index of the solution of interest</param>
    /// <returns>true if the fixed problem is primal feasible</returns>
    public virtual bool SolveFixed(int soln)
    {
        // The outcome comes from IsPfeas after the solve, not from SolveFixed. soln picks the
        // solution whose fixed problem is solved.
        _cplexi.SolveFixed(soln);
        return _cplexi.IsPfeas();
    }

    /// <summary>
    /// Tunes the parameters for the active model.
    /// </summary>
    /// <returns>the tuning status</returns>
    public virtual int TuneParam()
    {
        // A null fixed set means no parameter is held fixed during tuning.
        return _cplexi.TuneParam((Selvato.ParameterSet)null);
    }

    /// <summary>
    /// Tunes the parameters for the active model, keeping the given parameters fixed.
    /// </summary>
    /// <param name="fixedset">the parameters to keep fixed</param>
    /// <returns>the tuning status</returns>
    public virtual int TuneParam(Selvato.ParameterSet fixedset)
    {
        return _cplexi.TuneParam(fixedset);
    }

    /// <summary>
    /// Tunes the parameters for the models in the given files.
    /// </summary>
    /// <param name="filenames">the model files</param>
    /// <returns>the tuning status</returns>
    public virtual int TuneParam(string[] filenames)
    {
        // A null fixed set means every parameter may be tuned across the given files.
        return _cplexi.TuneParam(filenames, (Selvato.ParameterSet)null);
    }

    /// <summary>
    /// Tunes the parameters for the models in the given files, keeping the given parameters fixed.
    /// </summary>
    /// <param name="filenames">the model files</param>
    /// <param name="fixedset">the parameters to keep fixed</param>
    /// <returns>the tuning status</returns>
    public virtual int TuneParam(string[] filenames, Selvato.ParameterSet fixedset)
    {
        return _cplexi.TuneParam(filenames, fixedset);
    }

    internal virtual long GetNiterations64()
    {
        // With no SelvatoI attached, the counter reads 0 instead of throwing. Every counter below
        // follows the same rule.
        if (_cplexi != null) {
            return _cplexi.GetNiterations();
        }
        return 0L;
    }

    /// <summary>
    /// The number of iterations of the last solve.
    /// </summary>
    public long Niterations64
    {
        get {
            // The property just forwards to the internal getter, so the null check there also
            // covers property reads.
            return GetNiterations64();
        }
    }

    internal virtual long GetNphaseOneIterations64()
    {
        if (_cplexi != null) {
            return _cplexi.GetNphaseOneIterations();
        }
        return 0L;
    }

    /// <summary>
    /// The number of phase one iterations of the last solve.
    /// </summary>
    public long NphaseOneIterations64
    {
        get {
            return GetNphaseOneIterations64();
        }
    }

    internal virtual long GetNbarrierIterations64()
    {
        if (_cplexi != null) {
            return _cplexi.GetNbarrierIterations();
        }
        return 0L;
    }

    /// <summary>
    /// The number of barrier iterations of the last solve.
    /// </summary>
    public long NbarrierIterations64
    {
        get {
            return GetNbarrierIterations64();
        }
    }

    internal virtual long GetNsiftingIterations64()
    {
        if (_cplexi != null) {
            return _cplexi.GetNsiftingIterations();
        }
        return 0L;
    }

    /// <summary>
    /// The number of sifting iterations of the last solve.
    /// </summary>
    public long NsiftingIterations64
    {
        get {
            return GetNsiftingIterations64();
        }
    }

    internal virtual long GetNsiftingPhaseOneIterations64()
    {
        if (_cplexi != null) {
            return _cplexi.GetNsiftingPhaseOneIterations();
        }
        return 0L;
    }

    /// <summary>
    /// The number of sifting phase one iterations of the last solve.
    /// </summary>
    public long NsiftingPhaseOneIterations64
    {
        get {
            return GetNsiftingPhaseOneIterations64();
        }
    }

    internal virtual long GetNcrossDExch64()
    {
        if (_cplexi != null) {
            return _cplexi.GetNcrossDExch();
        }
        return 0L;
    }

    /// <summary>
    /// The number of dual exchange operations in the crossover of the last solve.
    /// </summary>
    public long NcrossDExch64
    {
        get {
            return GetNcrossDExch64();
        }
    }

    internal virtual long GetNcrossDPush64()
    {
        if (_cplexi != null) {
            return _cplexi.GetNcrossDPush();
        }
        return 0L;
    }

    /// <summary>
    /// The number of dual push operations in the crossover of the last solve.
    /// </summary>
    public long NcrossDPush64
    {
        get {
            return GetNcrossDPush64();
        }
    }

    internal virtual long GetNcrossPExch64()
    {
        if (_cplexi != null) {
            return _cplexi.GetNcrossPExch();
        }
        return 0L;
    }

    /// <summary>
    /// The number of primal exchange operations in the crossover of the last solve.
    /// </summary>
    public long NcrossPExch64
    {
        get {
            return GetNcrossPExch64();
        }
    }

    internal virtual long GetNcrossPPush64()
    {
        if (_cplexi != null) {
            return _cplexi.GetNcrossPPush();
        }
        return 0L;
    }

    /// <summary>
    /// The number of primal push operations in the crossover of the last solve.
    /// </summary>
    public long NcrossPPush64
    {
        get {
            return GetNcrossPPush64();
        }
    }

    internal virtual int GetNiterations()
    {
        if (_cplexi != null) {
            // The 64-bit engine count is narrowed to int through SelvatoI.TruncateLong. Use
            // Niterations64 when counts can exceed the int range.
            return SelvatoI.TruncateLong(_cplexi.GetNiterations());
        }
        return 0;
    }

    /// <summary>
    /// The number of iterations of the last solve.
    /// </summary>
    public int Niterations
    {
        // This is the int view of the same count as Niterations64 and may differ from it for very
        // large values.
        get {
            return GetNiterations();
        }
    }

    internal virtual int GetNphaseOneIterations()
    {
        if (_cplexi != null) {
            return SelvatoI.TruncateLong(_cplexi.GetNphaseOneIterations());
        }
        return 0;
    }

    /// <summary>
    /// The number of phase one iterations of the last solve.
    /// </summary>
    public int NphaseOneIterations
    {
        get {
            return GetNphaseOneIterations();
        }
    }

    internal virtual int GetNbarrierIterations()
    {
        if (_cplexi != null) {
            return SelvatoI.TruncateLong(_cplexi.GetNbarrierIterations());
        }
        return 0;
    }

    /// <summary>
    /// The number of barrier iterations of the last solve.
    /// </summary>
    public int NbarrierIterations
    {
        get {
            return GetNbarrierIterations();
        }
    }

    internal virtual int GetNsiftingIterations()
    {
        if (_cplexi != null) {
            return SelvatoI.TruncateLong(_cplexi.GetNsiftingIterations());
        }
        return 0;
    }

    /// <summary>
    /// The number of sifting iterations of the last solve.
    /// </summary>
    public int NsiftingIterations
    {
        get {
            return GetNsiftingIterations();
        }
    }

    internal virtual int GetNsiftingPhaseOneIterations()
    {
        if (_cplexi != null) {
            return SelvatoI.TruncateLong(_cplexi.GetNsiftingPhaseOneIterations());
        }
        return 0;
    }

    /// <summary>
    /// The number of sifting phase one iterations of the last solve.
    /// </summary>
    public int NsiftingPhaseOneIterations
    {
        get {
            return GetNsiftingPhaseOneIterations();
        }
    }

    internal virtual int GetNcrossDExch()
    {
        if (_cplexi != null) {
            return SelvatoI.TruncateLong(_cplexi.GetNcrossDExch());
        }
        return 0;
    }

    /// <summary>
    /// The number of dual exchange operations in the crossover of the last solve.
    /// </summary>
    public int NcrossDExch
    {
        get {
            return GetNcrossDExch();
        }
    }

    internal virtual int GetNcrossDPush()
    {
        if (_cplexi != null) {
            return SelvatoI.TruncateLong(_cplexi.GetNcrossDPush());
        }
        return 0;
    }

    /// <summary>
    /// The number of dual push operations in the crossover of the last solve.
    /// </summary>
    public int NcrossDPush
    {
        get {
            return GetNcrossDPush();
        }
    }

    internal virtual int GetNcrossPExch()
    {
        if (_cplexi != null) {
            return SelvatoI.TruncateLong(_cplexi.GetNcrossPExch());
        }
        return 0;
    }

    /// <summary>
    /// The number of primal exchange operations in the crossover of the last solve.
    /// </summary>
    public int NcrossPExch
    {
        get {
            return GetNcrossPExch();
        }
    }

    internal virtual int GetNcrossPPush()
    {
        if (_cplexi != null) {
            return SelvatoI.TruncateLong(_cplexi.GetNcrossPPush());
        }
        return 0;
    }

    /// <summary>
    /// The number of primal push operations in the crossover of the last solve.
    /// </summary>
    public int NcrossPPush
    {
        get {
            return GetNcrossPPush();
        }
    }

    internal virtual int GetNdualSuperbasics()
    {
        if (_cplexi != null) {
            // This is narrowed to int like the iteration counters, and with no SelvatoI it reads
            // 0.
            return SelvatoI.TruncateLong(_cplexi.GetNdualSuperbasics());
        }
        return 0;
    }

    /// <summary>
    /// The number of dual superbasic variables in the current solution.
    /// </summary>
    public int NdualSuperbasics
    {
        get {
            return GetNdualSuperbasics();
        }
    }

    internal virtual int GetNprimalSuperbasics()
    {
        if (_cplexi != null) {
            return SelvatoI.TruncateLong(_cplexi.GetNprimalSuperbasics());
        }
        return 0;
    }

    /// <summary>
    /// The number of primal superbasic variables in the current solution.
    /// </summary>
    public int NprimalSuperbasics
    {
        get {
            return GetNprimalSuperbasics();
        }
    }

    internal virtual int GetNnodes()
    {
        if (_cplexi != null) {
            // The node count is narrowed to int. Nnodes64 returns the untouched long value.
            return SelvatoI.TruncateLong(_cplexi.GetNnodes());
        }
        return 0;
    }

    /// <summary>
    /// The number of branch-and-cut nodes processed in the last solve.
    /// </summary>
    public int Nnodes
    {
        get {
            return GetNnodes();
        }
    }

    internal virtual int GetNnodesLeft()
    {
        if (_cplexi != null) {
            return SelvatoI.TruncateLong(_cplexi.GetNnodesLeft());
        }
        return 0;
    }

    /// <summary>
    /// The number of unexplored branch-and-cut nodes.
    /// </summary>
    public int NnodesLeft
    {
        get {
            return GetNnodesLeft();
        }
    }

    internal virtual int GetIncumbentNode()
    {
        if (_cplexi != null) {
            // This is narrowed to int. IncumbentNode64 keeps the full long value.
            return SelvatoI.TruncateLong(_cplexi.GetIncumbentNode());
        }
        return 0;
    }

    /// <summary>
    /// The node at which the incumbent solution was found.
    /// </summary>
    public int IncumbentNode
    {
        get {
            return GetIncumbentNode();
        }
    }

    internal virtual long GetNnodes64()
    {
        if (_cplexi != null) {
            // The 64-bit form returns the engine's long count with no narrowing, and 0 when no
            // SelvatoI is attached.
            return _cplexi.GetNnodes();
        }
        return 0L;
    }

    /// <summary>
    /// The number of branch-and-cut nodes processed in the last solve.
    /// </summary>
    public long Nnodes64
    {
        get {
            return GetNnodes64();
        }
    }

    internal virtual long GetNnodesLeft64()
    {
        if (_cplexi != null) {
            return _cplexi.GetNnodesLeft();
        }
        return 0L;
    }

    /// <summary>
    /// The number of unexplored branch-and-cut nodes.
    /// </summary>
    public long NnodesLeft64
    {
        get {
            return GetNnodesLeft64();
        }
    }

    internal virtual long GetIncumbentNode64()
    {
        if (_cplexi != null) {
            return _cplexi.GetIncumbentNode();
        }
        return 0L;
    }

    /// <summary>
    /// The node at which the incumbent solution was found.
    /// </summary>
    public long IncumbentNode64
    {
        get {
            return GetIncumbentNode64();
        }
    }

    /// <summary>
    /// Returns the number of cuts of the specified type.
    /// </summary>
    /// <param name="which">the cut type</param>
    /// <returns>the number of cuts</returns>
    public virtual int GetNcuts(int which)
    {
        return _cplexi.GetNcuts(which);
    }

    /// <summary>
    /// Sets the branching priority of a variable.
    /// </summary>
    /// <param name="var">the variable</param>
    /// <param name="pri">the priority</param>
    public virtual void SetPriority(ILOG.Concert.INumVar var, int pri)
    {
        // An unknown variable throws before the engine is called.
        _cplexi.SetPriority(GetIndexOrException(var), pri);
    }

    /// <summary>
    /// Sets the branching priorities of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    /// <param name="pri">the priorities</param>
    public virtual void SetPriorities(ILOG.Concert.INumVar[] var, int[] pri)
    {
        // var must be non-null, and pri must be at least var.Length long, because the full array
        // is the slice.
        SetPriorities(var, pri, 0, var.Length);
    }

    /// <summary>
    /// Sets the branching priorities of a slice of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    /// <param name="pri">the priorities</param>
    /// <param name="start">the index of the first variable of interest</param>
    /// <param name="num">the number of variables of interest</param>
    public virtual void SetPriorities(ILOG.Concert.INumVar[] var, int[] pri, int start, int num)
    {
        // inds is absolute (sized start + num), and pri is read with the same start and num. So
        // pri[i] is the priority for var[i], not for var[i - start].
        SelvatoIndex[] inds = GetIndexOrException(var, start, num);
        _cplexi.SetPriorities(inds, pri, start, num);
    }

    private SelvatoIndex GetIndexOrException(ILOG.Concert.INumVar var)
    {
        // This is the only place the single-variable setters and getters resolve an index, so
        // SetPriority, SetDirection, GetPriority and GetDirection all share its failure rule.
        SelvatoIndex ind = ((CpxNumVar)var).GetVarIndex();
        // A null index or a negative value both mean the variable cannot be addressed in this
        // optimizer. Either one throws UnknownObjectException naming the variable instead of
        // passing a bad index to the engine. The cast also means any INumVar that is not a
        // CpxNumVar throws InvalidCastException here.
        if (ind == null || ind.GetValue() < 0) {
            throw new Selvato.UnknownObjectException(var);
        }
        return ind;
    }

    /// <summary>
    /// Builds the index array at absolute positions: it is sized start + num and only slots start
    /// to start + num - 1 are filled, so slots below start stay null. Callers pass the same start
    /// and num on, so the engine reads exactly the filled slots. Each element goes through the
    /// single-variable check, so one unknown variable aborts the whole batch with
    /// UnknownObjectException. Nothing has been sent to the engine at that point.
    /// </summary>
    private SelvatoIndex[] GetIndexOrException(ILOG.Concert.INumVar[] var, int start, int num)
    {
        int end = start + num;
        SelvatoIndex[] inds = new SelvatoIndex[end];
        for (int i = start; i < end; ++i) {
            inds[i] = GetIndexOrException(var[i]);
        }
        return inds;
    }

    /// <summary>
    /// Sets the branching direction of a variable.
    /// </summary>
    /// <param name="var">the variable</param>
    /// <param name="dir">the branching direction</param>
    public virtual void SetDirection(ILOG.Concert.INumVar var, Selvato.BranchDirection dir)
    {
        _cplexi.SetDirection(GetIndexOrException(var), dir.GetValue());
    }

    /// <summary>
    /// Sets the branching directions of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    /// <param name="brdir">the branching directions</param>
    public virtual void SetDirections(ILOG.Concert.INumVar[] var, Selvato.BranchDirection[] brdir)
    {
        // var must be non-null, and brdir must cover every position in var.
        SetDirections(var, brdir, 0, var.Length);
    }

    /// <summary>
    /// Sets the branching directions of a slice of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    /// <param name="brdir">the branching directions</param>
    /// <param name="start">the index of the first variable of interest</param>
    /// <param name="num">the number of variables of interest</param>
    public virtual void SetDirections(ILOG.Concert.INumVar[] var, Selvato.BranchDirection[] brdir,
                                      int start, int num)
    {
        // The directions are converted to their integer codes, because the engine takes ints. The
        // array is laid out at absolute positions to pair with the index array built below at the
        // same positions. brdir must therefore be at least start + num long, even though only the
        // slice is read.
        int end = start + num;
        int[] dirs = new int[end];
        for (int i = start; i < end; ++i) {
            dirs[i] = brdir[i].GetValue();
        }
        // Indices are resolved after the direction codes are built. An unknown variable still
        // throws before the engine is called, so a failing batch changes no directions.
        SelvatoIndex[] inds = GetIndexOrException(var, start, num);
        _cplexi.SetDirections(inds, dirs, start, num);
    }

    /// <summary>
    /// Removes the branching priority of a variable.
    /// </summary>
    /// <param name="var">the variable</param>
    public virtual void DelPriority(ILOG.Concert.INumVar var)
    {
        // Priority 0 is what a removed priority reads as, so deleting reuses SetPriority and its
        // index check.
        SetPriority(var, 0);
    }

    /// <summary>
    /// Removes the branching priorities of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    public virtual void DelPriorities(ILOG.Concert.INumVar[] var)
    {
        // The whole array is cleared, so var must be non-null.
        DelPriorities(var, 0, var.Length);
    }

    /// <summary>
    /// Removes the branching priorities of a slice of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    /// <param name="start">the index of the first variable of interest</param>
    /// <param name="num">the number of variables of interest</param>
    public virtual void DelPriorities(ILOG.Concert.INumVar[] var, int start, int num)
    {
        int end = start + num;
        // The array is sized start + num and set to zero at absolute positions, matching the
        // layout SetPriorities expects. Removing a priority is expressed as setting it to 0, so
        // this goes through the same index check and engine call as a normal set.
        int[] pri = new int[end];
        for (int i = start; i < end; ++i) {
            pri[i] = 0;
        }
        SetPriorities(var, pri, start, num);
    }

    /// <summary>
    /// Removes the branching direction of a variable.
    /// </summary>
    /// <param name="var">the variable</param>
    public virtual void DelDirection(ILOG.Concert.INumVar var)
    {
        // Global is the direction that stands for "no direction set" here.
        SetDirection(var, Selvato.BranchDirection.Global);
    }

    /// <summary>
    /// Removes the branching directions of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    public virtual void DelDirections(ILOG.Concert.INumVar[] var)
    {
        // The whole array is cleared, so var must be non-null.
        DelDirections(var, 0, var.Length);
    }

    /// <summary>
    /// Removes the branching directions of a slice of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    /// <param name="start">the index of the first variable of interest</param>
    /// <param name="num">the number of variables of interest</param>
    public virtual void DelDirections(ILOG.Concert.INumVar[] var, int start, int num)
    {
        int end = start + num;
        // Removal is expressed as setting BranchDirection.Global on every variable in the slice.
        // The array uses the absolute layout that SetDirections reads, so only slots start to
        // start + num - 1 matter.
        Selvato.BranchDirection[] dirs = new Selvato.BranchDirection[end];
        for (int i = start; i < end; ++i) {
            dirs[i] = Selvato.BranchDirection.Global;
        }
        SetDirections(var, dirs, start, num);
    }

    /// <summary>
    /// Returns the branching priority of a variable.
    /// </summary>
    /// <param name="var">the variable</param>
    /// <returns>the priority</returns>
    public virtual int GetPriority(ILOG.Concert.INumVar var)
    {
        return _cplexi.GetPriority(GetIndexOrException(var));
    }

    /// <summary>
    /// Returns the branching priorities of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    /// <returns>the priorities</returns>
    public virtual int[] GetPriorities(ILOG.Concert.INumVar[] var)
    {
        // The whole array is read, so var must be non-null, and the result has var.Length entries.
        return GetPriorities(var, 0, var.Length);
    }

    /// <summary>
    /// Returns the branching priorities of a slice of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    /// <param name="start">the index of the first variable of interest</param>
    /// <param name="num">the number of variables of interest</param>
    /// <returns>the priorities</returns>
    public virtual int[] GetPriorities(ILOG.Concert.INumVar[] var, int start, int num)
    {
        // The indices are absolute, but pri has only num slots. The engine is given start and num
        // along with both arrays, and the result is returned as a zero-based array of length num.
        SelvatoIndex[] inds = GetIndexOrException(var, start, num);
        int[] pri = new int[num];
        _cplexi.GetPriorities(pri, inds, start, num);
        return pri;
    }

    /// <summary>
    /// Returns the branching direction of a variable.
    /// </summary>
    /// <param name="var">the variable</param>
    /// <returns>the branching direction</returns>
    public virtual Selvato.BranchDirection GetDirection(ILOG.Concert.INumVar var)
    {
        SelvatoIndex ind = GetIndexOrException(var);
        // The engine returns an integer code, which is mapped back to the enum through
        // BranchDirection.GetDirection.
        return Selvato.BranchDirection.GetDirection(_cplexi.GetDirection(ind));
    }

    /// <summary>
    /// Returns the branching directions of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    /// <returns>the branching directions</returns>
    public virtual Selvato.BranchDirection[] GetDirections(ILOG.Concert.INumVar[] var)
    {
        // The whole array is read, so var must be non-null.
        return GetDirections(var, 0, var.Length);
    }

    /// <summary>
    /// Returns the branching directions of a slice of variables.
    /// </summary>
    /// <param name="var">the variables</param>
    /// <param name="start">the index of the first variable of interest</param>
    /// <param name="num">the number of variables of interest</param>
    /// <returns>the branching directions</returns>
    public virtual Selvato.BranchDirection[] GetDirections(ILOG.Concert.INumVar[] var, int start, int num)
    {
        // The index array is absolute, while the returned directions are zero-based. result[i]
        // belongs to var[start + i]. The engine reports integer codes, which are mapped back to
        // BranchDirection values below.
        SelvatoIndex[] inds = GetIndexOrException(var, start, num);
        int[] dirs = new int[num];
        _cplexi.GetDirections(dirs, inds, start, num);
        Selvato.BranchDirection[] result = new Selvato.BranchDirection[num];
        for (int i = 0; i < num; ++i) {
            result[i] = Selvato.BranchDirection.GetDirection(dirs[i]);
        }
        return result;
    }

    /// <summary>
    /// Writes the priority order to a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void WriteOrder(string name)
    {
        _cplexi.WriteOrder(name);
    }

    /// <summary>
    /// Writes the conflict to a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void WriteConflict(string name)
    {
        _cplexi.WriteConflict(name);
    }

    /// <summary>
    /// Writes the parameter settings to a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void WriteParam(string name)
    {
        _cplexi.WriteParam(name);
    }

    /// <summary>
    /// Writes the current basis to a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void WriteBasis(string name)
    {
        _cplexi.WriteBasis(name);
    }

    /// <summary>
    /// Writes the incumbent solution to a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void WriteSolution(string name)
    {
        // -1 selects the incumbent solution, matching the convention in GetQuality and SolveFixed.
        _cplexi.WriteSolution(name, -1);
    }

    /// <summary>
    /// Writes the specified solution to a file.
    /// </summary>
    /// <param name="name">the file name</param>
    /// <param name="soln">the index of the solution of interest</param>
    public virtual void WriteSolution(string name, int soln)
    {
        _cplexi.WriteSolution(name, soln);
    }

    /// <summary>
    /// Writes all solutions in the solution pool to a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void WriteSolutions(string name)
    {
        _cplexi.WriteSolutions(name);
    }

    /// <summary>
    /// Writes a range of MIP starts to a file.
    /// </summary>
    /// <param name="name">the file name</param>
    /// <param name="first">the index of the first MIP start to write</param>
    /// <param name="num">the number of MIP starts to write</param>
    public virtual void WriteMIPStarts(string name, int first, int num)
    {
        _cplexi.WriteMIPStarts(name, first, num);
    }

    /// <summary>
    /// Writes all MIP starts to a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void WriteMIPStarts(string name)
    {
        // int.MaxValue is passed as the count so that all MIP starts from index 0 are written
        // without counting them first.
        WriteMIPStarts(name, 0, int.MaxValue);
    }

    /// <summary>
    /// Reads a priority order from a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void ReadOrder(string name)
    {
        _cplexi.ReadOrder(name);
    }

    /// <summary>
    /// Reads parameter settings from a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void ReadParam(string name)
    {
        _cplexi.ReadParam(name);
    }

    /// <summary>
    /// Reads a basis from a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void ReadBasis(string name)
    {
        _cplexi.ReadBasis(name);
    }

    /// <summary>
    /// Reads start information from a file.
    /// </summary>
    /// <param name="name">the file name</param>
    [System.Obsolete("Since V20.1.0")]
    public virtual void ReadSolution(string name)
    {
        // This is kept only as an alias, so it behaves exactly like ReadStartInfo.
        ReadStartInfo(name);
    }

    /// <summary>
    /// Reads start information from a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void ReadStartInfo(string name)
    {
        _cplexi.ReadStartInfo(name);
    }

    /// <summary>
    /// Reads MIP starts from a file.
    /// </summary>
    /// <param name="name">the file name</param>
    public virtual void ReadMIPStarts(string name)
    {
        _cplexi.ReadMIPStarts(name);
    }

    /// <summary>
    /// Installs a callback.
    /// </summary>
    /// <param name="cb">the callback to install</param>
    /// <exception cref="ILOG.Concert.Exception">If the callback is already used by another optimizer.</exception>
    public virtual void Use(Selvato.Callback cb)
    {
        // Installing the same callback twice on this optimizer is a no-op, not an error. A
        // callback already owned by a different optimizer is rejected, so one callback object
        // never belongs to two optimizers at once.
        if (cb.cb.GetSelvato() == this) {
            return;
        }
        if (cb.cb.GetSelvato() != null) {
            throw new ILOG.Concert.Exception("callback already in use");
        }
        // The engine registration happens before ownership is recorded. If SetCallback throws, the
        // callback keeps no owner and can be offered again.
        _cplexi.SetCallback(cb.cb);
        cb.cb.SetSelvato(this);
    }

    /// <summary>
    /// Removes an installed callback.
    /// </summary>
    /// <param name="cb">the callback to remove</param>
    public virtual void Remove(Selvato.Callback cb)
    {
        // A null callback, a callback with no inner object, or one owned by another optimizer is
        // ignored silently. Remove never throws for a callback that was not installed here.
        if (cb == null || cb.cb == null || cb.cb.GetSelvato() != this) {
            return;
        }
        // Ownership is cleared before the engine-side removal. After this call the callback can be
        // passed to Use on any optimizer, even if the engine removal itself fails.
        cb.cb.SetSelvato(null);
        _cplexi.RemoveCallback(cb.cb);
    }

    /// <summary>
    /// Removes all installed callbacks.
    /// </summary>
    public virtual void ClearCallbacks()
    {
        _cplexi.ClearCallbacks();
    }

    /// <summary>
    /// Returns an unbounded direction of an unbounded problem.
    /// </summary>
    /// <returns>the unbounded direction</returns>
    public virtual ILOG.Concert.ILinearNumExpr GetRay()
    {
        return _cplexi.GetRay();
    }

    /// <summary>
    /// Returns the diverging variable or constraint of an unbounded or infeasible problem.
    /// </summary>
    /// <returns>the diverging modeling object</returns>
    public virtual ILOG.Concert.ICopyable GetDiverging()
    {
        return _cplexi.GetDiverging();
    }

    /// <summary>
    /// Computes a proof of infeasibility for an infeasible problem.
    /// </summary>
    /// <param name="rng">array in which to store the constraints of the proof</param>
    /// <param name="y">array in which to store the proof values</param>
    /// <returns>the proof value</returns>
    public virtual double DualFarkas(ILOG.Concert.IConstraint[] rng, double[] y)
    {
        // rng and y are filled by the engine, so they are outputs here, not inputs.
        return _cplexi.DualFarkas(rng, y);
    }

};
}
