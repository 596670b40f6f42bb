/*
 * Bridges a solver callback invocation to a user Selvato.Callback object. The environment pointer,
 * callback data pointer and wherefrom code must be stored through the setters before any info
 * query. GetDoubleInfo, GetIntInfo and GetLongInfo pass all three to
 * SelvatoStubs.CPXgetcallbackinfo and read the answer from a one-element scratch array. Callmain
 * runs the user's Main, stores any exception and sets the abort flag instead of letting it escape,
 * so CheckException can rethrow it later. For several threads, InitThreads chains clones through
 * _next, each with its own scratch arrays and its own copy of the user callback.
 */
using System;
using ILOG.Concert;

namespace ILOG.SELVATO
{
    abstract class CpxCallback : Cloneable
    {
        public sealed class Type
        {
            public const Int32 Continuous = -1;
            public const Int32 Simplex = 0;
            public const Int32 Barrier = 1;
            public const Int32 Crossover = 2;
            public const Int32 Conflict = 3;
            public const Int32 Network = 4;
            public const Int32 MIP = 5;
            public const Int32 Probing = 6;
            public const Int32 FractionalCut = 7;
            public const Int32 DisjunctiveCut = 8;
            public const Int32 FlowMIRCut = 9;
            public const Int32 Branch = 10;
            public const Int32 UserCut = 11;
            public const Int32 LazyConstraint = 12;
            public const Int32 Node = 13;
            public const Int32 Heuristic = 14;
            public const Int32 Incumbent = 15;
            public const Int32 Solve = 16;
            public const Int32 MIPInfo = 17;
            public const Int32 ProbingInfo = 18;
            public const Int32 FractionalCutInfo = 19;
            public const Int32 DisjunctiveCutInfo = 20;
            public const Int32 FlowMIRCutInfo = 21;
            public const Int32 Tuning = 22;
            public const Int32 _Number = 23;
        }
        internal const Int32 NETWORK = Type.Network, BRANCH = Type.Branch, USERCUT = Type.UserCut, LAZYCON = Type.LazyConstraint, NODE = Type.Node, HEURISTIC = Type.Heuristic, INCUMBENT = Type.Incumbent, SOLVE = Type.Solve, TUNING = Type.Tuning;

        internal IntPtr _env; // CPXENVptr
        internal IntPtr _cbdata; // void *
        internal Int32 _wherefrom;
        internal Boolean _abort;
        /// <summary>
        /// One-element output buffers that CPXgetcallbackinfo fills. MakeClone gives each clone
        /// fresh ones so threads do not overwrite each other's results.
        /// </summary>
        internal Double[] _doubleAux = new Double[1];
        internal Int32[] _intAux = new Int32[1];
        internal Byte[] _byteAux = new Byte[1];
        internal Object[] _objectAux = new Object[1];
        internal Int64[] _longAux = new Int64[1];
        internal IntPtr[] _ptrAux = new IntPtr[1];
        /// <summary>
        /// Exceptions caught in Callmain are kept here so CheckException can rethrow them. A
        /// Concert exception is checked and thrown first.
        /// </summary>
        internal ILOG.Concert.Exception _exception;
        internal System.Exception _throwable;
        internal Selvato.Callback _userCB;
        internal CpxCallback _next;
        internal Selvato _selvato;

        internal CpxCallback(Selvato.Callback usercb)
        {
            _userCB = usercb;
        }


        internal abstract int GetCBType();


        /// <summary>
        /// Turns a nonzero status from a stub call into a CpxException carrying the library's
        /// message for that code. Zero passes silently.
        /// </summary>
        internal void CALL(Int32 status)
        {
            if (status != 0)
                throw new CpxException(status, GetSelvatoI()._getErrorMessage(status));
        }

        internal void SetEnv(IntPtr env)
        {
            _env = env;
        }

        internal void SetCBdata(IntPtr cbdata)
        {
            _cbdata = cbdata;
        }

        internal IntPtr GetEnv()
        {
            return _env;
        }

        internal IntPtr GetCBdata()
        {
            return _cbdata;
        }

        internal virtual void SetWherefrom(int wherefrom)
        {
            _wherefrom = wherefrom;
        }

