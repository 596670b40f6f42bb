using System;

using ILOG.Concert;

namespace ILOG.SELVATO
{
    /// <summary>
    /// <para>The representation of a SELVATO runtime and the class that is the entry
    /// point to SELVATO.</para>
    /// </summary>
    public partial class Selvato : SelvatoModeler, System.IDisposable
    {
        /// <summary>
        /// The optimizer handle is not serialized. After deserialization it is null, and only the
        /// members that check for null can still be used.
        /// </summary>
        [NonSerialized()]
        internal SelvatoI _cplexi;
        [NonSerialized()]
        private Concert.CloneManager _copier;

        /// <summary>
        /// This sentinel solution index means the current solution. With it, single-variable values
        /// are read from the cached x vector, and it is the soln the slack overloads without one
        /// pass on.
        /// </summary>
        public const int IncumbentId = -1;
        public const int CPX_BENDERS_MASTERVALUE = 0;

        private static void _setOaasThreads(Selvato selvato) { }

        /// <summary>
        /// Make a non-copyable object unable to be cloned.
        /// </summary>
        public override ICopyable MakeClone(CloneManager copy)
        {
            // The cloning protocol is refused outright; copies of other objects are made through
            // GetClone instead.
            throw new NotSupportedException();
        }

        public void VisitChildren(ICopyableVisitor visitor) { }

        /// <summary>
        /// Return a clone of "obj" made with this object's clone manager.
        /// </summary>
        public virtual ICopyable GetClone(ICopyable obj)
        {
            // The clone is made with this instance's clone manager. That manager is not
            // serialized, so it is not restored with the object.
            return obj.MakeClone(_copier);
        }

        /// <summary>
        /// See Concert documentation.
        /// </summary>
        public override void SetModel(IModel model)
        {
            // The order matters. The constraint hook is removed from the old model while _model
            // still refers to it, base.SetModel then replaces _model, and the hook is installed on
            // the new model with the same SelvatoI.
            _model.UninstallCon();
            base.SetModel(model);
            _model.InstallCon(_cplexi);
        }

        /// <summary>
        /// See Concert documentation.
        /// </summary>
        public virtual void DeleteNames()
        {
            // Names are cleared in two places, the model itself and the optimizer. Both calls are
            // needed for names to be gone from both sides.
            _model.SetName(null);
            _cplexi.DeleteNames();
        }

        /// <summary>
        /// <para>Add a user cut.</para>
        /// </summary>
        /// <param name="cut">It represents the cut.</param>
        /// <returns>The added cut.</returns>
        public virtual IRange AddUserCut(IRange cut)
        {
            IRange[] array = { cut };
            AddUserCuts(array, 0, 1);
            return cut;
        }

        /// <summary>
        /// <para>Add an array of user cuts.</para>
        /// </summary>
        /// <param name="cuts">The array containing the user cuts.</param>
        /// <returns>The added cuts.</returns>
        public virtual IRange[] AddUserCuts(IRange[] cuts)
        {
            return AddUserCuts(cuts, 0, cuts.Length);
        }

        /// <summary>
        /// <para>Add "num" user cuts of the "cuts" array, starting from index
        /// "start".</para>
        /// </summary>
        /// <param name="cuts">The array containing the cuts.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of cuts to be added.</param>
        /// <returns>The added cuts.</returns>
        public virtual IRange[] AddUserCuts(IRange[] cuts, int start, int num)
        {
            // The final argument picks the cut pool. 0 is the user-cut pool that ClearUserCuts
            // empties, and 1 is the lazy-constraint pool that ClearLazyConstraints empties.
            _cplexi.AddCuts(cuts, start, num, 0);
            // The whole input array is returned, not only the slice start through start + num - 1
            // that was added.
            return cuts;
        }

        /// <summary>
        /// <para>Delete all user cuts added through AddUserCut(s).</para>
        /// </summary>
        public virtual void ClearUserCuts()
        {
            _cplexi.DelCuts(0);
        }

        /// <summary>
        /// <para>Add a lazy constraint.</para>
        /// </summary>
        /// <param name="cut">It represents the lazy constraint.</param>
        /// <returns>The added lazy constraint.</returns>
        public virtual IRange AddLazyConstraint(IRange cut)
        {
            IRange[] array = { cut };
            AddLazyConstraints(array, 0, 1);
            return cut;
        }

        /// <summary>
        /// <para>Add an array of lazy constraints.</para>
        /// </summary>
        /// <param name="cut">The array containing the lazy constraints.</param>
        /// <returns>The added lazy constraints.</returns>
        public virtual IRange[] AddLazyConstraints(IRange[] cut)
        {
            return AddLazyConstraints(cut, 0, cut.Length);
        }

        /// <summary>
        /// <para>Add "num" lazy constraints of the "cut" array, starting from
        /// index "start".</para>
        /// </summary>
        /// <param name="cut">The array containing the lazy contraints.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of lazy constraints to be added.</param>
        /// <returns>The added lazy constraints.</returns>
        public virtual IRange[] AddLazyConstraints(IRange[] cut, int start, int num)
        {
            _cplexi.AddCuts(cut, start, num, 1);
            return cut;
        }

        /// <summary>
        /// <para>Delete all lazy constraints added through AddLazyConstraint(s).</para>
        /// </summary>
        public virtual void ClearLazyConstraints()
        {
            _cplexi.DelCuts(1);
        }

        /// <summary>
        /// <para>Same as AddLazyConstraint.</para>
        /// </summary>
        /// <returns>The added cut.</returns>
        public virtual IRange AddCut(IRange cut)
        {
            // The AddCut family only forwards to the lazy-constraint methods, so cuts added here
            // go to the lazy pool and are removed by ClearLazyConstraints, not ClearUserCuts.
            return AddLazyConstraint(cut);
        }

        public virtual IRange[] AddCuts(IRange[] cut)
        {
            return AddLazyConstraints(cut, 0, cut.Length);
        }

        public virtual IRange[] AddCuts(IRange[] cut, int start, int num)
        {
            return AddLazyConstraints(cut, start, num);
        }

        public virtual void ClearCuts()
        {
            // This clears only lazy constraints. User cuts stay until ClearUserCuts is called.
            ClearLazyConstraints();
        }

        /// <summary>
        /// <para>Export the model to a file in the format determined by the
        /// file name extension.</para>
        /// </summary>
        /// <param name="name">The name of the file in which to store the exported model.</param> 
        public virtual void ExportModel(string name)
        {
            _cplexi.ExportModel(name, this);
        }

        /// <summary>
        /// <para>Import the problem in a file into the current model.  The import
        /// format is inferred from the file extension.</para>
        /// </summary>
        /// <param name="name">The name of the file from which to import the model.</param>
        public virtual void ImportModel(string name)
        {
            SelvatoI.ImportModel(name, this);
        }

        /// <summary>
        /// <para>Empty the current model.</para>
        /// </summary>
        public virtual void ClearModel()
        {
            _model.EmptyModel();
        }

        /// <summary>
        /// <para>End all objects of the model and end the model in the
        /// optimizer.</para>
        /// </summary>
        public virtual void EndModel()
        {
            // The model's own objects are ended before the optimizer side drops its model.
            _model.EndAll();
            _cplexi.EndModel();
        }

