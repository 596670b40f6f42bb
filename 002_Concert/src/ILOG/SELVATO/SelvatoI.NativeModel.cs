using System;
using ILOG.Concert;

namespace ILOG.SELVATO
{
    public partial class SelvatoI : SelvatoStubs
    {
        /// <summary>
        /// Returns the number of nodes that have been solved so far in the current branch and cut search.
        /// </summary>
        public long GetNnodes()
        {
            return CPXSgetnodecnt(_env, _lp);
        }

        /// <summary>
        /// Returns the number of active nodes remaining in the current branch and cut search.
        /// </summary>
        public long GetNnodesLeft()
        {
            return CPXSgetnodeleftcnt(_env, _lp);
        }

        /// <summary>
        /// Returns the number of cuts of a given type that have been added to the model so far.
        /// </summary>
        public int GetNcuts(int which)
        {
            int[] cnt = new int[1];
            CALL(CPXgetnumcuts(_env, _lp, which, cnt));
	        return cnt[0];
        }

        /// <summary>
        /// Returns the number of the node with the best integer objective value.
        /// </summary>
        public long GetIncumbentNode()
        {
            int type = CPXgetprobtype(_env, _lp);
	        switch ( type ) {
            case CPXPROB_MILP:
            case CPXPROB_MIQP:
    	    case CPXPROB_MIQCP:
              return CPXgetnodeint(_env, _lp);
	        default:
	            break;
	        }
	        return 0;
        }

        /// <summary>
        /// Returns the overall status for the current solution.
        /// </summary>
        public int GetSelvatoStatus()
        {
            return _status;
        }

        /// <summary>
        /// Returns the overall substatus for the current solution.
        /// </summary>
        public int GetSelvatoSubStatus()
        {
            int type = CPXgetprobtype(_env, _lp);
            switch ( type ) {
            case CPXPROB_MILP:
            case CPXPROB_MIQP:
	        case CPXPROB_MIQCP:
              return CPXgetsubstat(_env, _lp);
	        default:
	            break;
	        }
	        return 0;
        }

        /// <summary>
        /// Returns the identifier of the optimizer that solved the problem.
        /// </summary>
        public int GetMethod()
        {
          return CPXgetmethod(_env, _lp);
        }

        /// <summary>
        /// Returns the specific optimizer used to solve the current problem in a MIP optimization.
        /// </summary>
        public int GetSubMethod()
        {
	        int type = CPXgetprobtype(_env, _lp);
            switch ( type ) {
            case CPXPROB_MILP:
            case CPXPROB_MIQP:
            case CPXPROB_MIQCP:
              return CPXgetsubmethod(_env, _lp);
	        default:
	            break;
	        }
	        return -1;
        }

        /// <summary>
        /// Changes the direction of optimization.
        /// </summary>
        /// <remarks>
        /// This method specifies whether to maximize or minimize the objective function that you
        /// have defined in Selvato.
        /// </remarks>
        /// <param name="sense">IloObjective.Sense.minimize or IloObjective.Sense.maximize</param>
        public void SetSense(int sense)
        {
            Invalidate();
            CALL(CPXchgobjsen(_env, _lp, sense));
        }

        internal void _getParamType(int param, int[] paramtype)
        {
            CALL(CPXgetparamtype(_env, param, paramtype));
        }

        /// <summary>
        /// Changes the value of an integer-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The integer-valued parameter to change. See <see cref="Selvato.IntParam"/>.</param>
        /// <param name="val">The value to be assigned to the integer-valued parameter.</param>
        public void _setIntParam(int param, int val)
        {
            CALL(CPXsetintparam(_env, param, val));
        }

        /// <summary>
        /// Queries the current value of an integer-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The integer-valued parameter to query. See <see cref="Selvato.IntParam"/>.</param>
        /// <param name="val">An integer array into which this call will return the current value of the parameter in element 0. </param>
        public void _getIntParam(int param, int[] val)
        {
            CALL(CPXgetintparam(_env, param, val));
        }

        /// <summary>
        /// Queries the smallest possible value of an integer-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <remarks>
        /// The value of some parameters can be set to one of several predefined synonyms, for example
        /// <i>Param.Emphasis.MIP</i> = <i>Param.Emphasis.Optimality</i>. In this case, querying the
        /// minimum value will return the synonym that appears first in the source file. This may not
        /// always be the synonym you anticipate.
        /// </remarks>
        /// <param name="param">The integer-valued parameter to query. See <see cref="Selvato.IntParam"/>.</param>
        /// <param name="val">An integer array into which this call will return the minimum value of the parameter in element 0. </param>
        public void _minIntParam(int param, int[] val)
        {
            // The three out slots are default, minimum and maximum in that order. A null slot is
            // simply not requested.
            CALL(CPXinfointparam(_env, param, null, val, null));
        }

        /// <summary>
        /// Queries the largest possible value of an integer-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <remarks>
        /// The value of some parameters can be set to one of several predefined synonyms, for example
        /// <i>Param.Emphasis.MIP</i> = <i>Param.Emphasis.Optimality</i>. In this case, querying the
        /// maximum value will return the synonym that appears last in the source file. This may not
        /// always be the synonym you anticipate.
        /// </remarks>
        /// <param name="param">The integer-valued parameter to query. See <see cref="Selvato.IntParam"/>.</param>
        /// <param name="val">An integer array into which this call will return the maximum value of the parameter in element 0. </param>
        public void _maxIntParam(int param, int[] val)
        {
            CALL(CPXinfointparam(_env, param, null, null, val));
        }

        /// <summary>
        /// Queries the default value of an integer-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The integer-valued parameter to query. See <see cref="Selvato.IntParam"/>.</param>
        /// <param name="val">An integer array into which this call will return the default value of the parameter in element 0. </param>
        public void _defIntParam(int param, int[] val)
        {
            CALL(CPXinfointparam(_env, param, val, null, null));
        }

        /// <summary>
        /// Changes the value of a long-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The long-integer-valued parameter to change. See <see cref="Selvato.LongParam"/>.</param>
        /// <param name="val">The value to be assigned to the long-integer-valued parameter.</param>
        public void _setLongParam(int param, long val)
        {
            CALL(CPXsetlongparam(_env, param, val));
        }