        internal Int32 GetWherefrom()
        {
            return _wherefrom;
        }

        internal virtual Boolean IsAborted()
        {
            return _abort;
        }

        virtual internal CpxCallback MakeClone()
        {
            // MemberwiseClone shares every field, so the scratch arrays are replaced here; without
            // this, clones would write their query results into the same buffers. Other references
            // such as _userCB, _selvato and _next stay shared until the caller overwrites them.
            CpxCallback copy = (CpxCallback)MemberwiseClone();
            copy._doubleAux = new Double[1];
            copy._intAux = new Int32[1];
            copy._byteAux = new Byte[1];
            copy._objectAux = new Object[1];
            copy._longAux = new Int64[1];
            copy._ptrAux = new IntPtr[1];
            return copy;
        }

        internal virtual Boolean InitThreads(Int32 nth, Int32 ncols)
        {
            try
            {
                // Each iteration clones this object and attaches the clone as _next of the
                // previously added one. For nth = 3, this gets clone1 and clone1 gets clone2. Each
                // clone gets its own copy of the user callback, and that copy's cb field points
                // back to the clone. Any exception while cloning makes the method return false
                // instead of propagating.
                CpxCallback tmp = this;
                for (Int32 h = 1; h < nth; h++)
                {
                    tmp._next = MakeClone();
                    tmp._next._userCB = _userCB.MakeClone();
                    tmp._next._userCB.cb = tmp._next;
                    tmp = tmp._next;
                }
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        internal virtual Selvato GetSelvato()
        {
            return _selvato;
        }

        internal virtual SelvatoI GetSelvatoI()
        {
            return _selvato.GetSelvatoI();
        }

        internal virtual void SetSelvato(Selvato cpx)
        {
            _selvato = cpx;
        }

        internal Double GetDoubleInfo(Int32 which)
        {
            CALL(SelvatoStubs.CPXgetcallbackinfo(_env, _cbdata, _wherefrom, which, _doubleAux));
            return _doubleAux[0];
        }

        internal Int32 GetIntInfo(Int32 which)
        {
            CALL(SelvatoStubs.CPXgetcallbackinfo(_env, _cbdata, _wherefrom, which, _intAux));
            return _intAux[0];
        }

        internal Int64 GetLongInfo(Int32 which)
        {
            CALL(SelvatoStubs.CPXgetcallbackinfo(_env, _cbdata, _wherefrom, which, _longAux));
            return _longAux[0];
        }

        internal void CheckException()
        {
            if (_exception != null)
                throw _exception;
            if (_throwable != null)
                throw _throwable;
        }

        /// <summary>
        /// Both exception kinds are caught, so nothing propagates out of this method. It returns
        /// this object whether or not Main failed.
        /// </summary>
        internal virtual Object Callmain()
        {
            try
            {
                _userCB.Main();
            }
            catch (ILOG.Concert.Exception e)
            {
                _exception = e;
                Abort();
            }
            catch (System.Exception e)
            {
                _throwable = e;
                Abort();
            }
            return this;
        }

        internal virtual void Abort()
        {
            _abort = true;
        }

        /// <summary>
        /// Reads the environment's clock through CPXgettime rather than through callback info. A
        /// nonzero status throws through CALL.
        /// </summary>
        internal Double GetSelvatoTime()
        {
            Double[] val = new Double[1];
            CALL(SelvatoStubs.CPXgettime(_env, val));
            return val[0];
        }

        internal Double GetDetTime()
        {
            Double[] val = new Double[1];
            CALL(SelvatoStubs.CPXgetdettime(_env, val));
            return val[0];
        }

        /// <summary>
        /// Each of these start and end getters is a GetDoubleInfo query with a fixed info code,
        /// using the current environment, data pointer and wherefrom.
        /// </summary>
        internal Double GetStartTime()
        {
            return GetDoubleInfo(28);
        }

        internal Double GetStartDetTime()
        {
            return GetDoubleInfo(29);
        }

        internal Double GetEndTime()
        {
            return GetDoubleInfo(19);
        }

        internal Double GetEndDetTime()
        {
            return GetDoubleInfo(27);
        }
    } // END class CpxCallback
} // END namespace ILOG.SELVATO