        /// <summary>
        /// <para>End "num" objects of the array, starting from index
        /// "start".</para>
        /// </summary>
        /// <param name="obj">An array of extractable objects.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of objects in the objs array to be ended.</param>
        public virtual void End(IAddable[] obj, int start, int num)
        {
            // Objects are split into three groups. Ranges and numeric variables are collected and
            // ended in batches after the loop, and everything else is ended at once inside the
            // loop. The two arrays are sized num, but only the first ncstrs and nintvars slots are
            // filled.
            int ncstrs = 0;
            CpxRange[] cstr = new CpxRange[num];
            int nintvars = 0;
            CpxNumVar[] intvars = new CpxNumVar[num];
            for (int i = 0; i < num; i++)
            {
                // The index is offset by start, so the caller must ensure start + num <=
                // obj.Length.
                if (obj[i + start] is CpxRange)
                    cstr[ncstrs++] = (CpxRange)obj[i + start];
                else if (obj[i + start] is CpxNumVar)
                    intvars[nintvars++] = (CpxNumVar)obj[i + start];
                else
                {
                    // An objective is first detached from the model through EndObj and then ended
                    // like any other extractable. Any object that is not a range, variable or
                    // objective must be a CpxExtractable, or the cast throws.
                    if (obj[i + start] is CpxAbstractObjective)
                        _model.EndObj();
                    ((CpxExtractable)obj[i + start]).End();
                }
            }
            // The batch calls run only after the loop, so other objects have already been ended by
            // the time ranges and then variables are removed. Each batch is passed its fill count,
            // not the array length.
            if (ncstrs > 0)
                CpxRange.End(cstr, ncstrs);
            if (nintvars > 0)
                Delete((ICopyable[])intvars, 0, nintvars);
        }

        /// <summary>
        /// <para>End all objects of the array.</para>
        /// </summary>
        /// <param name="obj">An array of extractable objects.</param>
        public virtual void End(IAddable[] obj)
        {
            End(obj, 0, obj.Length);
        }

        /// <summary>
        /// <para>End a single object.</para>
        /// </summary>
        /// <param name="obj">An extractable object.</param>
        public virtual void End(IAddable obj)
        {
            IAddable[] array = { obj };
            End(array);
        }

        /// <summary>
        /// <para>Return the number of columns (or variables) in the current model.</para>
        /// </summary>
        /// <value>The number of columns in the current model.</value>
        public int Ncols
        {
            get { return GetNcols(); }
        }

        internal virtual int GetNcols()
        {
            // Count getters that go through the optimizer return 0 when there is no SelvatoI,
            // instead of throwing.
            return _cplexi != null ? _cplexi.GetNcols() : 0;
        }

        /// <summary>
        /// <para>Return the number of rows (or ranges) in the current model.</para>
        /// </summary>
        /// <value>The number of rows in the current model.</value>
        public int Nrows
        {
            get { return GetNrows(); }
        }

        internal virtual int GetNrows()
        {
            return _cplexi != null ? _cplexi.GetNrows() : 0;
        }

        /// <summary>
        /// <para>Return the number of quadratic constraints in the current model.</para>
        /// </summary>
        /// <returns>The number of quadratic constraints in the current model.</returns>
        public int NQCs
        {
            get { return GetNQCs(); }
        }

        internal virtual int GetNQCs()
        {
            return _cplexi != null ? _cplexi.GetNQCs() : 0;
        }

        /// <summary>
        /// <para>Return the number of SOS1s in the current model.</para>
        /// </summary>
        /// <returns>The number of SOS1s in the current model.</returns>
        public int NSOS1
        {
            get
            {
                return GetNSOS1();
            }
        }

        internal virtual int GetNSOS1()
        {
            // The SOS1 and SOS2 counts come from the model's own lists, not from the optimizer.
            // They can therefore differ from NSOSs, which asks the optimizer, and they have no
            // null guard on it.
            return _model._sos1.Size();
        }

        /// <summary>
        /// <para>Return the number of SOS2s in the current model.</para>
        /// </summary>
        /// <returns>The number of SOS2s in the current model.</returns>
        public int NSOS2
        {
            get
            {
                return GetNSOS2();
            }
        }

        internal virtual int GetNSOS2()
        {
            return _model._sos2.Size();
        }

        public int NSOSs
        {
            get { return GetNSOSs(); }
        }

        public virtual int GetNSOSs()
        {
            return _cplexi != null ? _cplexi.GetNSOSs() : 0;
        }

        /// <summary>
        /// <para>Return the number of indicator constraints in the model.</para>
        /// </summary>
        /// <value>The number of indicator constraints in the current model.</value>
        public int Nindicators
        {
            get { return GetNindicators(); }
        }

        /// <summary>
        /// <para>Get the number of indicator constraints in this model.</para>
        /// </summary>
        /// <returns>The number of indicator constraints in the model.</returns>
        public virtual int GetNindicators()
        {
            return _cplexi != null ? _cplexi._getNinds() : 0;
        }

        /// <summary>
        /// <para>Return the number of logical constraints in the model.</para>
        /// </summary>
        /// <value>The number of logical constraints in the current model.</value>
        public int NLCs
        {
            get { return GetNLCs(); }
        }

        /// <summary>
        /// <para>Get the number of logical constraints in this model.</para>
        /// </summary>
        /// <returns>The number of logical constraints in the model.</returns>
        public virtual int GetNLCs()
        {
            return _cplexi != null ? _cplexi._getNLCs() : 0;
        }

        /// <summary>
        /// <para>Return the number of user cuts currently in the model.</para>
        /// </summary>
        /// <value>The number of user cuts in the current model.</value>
        public int NUCs
        {
            get { return GetNUCs(); }
        }

        /// <summary>
        /// <para>Get the number of user cuts in this model.</para>
        /// </summary>
        /// <returns>The number of user cuts in the model.</returns>
        public virtual int GetNUCs()
        {
            return _cplexi != null ? _cplexi._getNUCs() : 0;
        }
    
        /// <summary>
        /// <para>Return the number of non zero entries in the current model.</para>
        /// </summary>
        /// <returns>The number of non zero entries in the current model.</returns>
        public int NNZs
        {
            get { return GetNNZs(); }
        }

        internal virtual int GetNNZs()
        {
            return _cplexi != null ? _cplexi.GetNNZs() : 0;
        }

        /// <summary>
        /// <para>Return the number of integer variables in the current model.</para>
        /// </summary>
        /// <returns>The number of integer variables in the current model.</returns>
        public int NintVars
        {
            get { return GetNintVars(); }
        }

        internal virtual int GetNintVars()
        {
            return _cplexi != null ? _cplexi.GetNintVars() : 0;
        }

        /// <summary>
        /// <para>Return the number of binary variables in the current model.</para>
        /// </summary>
        /// <returns>The number of binary variables in the current model.</returns>
        public int NbinVars
        {
            get { return GetNbinVars(); }
        }

        internal virtual int GetNbinVars()
        {
            return _cplexi != null ? _cplexi.GetNbinVars() : 0;
        }

        /// <summary>
        /// <para>Return the number of semicontinuous variables in the current
        /// model.</para>
        /// </summary>
        /// <returns>The number of semicontinuous variables in the current model.</returns>
        public int NsemiContVars
        {
            get { return GetNsemiContVars(); }
        }

        internal virtual int GetNsemiContVars()
        {
            return _cplexi != null ? _cplexi.GetNsemiContVars() : 0;
        }