        /// <summary>
        /// Queries the current value of a long-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The long-integer-valued parameter to query. See <see cref="Selvato.LongParam"/>.</param>
        /// <param name="val">A long array into which this call will return the current value of the parameter in element 0. </param>
        public void _getLongParam(int param, long[] val)
        {
            CALL(CPXgetlongparam(_env, param, val));
        }

         /// <summary>
        /// Queries the smallest possible value of a long-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <remarks>
        /// The value of some parameters can be set to one of several predefined synonyms, for example
        /// <i>Param.Emphasis.MIP</i> = <i>Param.Emphasis.Optimality</i>. In this case, querying the
        /// minimum value will return the synonym that appears first in the source file. This may not
        /// always be the synonym you anticipate.
        /// </remarks>
        /// <param name="param">The long-integer-valued parameter to query. See <see cref="Selvato.LongParam"/>.</param>
        /// <param name="val">A long array into which this call will return the minimum value of the parameter in element 0. </param>
        public void _minLongParam(int param, long[] val)
        {
            CALL(CPXinfolongparam(_env, param, null, val, null));
        }

        /// <summary>
        /// Queries the largest possible value of a long-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <remarks>
        /// The value of some parameters can be set to one of several predefined synonyms, for example
        /// <i>Param.Emphasis.MIP</i> = <i>Param.Emphasis.Optimality</i>. In this case, querying the
        /// maximum value will return the synonym that appears last in the source file. This may not
        /// always be the synonym you anticipate.
        /// </remarks>
        /// <param name="param">The long-integer-valued parameter to query. See <see cref="Selvato.LongParam"/>.</param>
        /// <param name="val">A long array into which this call will return the maximum value of the parameter in element 0. </param>
        public void _maxLongParam(int param, long[] val)
        {
            CALL(CPXinfolongparam(_env, param, null, null, val));
        }

        /// <summary>
        /// Queries the default value of an long-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The long-integer-valued parameter to query. See <see cref="Selvato.LongParam"/>.</param>
        /// <param name="val">A long array into which this call will return the default value of the parameter in element 0. </param>
        public void _defLongParam(int param, long[] val)
        {
            CALL(CPXinfolongparam(_env, param, val, null, null));
        }

        /// <summary>
        /// Changes the value of a double-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The numeric parameter to change. See <see cref="Selvato.DoubleParam"/>.</param>
        /// <param name="val">The value to be assigned to the parameter.</param>
        public void _setDoubleParam(int param, double val)
        {
            CALL(CPXsetdblparam(_env, param, val));
        }

        /// <summary>
        /// Queries the current value of a double-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The numeric parameter to query. See <see cref="Selvato.DoubleParam"/>.</param>
        /// <param name="val">A double array into which this call will return the current value of the parameter in element 0. </param>
        public void _getDoubleParam(int param, double[] val)
        {
            CALL(CPXgetdblparam(_env, param, val));
        }

        /// <summary>
        /// Queries the smallest possible value of a double-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <remarks>
        /// The value of some parameters can be set to one of several predefined synonyms, for example
        /// <i>Param.Emphasis.MIP</i> = <i>Param.Emphasis.Optimality</i>. In this case, querying the
        /// minimum value will return the synonym that appears first in the source file. This may not
        /// always be the synonym you anticipate.
        /// </remarks>
        /// <param name="param">The numeric parameter to query. See <see cref="Selvato.DoubleParam"/>.</param>
        /// <param name="val">A double array into which this call will return the minimum value of the parameter in element 0. </param>
        public void _minDoubleParam(int param, double[] val)
        {
            CALL(CPXinfodblparam(_env, param, null, val, null));
        }

        /// <summary>
        /// Queries the largest possible value of a double-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <remarks>
        /// The value of some parameters can be set to one of several predefined synonyms, for example
        /// <i>Param.Emphasis.MIP</i> = <i>Param.Emphasis.Optimality</i>. In this case, querying the
        /// maximum value will return the synonym that appears last in the source file. This may not
        /// always be the synonym you anticipate.
        /// </remarks>
        /// <param name="param">The numeric parameter to query. See <see cref="Selvato.DoubleParam"/>.</param>
        /// <param name="val">A double array into which this call will return the maximum value of the parameter in element 0. </param>
        public void _maxDoubleParam(int param, double[] val)
        {
            CALL(CPXinfodblparam(_env, param, null, null, val));
        }

        /// <summary>
        /// Queries the default value of a double-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The numeric parameter to query. See <see cref="Selvato.DoubleParam"/>.</param>
        /// <param name="val">A double array into which this call will return the default value of the parameter in element 0. </param>
        public void _defDoubleParam(int param, double[] val)
        {
            CALL(CPXinfodblparam(_env, param, val, null, null));
        }

        /// <summary>
        /// Each string parameter set or get other than 1130 costs this extra native query.
        /// </summary>
        private bool IsEncoded(int param)
        {
            int encoded = 0;
            CALL(CPXEencodedstrparam(_env, param, ref encoded));
            return (encoded != 0);
        }
            
        /// <summary>
        /// Changes the value of an string-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The string-valued parameter to change. See <see cref="Selvato.StringParam"/>.</param>
        /// <param name="val">The string value to be assigned to the parameter.</param>
        public void _setStringParam(int param, string val)
        {
            // Parameter 1130 is always sent as 8-bit bytes. Other parameters use UTF-16 when the
            // library reports them as encoded, and the OS default encoding otherwise.
            // StrParam2String must apply the same three-way choice, or values will not round-trip.
            if ( param == 1130 )
                CALL(CPXsetstrparam(_env, param, GetBytes8(val)));
            else if ( IsEncoded(param) )
                CALL(CPXsetstrparam(_env, param, System.Text.Encoding.Unicode.GetBytes(val)));
            else
                CALL(CPXsetstrparam(_env, param, GetBytesOSDefault(val)));
        }

        private String StrParam2String(int param, byte[] value)
        {
            if ( param == 1130 )
                return GetString8(value);
            else if ( IsEncoded(param) )
                return GetString16(value);
            else
                return GetStringOSDefault(value);
        }
        
        /// <summary>
        /// Queries the current value of a string-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The string-valued parameter to query. See <see cref="Selvato.StringParam"/>.</param>
        /// <param name="val">A string array into which this call will return the current value of the parameter in element 0. </param>
        public void _getStringParam(int param, String[] val)
        {
          // The native call fills a fixed buffer of CPX_STR_PARAM_MAX bytes, which is then decoded
          // with the same rule used when setting.
          byte[] bval = new byte[CPX_STR_PARAM_MAX];
          CALL(CPXgetstrparam(_env, param, bval));
          val[0] = StrParam2String(param, bval);
        }