        /// <summary>
        /// <para>Return the number of semi integer variables in the current
        /// model.</para>
        /// </summary>
        /// <returns>The number of semi integer variables in the current model.</returns>
        public int NsemiIntVars
        {
            get { return GetNsemiIntVars(); }
        }

        internal virtual int GetNsemiIntVars()
        {
            return _cplexi != null ? _cplexi.GetNsemiIntVars() : 0;
        }

        /// <summary>
        /// <para>Test if the current extracted model is a mixed-integer problem.</para>
        /// </summary>
        /// <returns><see langword="true"/> if the current model is a mixed-integer programming problem, <see langword="false"/> otherwise.</returns>
        public virtual bool IsMIP()
        {
            return _cplexi.IsMIP();
        }

        /// <summary>
        /// <para>Test if the objective is quadratic.</para>
        /// </summary>
        /// <returns><see langword="true"/> if the the objective has quadratic terms, <see langword="false"/> otherwise.</returns>
        public virtual bool IsQO()
        {
            return _cplexi.IsQO();
        }

        /// <summary>
        /// <para>Test if the model has quadratic constraints.</para>
        /// </summary>
        /// <returns><see langword="true"/> if model has quadratic constraints, <see langword="false"/> otherwise.</returns>
        public virtual bool IsQC()
        {
            return _cplexi.IsQC();
        }

        /// <summary>
        /// <para>Convert a SELVATO status code into a solution status.</para>
        /// </summary>
        /// <param name="status">The status code to convert.</param>
        /// <param name="pfeas">If the solution is primal feasible.</param>
        /// <param name="dfeas">If the solution is dual feasible.</param>
        /// <returns>The solution status.</returns>
        public static Status MakeStatus(int status, bool pfeas, bool dfeas)
        {
            // Codes in the first five groups map to a status on their own; the pfeas and dfeas
            // flags are consulted only by the groups that follow. Any code listed nowhere falls to
            // the default and yields Error, so a new code must be added to some group or callers
            // will see Error.
            switch (status)
            {
                case 1:
                case 5:
                case 102:
                case 129:
                case 130:
                case 301:
                case 305:
                    return Status.Optimal;
                case 3:
                case 15:
                case 17:
                case 19:
                case 31:
                case 302:
                    return Status.Infeasible;
                case 14:
                case 16:
                case 18:
                case 30:
                    return Status.Feasible;

                case 6:
                case 32:
                case 33:
                case 34:
                case 35:
                case 36:
                case 37:
                case 38:
                case 39:
                case 306:
                    return Status.Unknown;

                case 2:
                case 133:
                case 304:
                    return Status.Unbounded;

                // For this group primal feasibility is taken as given, and only dual feasibility
                // is checked. True gives Optimal and false gives Feasible; pfeas is ignored.
                case 23:
                case 104:
                case 105:
                case 109:
                case 111:
                case 116:
                case 128:
                    if (dfeas)
                        return Status.Optimal;
                    return Status.Feasible;

                case 4:
                case 303:
                    return Status.InfeasibleOrUnbounded;

                // For this group both flags matter, and they are tested in this order. Both true
                // gives Optimal, pfeas alone gives Feasible, dfeas alone gives Bounded, and
                // neither gives Unknown.
                case 10:
                case 11:
                case 13:
                case 21:
                case 22:
                case 25:
                case 106:
                case 110:
                case 112:
                case 117:
                case 126:
                    if (pfeas && dfeas)
                        return Status.Optimal;
                    if (pfeas)
                        return Status.Feasible;
                    if (dfeas)
                        return Status.Bounded;
                    return Status.Unknown;

                // Only primal feasibility counts for this code; dfeas is ignored. The result is
                // never Optimal or Bounded.
                case 24:
                    if (pfeas)
                        return Status.Feasible;
                    return Status.Unknown;

                // Zero is a known code mapped to Unknown rather than Error, so it must stay ahead
                // of the default.
                case 0:
                    return Status.Unknown;

                default:
                    return Status.Error;
            }
        }

        public virtual Status GetStatus()
        {
            // The status code and both feasibility flags are read from the optimizer at call time
            // and combined by MakeStatus.
            return MakeStatus(GetSelvatoIntStatus(),
                              _cplexi.IsPfeas(),
                              _cplexi.IsDfeas());
        }

        /// <summary>
        /// <para>Test if the current basic solution is primal feasible.</para>
        /// </summary>
        /// <returns><see langword="true"/> if the current basic solution is primal feasible, <see langword="false"/> otherwise.</returns>
        public virtual bool IsPrimalFeasible()
        {
            return _cplexi.IsPfeas();
        }

        /// <summary>
        /// <para>Test if the current basic solution is dual feasible.</para>
        /// </summary>
        /// <returns><see langword="true"/> if the current basic solution is dual feasible, <see langword="false"/> otherwise.</returns>
        public virtual bool IsDualFeasible()
        {
            return _cplexi.IsDfeas();
        }

        /// <summary>
        /// <para>Set an IntParam in SELVATO.</para>
        /// </summary>
        /// <param name="which">The parameter to set.</param>
        /// <param name="val">The new value for the parameter.</param>
        public virtual void SetParam(IntParam which, int val)
        {
            _cplexi.SetIntParam(which.GetValue(), val);
        }

        /// <summary>
        /// <para>Get an IntParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The value of the parameter.</returns>
        public virtual int GetParam(IntParam which)
        {
            return _cplexi.GetIntParam(which.GetValue());
        }

        /// <summary>
        /// <para>Get the minimim value for an IntParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The minimim value of the parameter.</returns>
        public virtual int GetMin(IntParam which)
        {
            return _cplexi.MinIntParam(which.GetValue());
        }

        /// <summary>
        /// <para>Get the maximum value for an IntParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The maximum value of the parameter.</returns>
        public virtual int GetMax(IntParam which)
        {
            return _cplexi.MaxIntParam(which.GetValue());
        }

        /// <summary>
        /// <para>Get the default value for an IntParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The default value of the parameter.</returns>
        public virtual int GetDefault(IntParam which)
        {
            return _cplexi.DefIntParam(which.GetValue());
        }

        /// <summary>
        /// <para>Set a LongParam in Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to set.</param>
        /// <param name="val">The new value for the parameter.</param>
        public virtual void SetParam(LongParam which, long val)
        {
            // A long parameter may be stored as an int by the optimizer, which is what type 1
            // means here. In that case the value goes through SelvatoI.TruncateLong and the int
            // setter, so a value beyond int range cannot be stored as given.
            if (_cplexi.GetParamType(which.GetValue()) == 1)
                _cplexi.SetIntParam(which.GetValue(), SelvatoI.TruncateLong(val));
            else
                _cplexi.SetLongParam(which.GetValue(), val);
        }

        /// <summary>
        /// <para>Get a LongParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The value of the parameter.</returns>
        public virtual long GetParam(LongParam which)
        {
            // The getters mirror the setter. An int-typed parameter is read through the int calls
            // and widened to long, so the caller always gets a long back.
            if (_cplexi.GetParamType(which.GetValue()) == 1)
                return _cplexi.GetIntParam(which.GetValue());
            return _cplexi.GetLongParam(which.GetValue());
        }

        /// <summary>
        /// <para>Get the minimum value for a LongParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The minimim value of the parameter.</returns>
        public virtual long GetMin(LongParam which)
        {
            if (_cplexi.GetParamType(which.GetValue()) == 1)
                return _cplexi.MinIntParam(which.GetValue());
            return _cplexi.MinLongParam(which.GetValue());
        }

        /// <summary>
        /// <para>Get the maximum value for a LongParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The maximum value of the parameter.</returns>
        public virtual long GetMax(LongParam which)
        {
            if (_cplexi.GetParamType(which.GetValue()) == 1)
                return _cplexi.MaxIntParam(which.GetValue());
            return _cplexi.MaxLongParam(which.GetValue());
        }

        /// <summary>
        /// <para>Get the default value for a LongParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The default value of the parameter.</returns>
        public virtual long GetDefault(LongParam which)
        {
            if (_cplexi.GetParamType(which.GetValue()) == 1)
                return _cplexi.DefIntParam(which.GetValue());
            return _cplexi.DefLongParam(which.GetValue());
        }

        /// <summary>
        /// <para>Set a BooleanParam in SELVATO.</para>
        /// </summary>
        /// <param name="which">The parameter to set.</param>
        /// <param name="val">The new value for the parameter.</param>
        public virtual void SetParam(BooleanParam which, bool val)
        {
            _cplexi.SetBoolParam(which.GetValue(), val);
        }

        /// <summary>
        /// <para>Get a BooleanParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The value of the parameter.</returns>
        public virtual bool GetParam(BooleanParam which)
        {
            return _cplexi.GetBoolParam(which.GetValue());
        }

        /// <summary>
        /// <para>Get the default value for a BooleanParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The default value of the parameter.</returns>
        public virtual bool GetDefault(BooleanParam which)
        {
            // Boolean defaults are read as int defaults. Only a default of exactly 1 reports true;
            // any other value, including other non-zero values, reports false.
            return _cplexi.DefIntParam(which.GetValue()) == 1;
        }

        /// <summary>
        /// <para>Set a DoubleParam in SELVATO.</para>
        /// </summary>
        /// <param name="which">The parameter to set.</param>
        /// <param name="val">The new value for the parameter.</param>
        public virtual void SetParam(DoubleParam which, double val)
        {
            _cplexi.SetDoubleParam(which.GetValue(), val);
        }

        /// <summary>
        /// <para>Get a DoubleParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The value of the parameter.</returns>
        public virtual double GetParam(DoubleParam which)
        {
            return _cplexi.GetDoubleParam(which.GetValue());
        }

        /// <summary>
        /// <para>Get the minimim value for a DoubleParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The miminum value of the parameter.</returns>
        public virtual double GetMin(DoubleParam which)
        {
            return _cplexi.MinDoubleParam(which.GetValue());
        }

        /// <summary>
        /// <para>Get the maximum value for a DoubleParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The maximum value of the parameter.</returns>
        public virtual double GetMax(DoubleParam which)
        {
            return _cplexi.MaxDoubleParam(which.GetValue());
        }

        /// <summary>
        /// <para>Get the default value for a DoubleParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The default value of the parameter.</returns>
        public virtual double GetDefault(DoubleParam which)
        {
            return _cplexi.DefDoubleParam(which.GetValue());
        }

        /// <summary>
        /// <para>Set a StringParam in SELVATO.</para>
        /// </summary>
        /// <param name="which">The parameter to set.</param>
        /// <param name="val">The new value for the parameter.</param>
        public virtual void SetParam(StringParam which, string val)
        {
            _cplexi.SetStringParam(which.GetValue(), val);
        }

        /// <summary>
        /// <para>Get a StringParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The value of the parameter.</returns>
        public virtual string GetParam(StringParam which)
        {
            return _cplexi.GetStringParam(which.GetValue());
        }

        /// <summary>
        /// <para>Get the default value for a StringParam from Selvato.</para>
        /// </summary>
        /// <param name="which">The parameter to get.</param>
        /// <returns>The default value of the parameter.</returns>
        public virtual string GetDefault(StringParam which)
        {
            return _cplexi.DefStringParam(which.GetValue());
        }

        /// <summary>
        /// <para>Set all parameters to their factory default settings.</para>
        /// </summary>
        public virtual void SetDefaults()
        {
            // Resetting parameters is skipped without an optimizer, whereas the other parameter
            // calls assume one exists.
            if (_cplexi != null) _cplexi.SetDefaults();
        }

        /// <summary>
        /// <para>Return an object encapsulating current parameter values.</para>
        /// </summary>
        public virtual ParameterSet GetParameterSet()
        {
            return _cplexi.GetParameterSet();
        }

        /// <summary>
        /// <para>Set current parameter settings from a parameter set.</para>
        /// </summary>
        /// <param name="set">An object that contains all the parameters and their settings.</param>
        public virtual void SetParameterSet(ParameterSet set)
        {
            _cplexi.SetParameterSet(set);
        }

        /// <summary>
        /// <para>Write a set of parameters to a named file.</para>
        /// </summary>
        /// <param name="set">An object that contains all the parameters and their settings.</param>
        /// <param name="filename">The filename where parameters are to be written. </param>
        public virtual void WriteParameterSet(ParameterSet set, string filename)
        {
            _cplexi.WriteParameterSet(set, filename);
        }

        /// <summary>
        /// <para>Read a set of parameters from a named file.</para>
        /// </summary>
        /// <param name="filename">The filename from which parameters are to be read. </param>
        /// <returns>An object that contains all the parameters and their settings.</returns>
        public virtual ParameterSet ReadParameterSet(string filename)
        {
            return _cplexi.ReadParameterSet(filename);
        }

        /// <summary>
        /// <para>Get the version string of the software.</para>
        /// </summary>
        public string Version
        {
            get { return GetVersion(); }
        }

        internal virtual string GetVersion()
        {
            // Without an optimizer the version is an empty string and the version number is 0.
            return _cplexi != null ? _cplexi.GetVersion() : "";
        }

        /// <summary>
        /// <para>Get the numerical version code of the software.</para>
        /// </summary>
        public int VersionNumber
        {
            get { return GetVersionNumber(); }
        }

        internal virtual int GetVersionNumber()
        {
            return _cplexi != null ? _cplexi.GetVersionNumber() : 0;
        }

        /// <summary>
        /// <para>Set the delete mode for dealing with column deletions in the
        /// presence of advanced bases.</para>
        /// </summary>
        /// <param name="mode">The deletion mode. </param>
        public virtual void SetDeleteMode(DeleteMode mode)
        {
            _deleteMode = mode;
            // The mode is stored here before the optimizer is told. Only FixBasis turns fix-basis
            // on; every other mode turns it off.
            if (_deleteMode == DeleteMode.FixBasis)
                _cplexi.SetFixBasis(true);
            else
                _cplexi.SetFixBasis(false);
        }

        /// <summary>
        /// <para>Get the delete mode for dealing with column deletions in the
        /// presence of advanced bases.</para>
        /// </summary>
        /// <returns>The deletion mode. </returns>
        public virtual DeleteMode GetDeleteMode()
        {
            return _deleteMode;
        }

        /// <summary>
        /// <para>Return the termination code of the last solution attempt.</para>
        /// </summary>
        /// <returns>A status from class <see cref="SelvatoStatus"/>.</returns>
        public virtual SelvatoStatus GetSelvatoStatus()
        {
            int status = _cplexi.GetSelvatoStatus();
            return SelvatoStatus.GetStatus(status);
        }