        /// <summary>
        /// Queries the default value of a string-valued parameter in the environment associated with the receiver.
        /// </summary>
        /// <param name="param">The string-valued parameter to query. See <see cref="Selvato.StringParam"/>.</param>
        /// <param name="val">A string array into which this call will return the default value of the parameter in element 0. </param>
        public void _defStringParam(int param, String[] val)
        {
          byte[] bval = new byte[CPX_STR_PARAM_MAX];
          CALL(CPXinfostrparam(_env, param, bval));
          val[0] = StrParam2String(param, bval);
        }

        /// <summary>
        /// Resets the environment associated with the receiver to default parameter values.
        /// </summary>
        public void SetDefaults()
        {
            CALL(CPXsetdefaults(_env));
        }

        /// <summary>
        /// Provides the SELVATO version identification.
        /// </summary>
        public string GetVersion()
        {
          String version = String.Format("{0}.{1}.{2}.{3}", 22, 2, 0, 0);
          return version;
        }

        /// <summary>
        /// Provides the SELVATO version identification.
        /// </summary>
        public int GetVersionNumber()
        {
          int[] value = new int[1];
          CALL(CPXversionnumber(_env, value));
          return value[0];
        }

        /// <summary>
        /// The native message is UTF-16LE. The scan steps two bytes at a time so that only an
        /// aligned 0,0 code unit ends it, and not the zero high byte of an ASCII character. For
        /// example, 4F 00 4B 00 00 00 gives len 4, which is two characters. Without a terminator,
        /// all 1024 bytes are decoded.
        /// </summary>
        internal String GetErrorMessage(int status)
        {
            const int ERROR_MESSAGE_MAXLENGTH = 1024;
            byte[] errmsg = new byte[ERROR_MESSAGE_MAXLENGTH];
            CPXgeterrorstring(GetEnv(), status, errmsg);
            int len = 0;
            for (len = 0; len < errmsg.Length; len += 2) {
               if (errmsg[len] == 0 && errmsg[len + 1] == 0) break;
            }
            return new System.Text.UnicodeEncoding().GetString(errmsg, 0, len);
        }
        
        /// <summary>
        /// A stored _error message takes priority over the native text for status.
        /// </summary>
        internal String _getErrorMessage(int status)
        {
            if (_error != null)
                return _error;
            else
                return GetErrorMessage(status);
        }

        internal void ClearErrorMessage()
        {
            _error = null;
        }

        /// <summary>
        /// After reading a file, ranged rows are rewritten into the form the rest of this class
        /// assumes. An infinite-below range becomes 'L', an infinite-above range becomes 'G', and a
        /// negative finite range is flipped to a non-negative one with a shifted rhs.
        /// </summary>
        internal void _readModel(String name)
        {
            FlushNames();
            Invalidate();
            byte[] bname = GetBytes(name);
            CALL(CPXreadcopyprob(_env, _lp, bname, null));
            int ncons = CPXgetnumrows(_env, _lp);
            byte[] sense = new byte[ncons];
            CALL(CPXgetsense(_env, _lp, sense, 0, ncons-1));
            for (int i = 0; i < ncons; ++i) {
               if (sense[i] == (byte)'R') {
                   int[] changes = new int[ncons];
                   double[] rngval = new double[ncons];
                   double[] rhs = new double[ncons];
                   byte[] lsense = { (byte)'L' };
                   byte[] gsense = { (byte)'G' };
                   int[] indices = new int[1];
                   CALL(CPXgetrngval(_env, _lp, rngval, 0, ncons-1));
                   CALL(CPXgetrhs(_env, _lp, rhs, 0, ncons-1));
                   int k = 0;
                   // This loop reuses i, so scanning continues from the first ranged row found and
                   // ends the outer loop as well. rngval and rhs are fetched only once, when at
                   // least one ranged row exists.
                   for ( ; i < ncons; ++i) {
                       if (sense[i] != (byte)'R')
                           continue;
                       indices[0] = i;
                       if (rngval[i] <= -1e20)
                           CALL(CPXchgsense(_env, _lp, 1, indices, lsense));
                       else if (rngval[i] >= CPX_INFBOUND)
                           CALL(CPXchgsense(_env, _lp, 1, indices, gsense));
                       else if (rngval[i] < 0.0) {
                           // Changed entries are packed at the front of the same arrays. This is
                           // possible because k never exceeds i, so no entry still to be read is
                           // overwritten.
                           changes[k] = i;
                           rhs[k] = rhs[i] + rngval[i];
                           rngval[k] = -rngval[i];
                           ++k;
                       }
                   }
                   // The rhs changes and range changes are applied as one batch each, and only
                   // when some row needed a flip.
                   if (k > 0) {
                       CALL(CPXchgrhs(_env, _lp, k, changes, rhs));
                       CALL(CPXchgrngval(_env, _lp, k, changes, rngval));
                   }
               }
            }
        }

        internal void _writeModel(String name)
        {
            FlushNames();
            byte[] fname = GetBytes(name);
            CALL(CPXwriteprob(_env, _lp, fname, null));
        }

        /// <summary>
        /// The old problem is freed before its replacement is created. _lp is zeroed in between so
        /// that it never holds a freed handle if ProbName or the create call fails. A create
        /// failure is reported through s[0].
        /// </summary>
        internal void _clearModel()
        {
            FlushNames();
            Invalidate();
            // CPXfreeprob takes the handle by reference, which is why it is wrapped in a
            // one-element array.
            IntPtr[] lpp = {_lp};
            CALL(CPXfreeprob(_env, lpp));
            _lp = IntPtr.Zero;
            int[] s = new int[1];
            String probname = ProbName();
            _lp = CPXcreateprob(_env, s, probname);
            CALL(s[0]);
        }

        internal double _getObjOffset()
        {
            double[] objoffset = new double[1];
            CALL(CPXgetobjoffset(_env, _lp, objoffset));
            return objoffset[0];
        }

        internal int _getSense()
        {
	        return CPXgetobjsen(_env, _lp);
        }

        internal int _getNcols()
        {
            return CPXgetnumcols(_env, _lp);
        }

        internal int _getNinds()
        {
            return CPXgetnumindconstrs(_env, _lp);
        }

        internal int _getNLCs()
        {
            return CPXgetnumlazyconstraints(_env, _lp);
        }