        /// <summary>
        /// This goes through the SelvatoStatus object back to its int value. It is the code that
        /// GetStatus feeds to MakeStatus.
        /// </summary>
        internal int GetSelvatoIntStatus()
        {
            return GetSelvatoStatus().GetValue();
        }

        /// <summary>
        /// <para>Return the subcode of the last solution attempt.</para>
        /// </summary>
        /// <returns>A status from class <see cref="SelvatoStatus"/>.</returns>
        public virtual SelvatoStatus GetSelvatoSubStatus()
        {
            int status = _cplexi.GetSelvatoSubStatus();
            return SelvatoStatus.GetStatus(status);
        }

        /// <summary>
        /// <para>Get the method in use in the last solution attempt.</para>
        /// </summary>
        /// <returns>The method for solving the problem.</returns>
        public virtual int GetAlgorithm()
        {
            return _cplexi.GetMethod();
        }

        /// <summary>
        /// <para>Get the sub-method used in the last solution attempt.</para>
        /// </summary>
        /// <returns>The submethod for solving the problem.</returns>
        public int SubAlgorithm
        {
            get { return GetSubAlgorithm(); }
        }

        internal virtual int GetSubAlgorithm()
        {
            return _cplexi.GetSubMethod();
        }

        /// <summary>
        /// <para>Return the objective value of the current solution.</para>
        /// </summary>
        /// <returns>objective value</returns>
        public double ObjValue
        {
            get { return GetObjValue(); }
        }

        /// <summary>
        /// <para>Return the objective value of the current solution.</para>
        /// </summary>
        /// <returns>objective value</returns>
        public virtual double GetObjValue()
        {
            return _cplexi.GetObjValue();
        }

        /// <summary>
        /// <para>Get the objective value of the specified solution.</para>
        /// </summary>
        /// <returns>objective value</returns>
        public virtual double GetObjValue(int soln)
        {
            return _cplexi.GetObjValue(soln);
        }

        /// <summary>
        /// <para>Return the best objective value reported by the optimizer.</para>
        /// </summary>
        /// <returns>The best objective value.</returns>
        public virtual double GetBestObjValue()
        {
            return _cplexi.GetBestObjValue();
        }

        /// <summary>
        /// <para>Return the relative mip gap of the current solution.</para>
        /// </summary>
        /// <returns>The relative MIP gap of the current solution.</returns>
        public virtual double GetMIPRelativeGap()
        {
            return _cplexi.GetMIPRelativeGap();
        }

        /// <summary>
        /// <para>Return the current cutoff value for the objective.</para>
        /// </summary>
        /// <returns>The cutoff currently in effect.</returns>
        public virtual double GetCutoff()
        {
            return _cplexi.GetCutoff();
        }

        /// <summary>
        /// <para>Get all column activity values.</para>
        /// </summary>
        /// <param name="matrix">The matrix on which the extraction is performed.</param>
        /// <returns>The values of all the columns in the matrix.</returns>
        public virtual double[] GetValues(ILPMatrix matrix)
        {
            return GetValues(matrix, 0, matrix.Ncols);
        }

        /// <summary>
        /// <para>Get all column activity values in the specified solution.</para>
        /// </summary>
        /// <param name="matrix">The matrix on which the extraction is performed.</param>
        /// <returns>The values of all the columns in the matrix.</returns>
        public virtual double[] GetValues(ILPMatrix matrix, int soln)
        {
            return GetValues(matrix, 0, matrix.Ncols, soln);
        }

        /// <summary>
        /// <para>Return the current solution value of a variable.</para>
        /// </summary>
        /// <param name="var">The numeric variable.</param>
        /// <returns>The value of var in the current solution.</returns>
        public virtual double GetValue(INumVar var)
        {
            CpxNumVar cpxvar = (CpxNumVar)var;
            // A variable without an index, or with a negative one, is not in the extracted model
            // and raises UnknownObjectException. Every per-variable lookup in this class checks
            // this first.
            if (cpxvar.GetVarIndex() == null ||
                cpxvar.GetVarIndexValue() < 0)
            {
                throw new Selvato.UnknownObjectException(cpxvar);
            }
            // The value comes from the cached x vector, indexed by the variable's column index.
            return (_cplexi.GetXcache())[cpxvar.GetVarIndexValue()];
        }

        /// <summary>
        /// <para>Get the value of the variable in the specified solution.</para>
        /// </summary>
        /// <param name="var">The numeric variable.</param>
        /// <param name="soln">The specified solution.</param>
        /// <returns>The value of the variable in the specified solution.</returns>
        public virtual double GetValue(INumVar var, int soln)
        {
            CpxNumVar cpxvar = (CpxNumVar)var;
            if (cpxvar.GetVarIndex() == null ||
                cpxvar.GetVarIndexValue() < 0)
            {
                throw new Selvato.UnknownObjectException(cpxvar);
            }
            // The incumbent is read straight from the cache. Any other solution goes through the
            // optimizer via the soln-aware GetValues.
            if (soln == IncumbentId) {
               return (_cplexi.GetXcache())[cpxvar.GetVarIndexValue()];
            } else {
               INumVar[] vars = new INumVar[1];
               vars[0] = var;
               double[] vals = GetValues(vars, 0, 1, soln);
               return vals[0];
            }
        }

        /// <summary>
        /// <para>Get column activity values.</para>
        /// </summary>
        /// <param name="var">The variables contained in the matrix.</param>
        /// <returns>The values of the variables.</returns>
        public virtual double[] GetValues(INumVar[] var)
        {
            return GetValues(var, 0, var.Length);
        }

        /// <summary>
        /// <para>Get column activity values in the specified solution.</para>
        /// </summary>
        /// <param name="var">The variables contained in the matrix.</param>
        /// <param name="soln">the specified solution.</param>
        /// <returns>The values of the variables in the specified solution.</returns>
        public virtual double[] GetValues(INumVar[] var, int soln)
        {
            return GetValues(var, 0, var.Length, soln);
        }

        /// <summary>
        /// <para>Get num column activity values, starting from column start.</para>
        /// </summary>
        /// <param name="matrix">The matrix from which to extract.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of columns to extract.</param>
        /// <returns>The values of num columns of the matrix, starting from start.</returns>
        public virtual double[] GetValues(ILPMatrix matrix, int start, int num)
        {
            CpxLPMatrix cpxm = (CpxLPMatrix)matrix;
            return GetValues(cpxm._var, start, num);
        }

        /// <summary>
        /// <para>Get num column activity values in the specified solution,
        /// starting from column start.</para>
        /// </summary>
        /// <param name="matrix">The matrix from which to extract.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of columns to extract.</param>
        /// <returns>The values of num columns of the matrix, starting from start.</returns>
        public virtual double[] GetValues(ILPMatrix matrix, int start, int num, int soln)
        {
            CpxLPMatrix cpxm = (CpxLPMatrix)matrix;
            return GetValues(cpxm._var, start, num, soln);
        }