        internal int _getNUCs()
        {
            return CPXgetnumusercuts(_env, _lp);
        }

        internal int _getNrows()
        {
            return CPXgetnumrows(_env, _lp);
        }

        internal int _getNQCs()
        {
            return CPXgetnumqconstrs(_env, _lp);
        }

        internal int _getNSOSs()
        {
            return CPXgetnumsos(_env, _lp);
        }
        
        /// <summary>
        /// Returns fixed or derived problem types to an editable type before a model change, and
        /// resets _status for those cases. FIXEDMILP becomes MILP. QP, MIQP and FIXEDMIQP become
        /// MIQP when IsMIP() holds, or when IsQO() holds and parameter 1131 equals 3. Otherwise
        /// they become QP, so a QP can be promoted here. Any other type is left alone.
        /// </summary>
        private void OrigProbType()
        {
            int type = CPXgetprobtype(_env, _lp);
            switch ( type ) {
            default:
	            break;
            case CPXPROB_FIXEDMILP:
                _status = 0;
                CALL(CPXchgprobtype(_env, _lp, CPXPROB_MILP));
                break;
            case CPXPROB_QP:
            case CPXPROB_MIQP:
            case CPXPROB_FIXEDMIQP:
                {
                int[] qex = new int[1];
                CPXgetintparam(_env, 1131, qex);
                _status = 0;
                if ( IsMIP() || (IsQO() && qex[0] == 3) )
                    CALL( CPXchgprobtype(_env, _lp, CPXPROB_MIQP));
                else
                    CALL(CPXchgprobtype(_env, _lp, CPXPROB_QP));
                break;
                }
            }
        }

        internal virtual ReloadPropertyManager NewReloadPropertyManager()
        {
            return new ReloadPropertyManager(this);
        }
        internal static ReloadPropertyManager GetNewReloadPropertyManager(SelvatoI cpx) {
            return cpx == null ? null : cpx.NewReloadPropertyManager();
        }
        /// <summary>
        /// Reloads are disabled by a nesting counter, so every DisableReloadProperties must be
        /// matched by exactly one call here, and an unmatched call throws. Pending work is taken
        /// and cleared under the lock only when the count reaches zero.
        /// </summary>
        private void EnableReloadProperties() {
            int pending = 0;
            lock (reloadPropertiesLock) {
                if (reloadPropertiesDisabled == 0)
                    throw new CpxRuntimeException("enableReloadProperties() called with reloadPropertiesDisabled == 0");
                reloadPropertiesDisabled--;
                if (reloadPropertiesDisabled == 0) {
                    pending = reloadPropertiesPending;
                    reloadPropertiesPending = 0;
                }
            }
            // The deferred check runs after the lock is released, so the native calls inside
            // CheckStillMIP are not made while the lock is held.
            if (pending != 0) {
                if ((pending & ReloadPropertiesProblemTypeMIP) != 0)
                    CheckStillMIP();
            }
        }
        private void DisableReloadProperties() {
            lock (reloadPropertiesLock)
                reloadPropertiesDisabled++;
        }
        private const int ReloadPropertiesProblemTypeMIP = 0x01;
        /// <summary>
        /// This has a side effect: when reloads are disabled, it ORs which into the pending mask
        /// before returning false.
        /// </summary>
        private bool ReloadPropertiesEnabled(int which) {
            lock (reloadPropertiesLock) {
                if (reloadPropertiesDisabled == 0)
                    return true;
                reloadPropertiesPending |= which;
            }
            return false;
        }

        /// <summary>
        /// Demotes a MIP type to its continuous counterpart when no discrete part is left: MIQCP
        /// becomes QCP, MIQP or FIXEDMIQP becomes QP, and MILP or FIXEDMILP becomes LP. While
        /// reloads are disabled, it only records the request, and EnableReloadProperties replays it
        /// later.
        /// </summary>
        private void CheckStillMIP()
        {
            if ( ! ReloadPropertiesEnabled(ReloadPropertiesProblemTypeMIP) )
                return;

            int probtype = CPXgetprobtype(_env, _lp);
            switch ( probtype ) {
            case CPXPROB_MILP:
            case CPXPROB_FIXEDMILP:
            case CPXPROB_MIQP:
            case CPXPROB_FIXEDMIQP:
            case CPXPROB_MIQCP:
                {
                    int i = 0;
                    int n;
                    n = CPXgetnumint(_env, _lp);
                    if (n > 0)  break;
                    n = CPXgetnumbin(_env, _lp);
                    if (n > 0)  break;
                    n = CPXgetnumsos(_env, _lp);
                    if (n > 0)  break;
                    n = CPXgetnumsemicont(_env, _lp);
                    if (n > 0)  break;
                    n = CPXgetnumsemiint(_env, _lp);
                    if (n > 0)  break;
                    // General constraint kinds 5 through 9 are counted. The loop leaves i below 10
                    // only when one of them is present.
                    for (i = 5; i < 10; i++) {
                        n = CPXEgetnumgconstrs(_env, _lp, i);
                        if ( n > 0 )  break;
                    }
                    if (i < 10)    break;

                    // no discrete parts left: switch to the continuous problem type
                    if      ( probtype == CPXPROB_MIQCP )
                        CALL(CPXchgprobtype(_env, _lp, CPXPROB_QCP));
                    else if ( probtype == CPXPROB_MIQP  ||
                              probtype == CPXPROB_FIXEDMIQP )
                        CALL(CPXchgprobtype(_env, _lp, CPXPROB_QP));
                    else
                        CALL(CPXchgprobtype(_env, _lp, CPXPROB_LP));
                }
                break;

            default:
                // not a MIP, no properties to reload
                break;
            }
        }

        /// <summary>
        /// Maps a row's bound pair to a single-sided sense. ub is tested first, so a row with both
        /// bounds infinite becomes 'G' with rhs equal to lb. It returns false only for a finite
        /// interval with lb &lt; ub, and the caller must handle that case.
        /// </summary>
        private bool InferSenseAndRhs(
            int i, double[] lb, double[] ub, byte[] sense, double[] rhs)
        {
            if ( ub[i] >= CPX_INFBOUND ) {
                sense[i] = (byte)'G';
                rhs[i] = lb[i];
            } else if ( lb[i] <= -1e20 ) {
                sense[i] = (byte)'L';
                rhs[i] = ub[i];
            } else if ( lb[i] == ub[i] ) {
                sense[i] = (byte)'E';
                rhs[i] = ub[i];
            } else {
                return false;
            }
            return true;
        }