        /// <summary>
        /// <para>Get num variable values in the solution, starting from the variable
        /// indexed by start.</para>
        /// </summary>
        /// <param name="var">The variables.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of variables to extract.</param>
        /// <returns>The values of num variables starting from start.</returns>
        public virtual double[] GetValues(INumVar[] var, int start, int num)
        {
            // The cache is fetched once for the whole batch. vals is indexed from 0, so the
            // variable at var[j] lands in vals[j - start].
            double[] xcache = _cplexi.GetXcache();
            double[] vals = new double[num];

            for (int i = start + num, j = start; j < i; ++j)
            {
                CpxNumVar cpxvar = (CpxNumVar)var[j];
                if (cpxvar.GetVarIndex() == null ||
                    cpxvar.GetVarIndexValue() < 0)
                {
                    throw new UnknownObjectException(cpxvar);
                }
                vals[j - start] = xcache[cpxvar.GetVarIndexValue()];
            }
            return vals;
        }

        /// <summary>
        /// <para>Get num variable values in the specified solution, starting from
        /// the variable indexed by start.</para>
        /// </summary>
        /// <param name="var">The variables.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of variables to extract.</param>
        /// <returns>The values of num variables starting from start.</returns>
        public virtual double[] GetValues(INumVar[] var, int start, int num, int soln)
        {
            // Unlike the overload without soln, this one does no index checks of its own; every
            // solution, including IncumbentId, is left to the optimizer.
            return _cplexi.GetValues(var, start, num, soln);
        }

        /// <summary>
        /// <para>Get all the reduced cost values in the current solution.</para>
        /// </summary>
        /// <param name="matrix">The matrix containing the columns to evaluate.</param>
        /// <returns>The array of reduced costs.</returns>
        public virtual double[] GetReducedCosts(ILPMatrix matrix)
        {
            return GetReducedCosts(matrix, 0, matrix.Ncols);
        }

        /// <summary>
        /// <para>Get num reduced cost values in the current solution, starting
        /// from index start.</para>
        /// </summary>
        /// <param name="matrix">The matrix containing the columns to evaluate.</param>
        /// <param name="start">The start index.</param>
        /// <param name="num">The number of reduced costs to get.</param>
        /// <returns>The array of the requested subset of reduced costs.</returns>
        public virtual double[] GetReducedCosts(ILPMatrix matrix,
                                               int start, int num)
        {
            CpxLPMatrix cpxm = (CpxLPMatrix)matrix;
            return GetReducedCosts(cpxm._var, start, num);
        }

        public virtual double GetReducedCost(INumVar ivar)
        {
            CpxNumVar cpxvar = (CpxNumVar)ivar;
            if (cpxvar.GetVarIndex() == null ||
                cpxvar.GetVarIndexValue() < 0)
            {
               throw new UnknownObjectException(cpxvar);
               
            }
            // Asking for the range rind..rind returns a one-element array, so [0] is this
            // variable's value. GetInfeasibility and GetDual use the same pattern.
            return
               _cplexi.GetReducedCosts(cpxvar.GetVarIndexValue(),
                                       cpxvar.GetVarIndexValue())[0];
        }

        public virtual double GetInfeasibility(INumVar ivar)
        {
            CpxNumVar cpxvar = (CpxNumVar)ivar;
            if (cpxvar.GetVarIndex() == null ||
                cpxvar.GetVarIndexValue() < 0)
            {
               throw new UnknownObjectException(cpxvar);
               
            }
            return
               _cplexi.GetColInfeasibilities(cpxvar.GetVarIndexValue(),
                                             cpxvar.GetVarIndexValue())[0];
        }

        /// <summary>
        /// <para>Returns the reduced costs for the variables in var in the current
        /// solution.</para>
        /// </summary>
        /// <param name="var">The variables to check.</param>
        /// <returns>The reduced costs of variables in var.</returns>
        public virtual double[] GetReducedCosts(INumVar[] var)
        {
            return GetReducedCosts(var, 0, var.Length);
        }

        public virtual double[] GetInfeasibilities(INumVar[] var)
        {
            return GetInfeasibilities(var, 0, var.Length);
        }

        /// <summary>
        /// <para>Returns the reduced costs for the variables in var from 'start'
        /// to 'start+num' considering the current solution.</para>
        /// </summary>
        /// <param name="var">The variables to check.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of reduced costs to be extracted.</param>
        /// <returns>The reduced costs of variables in var.</returns>
        public virtual double[] GetReducedCosts(INumVar[] var, int start, int num)
        {
            // Reduced costs for all columns are fetched in one call and then picked by column
            // index. The cost is the same for one variable or all of them.
            double[] rcc = _cplexi.GetReducedCosts(0, GetNcols() - 1);
            double[] rc = new double[num];

            for (int i = start + num, j = start; j < i; ++j)
            {
                CpxNumVar cpxvar = (CpxNumVar)var[j];
                if (cpxvar.GetVarIndex() == null ||
                    cpxvar.GetVarIndexValue() < 0)
                {
                    throw new UnknownObjectException(cpxvar);
                }
                rc[j - start] = rcc[cpxvar.GetVarIndexValue()];
            }
            return rc;
        }

        public virtual double[] GetInfeasibilities(INumVar[] var, int start, int num)
        {
            // As with reduced costs, infeasibilities for every column are fetched once and then
            // selected by each variable's index.
            double[] infc = _cplexi.GetColInfeasibilities(0, GetNcols() - 1);
            double[] inf = new double[num];

            for (int i = start + num, j = start; j < i; ++j)
            {
                CpxNumVar cpxvar = (CpxNumVar)var[j];
                if (cpxvar.GetVarIndex() == null ||
                    cpxvar.GetVarIndexValue() < 0)
                {
                    throw new UnknownObjectException(cpxvar);
                }
                inf[j - start] = infc[cpxvar.GetVarIndexValue()];
            }
            return inf;
        }

        /// <summary>
        /// <para>Return all the duals in the current solution.</para>
        /// </summary>
        /// <param name="matrix">The matrix containing the ranges to evaluate.</param>
        /// <returns>The array of duals. </returns>
        public virtual double[] GetDuals(ILPMatrix matrix)
        {
            return GetDuals(matrix, 0, matrix.Nrows);
        }

        /// <summary>
        /// <para>Return num duals of the matrix rows, starting from row start.</para>
        /// </summary>
        /// <param name="matrix">The matrix containing the ranges to evaluate.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of ranges to extract.</param>
        /// <returns>The array of duals. </returns>
        public virtual double[] GetDuals(ILPMatrix matrix, int start, int num)
        {
            return GetDuals(((CpxLPMatrix)matrix)._row, start, num);
        }

        /// <summary>
        ///  <para>Get the dual value for the specified range.</para>
        /// </summary>
        public virtual double GetDual(IRange rng)
        {
            CpxRange cr = (CpxRange)rng;
            // Duals are refused for quadratic ranges with error 1031, which is raised before the
            // index is checked.
            if (cr.IsQC())
            {
                throw new CpxException(1031, _cplexi.GetErrorMessage(1031));
            }
            int rind = cr.GetIndexValue();

            if (rind < 0)
                throw new UnknownObjectException(cr);
            return _cplexi.GetPi(rind, rind)[0];
        }

        /// <summary>
        /// <para>Return the duals of the ranges.</para>
        /// </summary>
        /// <param name="rng">The ranges to evaluate.</param>
        /// <returns>The array of duals. </returns>
        public virtual double[] GetDuals(IRange[] rng)
        {
            return GetDuals(rng, 0, rng.Length);
        }