        /// <summary>
        /// len holds num+1 begin offsets, and len[num] is the total nonzero count. A finite
        /// interval row becomes 'R' with rhs lb and range ub - lb, so lb 2 and ub 7 give rhs 2 and
        /// range 5.
        /// </summary>
        internal void _addRows(int num, double[] lb, double[] ub,
            int[] len, int[] ind, double[] val, String[] names)
        {
            byte[] sense = new byte[num];
            double[] rhs = new double[num];
            double[] rangev = new double[num];

            int[] Rindex = new int[num];
            int startrows = CPXgetnumrows(_env, _lp);
            int nrows = 0;
            for ( int i = 0; i < num; ++i ) {
                if ( !InferSenseAndRhs(i, lb, ub, sense, rhs) ) {
                    sense[i] = (byte)'R';
                    rhs[i]   = lb[i];
                    rangev[nrows] = ub[i] - lb[i];
                    // Ranges are set after the rows are appended, so the indices are offset by the
                    // row count before the append.
                    Rindex[nrows] = i + startrows;
                    ++nrows;
                }
            }
            OrigProbType();
            Invalidate();
            // The rows are added without range values. The ranges are then applied by the separate
            // call below to the new rows only.
            CALL(CPXaddrows(_env, _lp, 0, num, len[num], rhs, sense, len, ind, val, null, names));
            if ( nrows > 0 ) {
                CALL(CPXchgrngval(_env, _lp, nrows, Rindex, rangev));
            }
        }

        internal void _delQCs(int beg, int end)
        {
            OrigProbType();
            Invalidate();
            if ( beg > end )  return;
            CALL(CPXdelqconstrs(_env, _lp, beg, end));
            CheckStillMIP();
        }

        /// <summary>
        /// OrigProbType and Invalidate run even when beg &gt; end, so an empty range still has
        /// those side effects.
        /// </summary>
        internal void _delRows(int beg, int end)
        {
            OrigProbType();
            Invalidate();
            if ( beg > end )  return;
	    /* Pivot the basic slacks of these rows out of the basis as
	       SELVATO no longer supports rebasing on deletion of continuous
	       variables and slacks are modeled as continuous variables */
            if ( _fixBasis  &&  CPXEcangetbase(_env, _lp) != 0 ) {
                // The basic slacks of the doomed rows are pivoted in first, while the basis can
                // still be kept. After deletion, their indices are gone.
                int num = end - beg + 1;
                int[] indices = new int[num];
                for ( int i = 0; i < num; ++i )
                    indices[i] = beg + i;
                CALL(CPXpivotin(_env, _lp, indices, num));
            }
            CALL(CPXdelrows(_env, _lp, beg, end));
            CheckStillMIP();
        }

        /// <summary>
        /// which needs one entry per current row, and a nonzero entry marks that row for deletion.
        /// </summary>
        internal void _delRows(int[] which)
        {
            OrigProbType();
            Invalidate();
	    /* Pivot the basic slacks of these rows out of the basis as
	       SELVATO no longer supports rebasing on deletion of continuous
	       variables and slacks are modeled as continuous variables */
            if ( _fixBasis  &&  CPXEcangetbase(_env, _lp) != 0 ) {
	        int n = CPXgetnumrows(_env, _lp);
                int nent = 0;
	        int[] indices = new int[n];
                for ( int i = 0; i < n; ++i )
                    if ( which[i] != 0 )
                        indices[nent++] = i;
                CALL(CPXpivotin(_env, _lp, indices, nent));
            }
            CALL(CPXdelsetrows(_env, _lp, which));
            CheckStillMIP();
        }

        /// <summary>
        /// Columns that are all 'C' are added without a type array and leave the problem type
        /// alone. Any other type first promotes the problem: QP becomes MIQP, QCP becomes MIQCP,
        /// MIP types stay as they are, and anything else becomes MILP.
        /// </summary>
        internal void _newColumns(int num,
            double[] lb, double[] ub, byte[] type, String[] names)
        {
            OrigProbType();
            Invalidate();
	        bool intv = false;
            for ( int i = 0; i < num; ++i ) {
                if ( type[i] != (byte)'C' ) {
                    intv = true;
                    break;
                }
            }
            if ( intv ) {
                // Promote the problem to MIP if necessary
                int probtype = CPXgetprobtype(_env, _lp);
                switch ( probtype ) {
                case CPXPROB_QP:
                    CALL(CPXchgprobtype(_env, _lp, CPXPROB_MIQP));
                    break;
                case CPXPROB_QCP:
                    CALL(CPXchgprobtype(_env, _lp, CPXPROB_MIQCP));
                    break;
                case CPXPROB_MILP:
                case CPXPROB_MIQP:
                case CPXPROB_MIQCP:
                    break;
                default:
                    CALL(CPXchgprobtype(_env, _lp, CPXPROB_MILP));
                    break;
                }
                CALL(CPXnewcols(_env, _lp, num, null, lb, ub, type, names));
            } else {
                CALL(CPXnewcols(_env, _lp, num, null, lb, ub, null, names));
            }
        }

        internal void _delColumns(int beg, int end)
        {
            OrigProbType();
            Invalidate();
            if ( beg > end )  return;
            /* fix all variables at zero and pivot them out of the basis */
            if ( _fixBasis  &&  CPXEcangetbase(_env, _lp) != 0 ) {
                // d is left all zero, so the 'B' change fixes each doomed column at 0 before it is
                // pivoted out of the basis.
                int num = end - beg + 1;
                double[] d  = new double[num];
                byte[]    ch = new byte[num];
                int[] indices = new int[num];
                for ( int i = 0; i < num; ++i ) {
                    indices[i] = beg + i;
                    ch[i]      = (byte)'B'; /* LB */
                }
                CALL(CPXchgbds(_env, _lp, num, indices, ch, d));
                CALL(CPXpivotout(_env, _lp, indices, num));
            }
            CALL(CPXdelcols(_env, _lp, beg, end));
            CheckStillMIP();
        }