        /// <summary>
        /// <para>Return the duals of num ranges, starting from index start.</para>
        /// </summary>
        /// <param name="rng">The ranges to evaluate.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of ranges to extract.</param>
        /// <returns>The array of duals. </returns>
        public virtual double[] GetDuals(IRange[] rng, int start, int num)
        {
            // An empty or negative count returns null rather than an empty array.
            if (num <= 0)
                return null;
            // Same sentinels as in GetSlacks: minidx starts at the row count and maxidx at -1.
            // Every range is checked for a non-negative index, so by the fetch minidx <= maxidx
            // always holds.
            int minidx = GetNrows();
            int maxidx = -1;
            int last = start + num;
            CpxRange[] cr = new CpxRange[num];
            for (int i = start; i < last; ++i)
            {
                cr[i - start] = (CpxRange)rng[i];
                // A quadratic range makes the whole call throw error 1031 before any dual is
                // fetched. It is checked before the index check.
                if (cr[i - start].IsQC())
                {
                    throw new CpxException(1031, _cplexi.GetErrorMessage(1031));
                }
                int rngidx = cr[i - start].GetIndexValue();
                if (rngidx < 0)
                    throw new UnknownObjectException(rng[i]);
                if (rngidx > maxidx)
                    maxidx = rngidx;
                if (rngidx < minidx)
                    minidx = rngidx;
            }
            // One block from minidx through maxidx is fetched and then indexed by offset. Example:
            // indices 4 and 9 fetch 6 values, and index 9 reads pi[5]. Rows in between that were
            // not asked for are fetched too.
            double[] pi = _cplexi.GetPi(minidx, maxidx);
            double[] dual = new double[num];
            for (int i = 0; i < num; ++i)
                dual[i] = pi[cr[i].GetIndexValue() - minidx];
            return dual;
        }

        /// <summary>
        /// <para>Return all the slacks in the current solution.</para>
        /// </summary>
        /// <param name="matrix">The matrix containing the ranges to evaluate.</param>
        /// <returns>The array of slacks. </returns>
        public virtual double[] GetSlacks(ILPMatrix matrix)
        {
            return GetSlacks(matrix, 0, matrix.Nrows);
        }

        /// <summary>
        /// <para>Return all the slacks in the specified solution.</para>
        /// </summary>
        /// <param name="matrix">The matrix containing the ranges to evaluate.</param>
        /// <returns>The array of slacks. </returns>
        public virtual double[] GetSlacks(ILPMatrix matrix, int soln)
        {
            return GetSlacks(matrix, 0, matrix.Nrows, soln);
        }

        /// <summary>
        /// <para>Return the constraint infeasibilites in the current solution.</para>
        /// </summary>
        /// <param name="matrix">The matrix containing the constraints to evaluate.</param>
        /// <returns>The array of infeasibilities.</returns>
        public virtual double[] GetInfeasibilities(ILPMatrix matrix)
        {
           return GetInfeasibilities(matrix, 0, matrix.Nrows);
        }

        /// <summary>
        /// <para>Return num slacks of the matrix rows, starting from row start.</para>
        /// </summary>
        /// <param name="matrix">The matrix containing the ranges to evaluate.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of ranges to extract.</param>
        /// <returns>The array of slacks.</returns>
        public virtual double[] GetSlacks(ILPMatrix matrix, int start, int num)
        {
            return GetSlacks(((CpxLPMatrix)matrix)._row, start, num);
        }


        /// <summary>
        /// <para>Return num slacks of the matrix rows in the specified solution,
        /// starting from row start.</para>
        /// </summary>
        /// <param name="matrix">The matrix containing the ranges to evaluate.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of ranges to extract.</param>
        /// <param name="soln">The solution to extract.</param>
        /// <returns>The array of slacks.</returns>
        public virtual double[] GetSlacks(ILPMatrix matrix, int start, int num, int soln)
        {
           return GetSlacks(((CpxLPMatrix)matrix)._row, start, num, soln);
        }

        /// <summary>
        /// <para>Return the constraint infeasibilities in the current solution.</para>
        /// </summary>
        public virtual double[] GetInfeasibilities(ILPMatrix matrix, int start, int num)
        {
           // Here start and num index the matrix's range array, and the work is handed to the
           // IConstraint overload.
           IRange[] ranges = ((CpxLPMatrix) matrix).GetRanges();
           return GetInfeasibilities(ranges, start, num);
        }

        /// <summary>
        /// The slack for the specified range in the current solution.
        /// </summary>
        public virtual double GetSlack(IRange rng)
        {
            IRange[] rngs = new IRange[1];
            rngs[0] = rng;
            return GetSlacks(rngs, 0, 1)[0];
        }

        /// <summary>
        /// The slack for the specified range in the specified solution.
        /// </summary>
        public virtual double GetSlack(IRange rng, int soln)
        {
            IRange[] rngs = new IRange[1];
            rngs[0] = rng;
            return GetSlacks(rngs, 0, 1, soln)[0];
        }

        /// <summary>
        /// The infeasibility for the specified constraint in the current solution.
        /// </summary>
        public virtual double GetInfeasibility(IConstraint con)
        {
            IConstraint[] rngs = new IConstraint[1];
            rngs[0] = con;
            return GetInfeasibilities(rngs, 0, 1)[0];
        }

        /// <summary>
        /// <para>Return the slacks of the ranges.</para>
        /// </summary>
        /// <param name="rng">The ranges to evaluate.</param>
        /// <returns>The array of slacks.</returns>
        public virtual double[] GetSlacks(IRange[] rng)
        {
            return GetSlacks(rng, 0, rng.Length);
        }

        /// <summary>
        /// <para>Return the slacks of the ranges in the specified solution.</para>
        /// </summary>
        /// <param name="rng">The ranges to evaluate.</param>
        /// <param name="soln">The solution to extract.</param>
        /// <returns>The array of slacks.</returns>
        public virtual double[] GetSlacks(IRange[] rng, int soln)
        {
            return GetSlacks(rng, 0, rng.Length, soln);
        }

        /// <summary>
        /// <para>Return the constraint infeasibilities in the current solution.</para>
        /// </summary>
        /// <param name="con">The constraints to check.</param>
        /// <returns>The array of infeasibilities.</returns> 
        public virtual double[] GetInfeasibilities(IConstraint[] con)
        {
            return GetInfeasibilities(con, 0, con.Length);
        }

        /// <summary>
        /// <para>Return the slacks of num ranges, starting from index start.</para>
        /// </summary>
        /// <param name="rng">The ranges to evaluate.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of ranges to extract.</param>
        /// <returns>The array of slacks.</returns>
        public virtual double[] GetSlacks(IRange[] rng, int start, int num)
        {
           // The overload without soln passes IncumbentId through as the solution index.
           return GetSlacks(rng, start, num, IncumbentId);

        }

        /// <summary>
        /// <para>Return the slacks of num ranges in the specified solution,
        /// starting from index start.</para>
        /// </summary>
        /// <param name="rng">The ranges to evaluate.</param>
        /// <param name="start">The index from which the extraction starts.</param>
        /// <param name="num">The number of ranges to extract.</param>
        /// <param name="soln">The solution to extract.</param>
        /// <returns>The array of slacks.</returns>
        public virtual double[] GetSlacks(IRange[] rng, int start, int num, int soln)
        {
            // An empty or negative count returns null, not an empty array, so callers must check
            // for null. GetDuals and GetAX behave the same way.
            if (num <= 0)
                return null;
            // minidx starts at the row count and maxidx at -1, so the first non-quadratic row
            // replaces both. If every row is quadratic they stay crossed and the block fetch below
            // is skipped.
            int minidx = GetNrows();
            int maxidx = -1;
            int last = start + num;
            CpxRange[] cr = new CpxRange[num];
            double[] slack = new double[num];
            for (int i = start; i < last; ++i)
            {
                cr[i - start] = (CpxRange)rng[i];
                // Quadratic rows are answered one at a time from their own index and soln. They
                // never widen minidx or maxidx, and the negative-index check below applies only to
                // linear rows.
                if (cr[i - start].IsQC())
                {
                    slack[i - start] = _cplexi.GetQCSlack(cr[i - start].GetIndexValue(), soln);
                }
                else
                {
                  int rngidx = cr[i - start].GetIndexValue();
                  if (rngidx < 0)
                     throw new UnknownObjectException(rng[i]);
                  if (rngidx > maxidx)
                     maxidx = rngidx;
                  if (rngidx < minidx)
                     minidx = rngidx;
                }
            }
            if (minidx <= maxidx)
            {
                // One contiguous fetch covers every linear row asked for. Example: row indices 7,
                // 3 and 5 give minidx 3 and maxidx 7; s then holds 5 values, and the row at index
                // 7 reads s[7 - 3] = s[4].
                double[] s = _cplexi.GetSlacks(minidx, maxidx, soln);
                for (int i = 0; i < num; ++i)
                {
                    // This pass must skip quadratic rows so that it does not overwrite the slacks
                    // already stored for them in the first loop.
                    if (!cr[i].IsQC())
                    {
                        slack[i] = s[cr[i].GetIndexValue() - minidx];
                    }
                }
            }
            return slack;
        }

        /// <summary>
        /// <para>Return the constraint infeasibilities in the current solution.</para>
        /// </summary>
        public virtual double[] GetInfeasibilities(IConstraint[] con, int start, int num)
        {
           // An empty or negative count returns null before the optimizer is called.
           if (num <= 0) return null;
           return _cplexi.GetInfeasibilities(con, start, num);
        }

        public virtual double GetValue(INumExpr expr)
        {
            // The current-solution overload evaluates the expression against the cached x vector.
            double[] x = _cplexi.GetXcache();
            EvalVisitor visiting = new EvalVisitor(x);
            ((CpxNumExpr)expr).Accept(visiting);
            return visiting.GetValue();
        }

        /// <summary>
        /// <para>Gets the value of the expression in the specified solution.</para>
        /// </summary>
        /// <param name="expr">The expression.</param>
        /// <param name="soln">The specified solution.</param>
        /// <returns>The value of the expression in the specified solution, soln.</returns>
        public virtual double GetValue(INumExpr expr, int soln)
        {
            // For a specific solution, a fresh vector with one entry per column is filled for that
            // solution and then evaluated in the same way as the cache.
            double[] x = new double[GetNcols()];
            _cplexi.GetValuesForExpr(x, soln);
            EvalVisitor visiting = new EvalVisitor(x);
            ((CpxNumExpr)expr).Accept(visiting);
            return visiting.GetValue();
        }

        public virtual double[] GetAX(ILPMatrix matrix)
        {
            return GetAX(matrix, 0, matrix.Nrows);
        }

        public virtual double[] GetAX(ILPMatrix matrix, int start, int num)
        {
            // An empty or negative count returns null. The start and num arguments select entries
            // of the matrix's row array, not row indices in the optimizer.
            if (num <= 0)
                return null;
            int minidx = GetNrows();
            int maxidx = -1;
            int last = start + num;
            CpxLPMatrix cpx = (CpxLPMatrix)matrix;
            for (int i = start; i < last; ++i)
            {
                int rngidx = cpx._row[i].GetIndexValue();
                if (rngidx < 0)
                {
                    // The exception names the whole matrix, not the offending row.
                    throw new UnknownObjectException(matrix);     
                }
                if (rngidx > maxidx)
                {
                    maxidx = rngidx;
                }
                if (rngidx < minidx)
                {
                    minidx = rngidx;
                }
            }
            // A single block fetch spans the smallest to largest row index. Result i is read at
            // the offset of row start + i.
            double[] ax = _cplexi.GetAX(minidx, maxidx);
            double[] pax = new double[num];
            for (int i = 0; i < num; ++i)
            {
                pax[i] = ax[cpx._row[start + i].GetIndexValue() - minidx];
            }
            return pax;
        }

        public virtual double GetAX(IRange rng)
        {
            CpxRange cr = (CpxRange)rng;
            int rind = cr.GetIndexValue();
            if (rind < 0)
                throw new UnknownObjectException(rng);
            return _cplexi.GetAX(rind, rind)[0];
        }

        public virtual double[] GetAX(IRange[] rng)
        {
            return GetAX(rng, 0, rng.Length);
        }

        public virtual double[] GetAX(IRange[] rng, int start, int num)
        {
            if (num <= 0)
                return null;
            int minidx = GetNrows();
            int maxidx = -1;
            int last = start + num;
            CpxRange[] cpx = new CpxRange[num];
            for (int i = start; i < last; ++i)
            {
                cpx[i - start] = (CpxRange)rng[i];
                int rngidx = cpx[i - start].GetIndexValue();
                if (rngidx < 0)
                    throw new UnknownObjectException(rng[i]);
                if (rngidx > maxidx)
                    maxidx = rngidx;
                if (rngidx < minidx)
                    minidx = rngidx;
            }
            // Same block-and-offset scheme as in GetDuals: ax holds maxidx - minidx + 1 entries
            // and is indexed by each range's index minus minidx.
            double[] ax = _cplexi.GetAX(minidx, maxidx);
            double[] pax = new double[num];
            for (int i = 0; i < num; ++i)
                pax[i] = ax[cpx[i].GetIndexValue() - minidx];
            return pax;
        }

        public virtual BasisStatus GetBasisStatus(INumVar var)
        {
            // The variable's index object is passed as is; no UnknownObjectException check is made
            // here.
            return _cplexi.GetColumnBasis(((CpxNumVar)var).GetVarIndex());
        }

        public virtual BasisStatus[] GetBasisStatuses(INumVar[] var)
        {
            return GetBasisStatuses(var, 0, var.Length);
        }

        public virtual BasisStatus[] GetBasisStatuses(INumVar[] var,
                                                      int start, int num)
        {
            SelvatoIndex[] ind = new SelvatoIndex[num];
            // Entry i reads var[i + start], and the result array starts at 0.
            for (int i = 0; i < num; ++i)
                ind[i] = ((CpxNumVar)var[i + start]).GetVarIndex();
            return _cplexi.GetColumnBasis(ind, 0, num);
        }

        public virtual BasisStatus GetBasisStatus(IConstraint con)
        {
            return _cplexi.GetRowBasis(((CpxRange)con).GetIndex());
        }

        public virtual BasisStatus[] GetBasisStatuses(IConstraint[] con)
        {
            return GetBasisStatuses(con, 0, con.Length);
        }

        public virtual BasisStatus[] GetBasisStatuses(IConstraint[] con,
                                                      int start, int num)
        {
            CpxRange[] ind = new CpxRange[num];
            // The ranges themselves are passed, and any constraint here must be a CpxRange or the
            // cast throws.
            for (int i = 0; i < num; ++i)
                ind[i] = (CpxRange)con[i + start];
            return _cplexi.GetRowBasis(ind, 0, num);
        }
    }
}