        /// <summary>
        /// which needs one entry per current column, and n counts the marked ones. Only the first n
        /// entries of indices, ch and d are passed.
        /// </summary>
        internal void _delColumns(int[] which)
        {
            OrigProbType();
            FlushNames();
            Invalidate();
            if ( _fixBasis  &&  CPXEcangetbase(_env, _lp) != 0 ) {
                int num = CPXgetnumcols(_env, _lp);
                int[] indices = new int[num];
                double[] d  = new double[num];
                byte[]    ch = new byte[num];
                int n = 0;
                for ( int i = 0; i < num; ++i ) {
                    if ( which[i] != 0 ) {
                        ch[n]     = (byte)'B'; /* LB */
                        indices[n++] = i;
                    }
                }
                CALL(CPXchgbds(_env, _lp, n, indices, ch, d));
                CALL(CPXpivotout(_env, _lp, indices, n));
            }
            CALL(CPXdelsetcols(_env, _lp, which));
            CheckStillMIP();
        }

        /// <summary>
        /// len holds num+1 begin offsets, and len[num] is the total nonzero count.
        /// </summary>
        internal void _addSOSs(int num, byte[] type,
                               int[] len, int[] ind, double[] val, String[] names)
        {
            OrigProbType();
            Invalidate();
            CALL(CPXaddsos(_env, _lp, num, len[num], type, len, ind, val, names));
        }

        internal void _delSOSs(int[] which)
        {
            OrigProbType();
            Invalidate();
            CALL(CPXdelsetsos(_env, _lp, which));
            CheckStillMIP();
        }

        /// <summary>
        /// Asks for SOS data with zero space, so the library reports a negative surplus equal to
        /// the needed size, and negating it gives the nonzero count. That surplus error is expected
        /// and is not raised. A status of 0 leaves the count at 0.
        /// </summary>
        internal int _getSOSNZnum(int beg, int end)
        {
            int[] nnz_ptr = new int[1];

            int s = CPXgetsos(_env, _lp,
                              null,
                              null,
                              null,
                              null,
                              null,
                              0,
                              nnz_ptr,
                              beg, end);
            if ( s != 0 && s != CPXERR_NEGATIVE_SURPLUS ) {
                CALL(s);
            }
            // _error is reset so that _getErrorMessage falls back to the native message text.
            ClearErrorMessage();

            return -nnz_ptr[0];
        }

        /// <summary>
        /// len must have end - beg + 2 entries. The extra last entry makes len a begin array with a
        /// sentinel, the same layout _addRows and _addSOSs read through len[num].
        /// </summary>
        internal void _getSOSs(int beg, int end,
                               byte[] type, int[] len, int[] ind, double[] val)
        {
            int[] n  = new int[1];
            int[] nz = new int[1];
            CALL(CPXgetsos(_env, _lp,
                           n, type,
                           len,
                           ind,
                           val,
                           ind.Length,
                           nz,
                           beg, end));
            /* Set last element of len to total no. of non-zeros */
            len[end - beg + 1] = n[0];
        }

        /// <summary>
        /// With data checking on, coefficients go through the checked list change. Otherwise they
        /// are handed to the cache call.
        /// </summary>
        internal void _addNZs(int num, int[] row, int[] col, double[] val)
        {
            OrigProbType();
            Invalidate();
            int[] datacheck = new int[1];
            SelvatoStubs.CPXgetintparam(_env, Selvato.Param.Read.DataCheck.GetValue(), datacheck);
            if ( datacheck[0] != 0 ) {
                CALL(CPXchgcoeflist(_env, _lp, num, row, col, val));
            } else {
                CALL(CPXEcacheNewNZsByNZ(_env, _lp, num, row, col, val));
            }
        }

        /// <summary>
        /// A row with a finite lb &lt; ub is split in two. The lower half (&gt;= lb) joins the main
        /// batch, and the upper half (&lt;= ub) is added at once as its own one-row call. So lb 1
        /// and ub 4 yield rows &gt;= 1 and &lt;= 4, with the upper halves entered before the batch.
        /// </summary>
        internal void _addCuts(int num, double[] lb, double[] ub,
                               int[] len, int[] ind, double[] val, String[] names,
                               int lazy)
        {
            byte[] sense = new byte[num];
            double[] rhs = new double[num];

            Invalidate();
            // A QP or MIQP becomes MIQP, and every other type is set to MILP before any cut is
            // added.
            int probtype = CPXgetprobtype(_env, _lp);
            if ( probtype == CPXPROB_QP || probtype == CPXPROB_MIQP ) {
                CALL(CPXchgprobtype(_env, _lp, CPXPROB_MIQP));
            } else {
                CALL(CPXchgprobtype(_env, _lp, CPXPROB_MILP));
            }
            int i;
            for ( i = 0; i < num; ++i ) {
                if ( InferSenseAndRhs(i, lb, ub, sense, rhs) ) {
                    // nothing to do
                } else {
                    sense[i] = (byte)'G';
                    rhs[i]   = lb[i];
                    double[] Urhs   = new double[1];
                    int[]    cnt    = new int[1];
                    byte[]   sns    = new byte[1];
                    Urhs[0] = ub[i];
                    sns[0]  = (byte)'L';
                    // len is a begin array with a sentinel, so len[i+1] - len[i] is the nonzero
                    // count of row i. cnt stays {0} as the begin offset of the single added row.
                    int nz = len[i+1]-len[i];
                    int[]    rind   = new int[nz];
                    double[] rval   = new double[nz];
                    Array.Copy(ind, len[i], rind, 0, nz);
                    Array.Copy(val, len[i], rval, 0, nz);
                    if ( lazy != 0 ) {
                        CALL(CPXaddlazyconstraints(_env, _lp, 1, nz,
                                                   Urhs, sns, cnt, rind, rval, names));
                    } else {
                        CALL(CPXaddusercuts(_env, _lp, 1, nz,
                                            Urhs, sns, cnt, rind, rval, names));
                    }
                }
            }
            if ( lazy != 0 ) {
                CALL(CPXaddlazyconstraints(_env, _lp, num, len[num], rhs, sense, len,
                                           ind, val, names));
                CALL(CPXsetintparam(_env, 1057, 1));
            } else {
                CALL(CPXaddusercuts(_env, _lp, num, len[num], rhs, sense, len,
                                    ind, val, names));
                int[] presolvetype = new int[1];
                CALL(CPXgetintparam(_env, 1167, presolvetype));
                // This is a read-modify-write, so only bit 0 of this parameter is cleared and its
                // other bits are kept.
                presolvetype[0] &= ~1;
                CALL(CPXsetintparam(_env, 1167, presolvetype[0]));
            }
        }

        /// <summary>
        /// Freeing cuts or lazy constraints can leave no discrete part, so the problem type is
        /// rechecked.
        /// </summary>
        internal void _delCuts(int lazy) {
            if ( lazy != 0 ) {
                Invalidate();
                CALL(CPXfreelazyconstraints(_env, _lp));
            } else {
                Invalidate();
                CALL(CPXfreeusercuts(_env, _lp));
            }
            CheckStillMIP();
        }
        
        /// <summary>
        /// obj covers columns 0 to obj.Length-1. Any later column keeps its current coefficient,
        /// and the offset is replaced.
        /// </summary>
        internal void _setObjective(double[] obj, double offset) {
            int n = obj.Length;
            int[] colind = new int[n];
            int i;
            for (i = 0; i < n; i++)
                colind[i] = i;
            OrigProbType();
            Invalidate();
            CALL(CPXchgobj(_env, _lp, n, colind, obj));
            CALL(CPXchgobjoffset(_env, _lp, offset));
        }

        // SortQ - Sorts the quadratic objective coefficient
        //         array (qval) and matching indices
        internal static int SortQ(int num, double[] val, int[] x1, int[] x2) {

	  // Sorts the parallel arrays by (x1, x2) and merges equal pairs by adding their values. It
	  // returns the number of distinct pairs, and only that many leading entries are meaningful
	  // afterwards. For x1 = {1,0,1}, x2 = {2,0,2} and val = {3,4,5}, the result is (0,0,4) and
	  // (1,2,8), and it returns 2.
	  int    range;
	  double tmpd;
	  int    i, j, l, tmpi;

	  // Zero or one term is already sorted and unique, so the count comes back unchanged.
	  if ( num < 2 ) return ( num );

	  /* Shell sort alg */
          for (range = num / 2; range > 0; range /= 2) {
            // Shell sort with halving gaps. The inner loop walks back by the gap, and all three
            // arrays are swapped together so each value stays with its index pair.
            for (i = 0; i < (num - range); i++) {
              j = i;
              l = j+range;
              while ((j >= 0) && ((x1[j] > x1[l]) ||
                  ((x1[j] == x1[l]) && (x2[j] > x2[l])))) {
                tmpd = val[j]; val[j] = val[l]; val[l] = tmpd;
                tmpi = x1[j];  x1[j]  = x1[l];  x1[l]  = tmpi;
                tmpi = x2[j];  x2[j]  = x2[l];  x2[l]  = tmpi;
                l = j;  j -= range;
              }
            }
          }
	
	  /* Count the number of unique terms */
	  l = 0;
	  // l is the last distinct entry kept. Sorting makes equal pairs adjacent, so a single pass
	  // merges them, and writing to l never overtakes the read position i.
	  for (i = 1; i < num; i++) {
	    if ((x2[i] != x2[l]) || (x1[i] != x1[l])) {
	      l++;
	      val[l] = val[i];
	      x1[l]  = x1[i];
	      x2[l]  = x2[i];
	    }
	    else val[l] = val[l] + val[i];
	  }
	  return (l+1);
        }  /* SortQ */

        /// <summary>
        /// Turns a list of (x1, x2, value) quadratic terms into a symmetric column-wise matrix and
        /// copies it in as the quadratic objective. Diagonal terms are doubled and each
        /// off-diagonal term is stored in both columns, which matches an objective of the form
        /// ½·x'Qx. For example, 4·x0² and 3·x0·x1 give Q00 = 8 and Q01 = Q10 = 3. Every index in
        /// qx1 and qx2 must be below the current column count. The three input arrays are sorted
        /// and compacted in place.
        /// </summary>
        internal void _setQ(int jqnum, double[] qval, int[] qx1, int[] qx2) {
    
          // Duplicate (x1, x2) pairs are summed here, so each pair appears once below. The pairs
          // (0,1) and (1,0) are still different terms, and each of them is mirrored into both
          // columns.
          int numUniqueTerms = SortQ(jqnum, qval, qx1, qx2);

          int numCols = CPXgetnumcols(_env, _lp);

          // Each off-diagonal term takes two slots and each diagonal term takes one, so
          // 2·numUniqueTerms is an upper bound. Slots past the real count stay unused.
          double[] val = new double[2 * numUniqueTerms];
          int[] col = new int[2 * numUniqueTerms];
          int[] colcnt = new int[numCols];
          int[] colind = new int[numCols];

          int i = 0;
          for ( ; i < numUniqueTerms; ++i) {
            int index1 = qx1[i];
            colcnt[index1]++;
            int index2 = qx2[i];
            if (index1 != index2) {
              colcnt[index2]++;
            }
          }

          colind[0] = 0;

          // Running prefix sum of the counts gives each column's start offset. With counts {2,1},
          // the starts are {0,2}.
          for (i = 1; i < numCols; ++i) {
            colind[i] = colind[i - 1] + colcnt[i - 1];
          }

          // colind[c] is used as a write cursor for column c and moves forward with each entry
          // placed. For the example above, column 0 receives (row 0, 8) and (row 1, 3), and column
          // 1 receives (row 0, 3).
          for (i = 0; i < numUniqueTerms; ++i) {
            double x = qval[i];
            int index1 = qx1[i];
            int index2 = qx2[i];
            if (index1 == index2) {
              val[colind[index1]] = x * 2;
              col[colind[index1]] = index1;
              colind[index1]++;
            }
            else {
              val[colind[index1]] = x;
              col[colind[index1]] = index2;
              colind[index1]++;
              val[colind[index2]] = x;
              col[colind[index2]] = index1;
              colind[index2]++;
            }
          }

          // The cursors have moved forward by exactly colcnt, so subtracting it restores the start
          // offsets that CPXcopyquad expects.
          for (i = 0; i < numCols; ++i) {
            colind[i] = colind[i] - colcnt[i];
          }

          OrigProbType();
          Invalidate();
          CALL( CPXcopyquad(_env, _lp, colind, colcnt, col, val));

        }  /* _setQ */

        /// <summary>
        /// Changes the lower bound of one variable in the worker model.
        /// </summary>
        /// <param name="ind">The variable to change.</param>
        /// <param name="val">The new value for the lower bound of the variable.</param>
        internal void _setLb(int ind, double val) {
            OrigProbType();
            Invalidate();
            int[]    ch_ind    = new int[1] { ind };
            byte[]   ch_xctype = new byte[1] { (byte) 'L' };
            double[] ch_val    = new double[1] { val };
            CALL(CPXchgbds(_env, _lp, 1, ch_ind, ch_xctype, ch_val));
        }

        /// <summary>
        /// Changes the lower bounds of specified variables in the worker model. 
        /// </summary>
        /// <param name="ind">An integer array holding the indices of the variables to be changed.</param>
        /// <param name="val">A double array holding the new values of the lower bounds.</param>
        internal void _setLbs(int[] ind, double[] val) {
            byte[] ch_xctype    = new byte[ind.Length];
            for (int i = 0; i < ind.Length; i++)
            ch_xctype[i] = (byte) 'L';
            OrigProbType();
            Invalidate();
            CALL(CPXchgbds(_env, _lp, ind.Length, ind, ch_xctype, val));
        }

        /// <summary>
        /// Changes the upper bound of one variable in the worker model.
        /// </summary>
        /// <param name="ind">The variable to change.</param>
        /// <param name="val">The new value for the upper bound of the variable.</param>
        internal void _setUb(int ind, double val) {
            OrigProbType();
            Invalidate();
            int[]   ch_ind    = new int[1] { ind };
            byte[]   ch_xctype = new byte[1] { (byte) 'U' };
            double[] ch_val  = new double[1] { val };
            CALL(CPXchgbds(_env, _lp, 1, ch_ind, ch_xctype, ch_val));
        }

        /// <summary>
        /// Changes the upper bounds of specified variables in the worker model. 
        /// </summary>
        /// <param name="ind">An integer array holding the indices of the variables to be changed.</param>
        /// <param name="val">A double array holding the new values of the upper bounds.</param>
        internal void _setUbs(int[] ind, double[] val) {
            byte[] ch_xctype = new byte[ind.Length];
            for (int i = 0; i < ind.Length; i++)
                ch_xctype[i] = (byte) 'U';
            OrigProbType();
            Invalidate();
            CALL(CPXchgbds(_env, _lp, ind.Length, ind, ch_xctype, val));
        }

        /// <summary>
        /// Turning the last discrete column continuous can leave nothing discrete, so the type is
        /// rechecked afterwards.
        /// </summary>
        internal void _setType(int col, byte type) {
            OrigProbType();
            Invalidate();
            int[] ind = new int[1] { col };
            byte[] atype = new byte[1] { type };
            
            CALL(CPXchgctype(_env, _lp, 1, ind, atype));
            CheckStillMIP();
        }

        internal void _setTypes(int[] ind, byte[] type) {
            OrigProbType();
            Invalidate();
            int num = ind.Length;
            CALL(CPXchgctype(_env, _lp, num, ind, type));
            CheckStillMIP();
        }

        /// <summary>
        /// Sets the lower side of row ind while keeping its upper side. A 'G' row just takes the
        /// new rhs. An 'L' row with rhs 10 and lhs 4 becomes 'R' with rhs 4 and range 6, and lhs 10
        /// makes it 'E'. An infinite lhs leaves an 'L' row unchanged.
        /// </summary>
        internal void _setLHS(int ind, double bound) {
            byte[] sense = new byte[1];
            int[] indices = new int[1] { ind };
            double[] bounds = new double[1] { bound };
            OrigProbType();
            Invalidate();
            CALL(CPXgetsense(_env, _lp, sense, ind, ind));
            if ( sense[0] == (byte)'G' ) {
                CALL(CPXchgrhs(_env, _lp, 1, indices, bounds));
            } else if ( sense[0] == (byte)'L' ) {
                if ( bound > -1e20 ) {
                    double[] rhs = new double[1];
                    CALL(CPXgetrhs(_env, _lp, rhs, ind, ind));
                    if ( bound == rhs[0] ) {
                        sense[0] = (byte)'E';
                        CALL(CPXchgsense(_env, _lp, 1, indices, sense));
                    } else {
                        sense[0] = (byte)'R';
                        CALL(CPXchgsense(_env, _lp, 1, indices, sense));
                        CALL(CPXchgrhs(_env, _lp, 1, indices, bounds));
                        double[] rngval = new double[1] { rhs[0] - bound };
                        CALL(CPXchgrngval(_env, _lp, 1, indices, rngval));
                    }
                }
            } else if ( sense[0] == (byte)'E' ) {
                if ( bound > -1e20 ) {
                    double[] rhs = new double[1];
                    CALL(CPXgetrhs(_env, _lp, rhs, ind, ind));
                    if ( rhs[0] != bound ) {
                        sense[0] = (byte)'R';
                        CALL(CPXchgsense(_env, _lp, 1, indices, sense));
                        CALL(CPXchgrhs(_env, _lp, 1, indices, bounds));
                        double[] rngval = new double[1] { rhs[0] - bound };
                        CALL(CPXchgrngval(_env, _lp, 1, indices, rngval));
                    }
                } else {
                    sense[0] = (byte)'L';
                    CALL(CPXchgsense(_env, _lp, 1, indices, sense));
                }
            } else {
                double[] rhs = new double[1];
                double[] rangev = new double[1];
                CALL(CPXgetrhs(_env, _lp, rhs, ind, ind));
                CALL(CPXgetrngval(_env, _lp, rangev, ind, ind));
                if ( bound > -1e20 ) {
                    if ( rhs[0] != bound ) {
                        // For a ranged row, the upper side is rhs + range. [2,10] given lhs 4
                        // becomes rhs 4 with range 6. An lhs equal to the upper side makes the row
                        // 'E', and an infinite lhs makes it 'L' with rhs set to the old upper
                        // side.
                        double UB = rhs[0] + rangev[0];
                        if ( UB == bound ) {
                            sense[0] = (byte)'E';
                            CALL(CPXchgsense(_env, _lp, 1, indices, sense));
                            CALL(CPXchgrhs(_env, _lp, 1, indices, bounds));
                        } else {
                            rangev[0] = UB - bound;
                            CALL(CPXchgrhs(_env, _lp, 1, indices, bounds));
                            CALL(CPXchgrngval(_env, _lp, 1, indices, rangev));
                        }
                    }
                } else {
                    sense[0] = (byte)'L';
                    CALL(CPXchgsense(_env, _lp, 1, indices, sense));
                    rhs[0] += rangev[0];
                    CALL(CPXchgrhs(_env, _lp, 1, indices, rhs));
                }
            }
        }  /* _setLHS */
    }
}
