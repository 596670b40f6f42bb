/*
 * Bridges a native solver engine and managed callers. It converts null-terminated UTF-8 and UTF-16
 * byte strings to and from .NET strings, keeps a per-environment list of GCHandle pointers to
 * Callback objects, and routes native callback calls back to managed callback objects. At
 * registration a GCHandle to a Callback is passed to the engine as an opaque pointer. Each CPXP…0
 * dispatcher turns that pointer back into the Callback, copies native arrays into managed ones,
 * calls the managed object and writes the by-reference results back. The _callbacks table, keyed
 * by environment pointer, is the shared state, and CPXcloseSELVATO runs CleanCallbacks before the
 * native close.
 */
using ILOG.Concert;
using System.Runtime.InteropServices;
using System;
using System.Text;

namespace ILOG.SELVATO {
    public partial class SelvatoStubs {

        // Cut the string off at its first null character
        private static String trimNulls(String s) {
            if (s == null) {
                return null;
            }
            // For example "ab\0cd" gives "ab". Strings decoded from native buffers can carry a
            // terminator or trailing zero padding, and every decoder below passes its result
            // through here.
            int Index = s.IndexOf('\0');
            if (Index >= 0) {
                return s.Substring(0, Index);
            }
            else {
                return s;
            }
        }
        // Returns the length of str which uses UTF16 encoding
        unsafe internal static int  GetLen16(byte* str) {
            // The length is counted in bytes, not characters, and the two-byte terminator is not
            // included.
            int len = 0;
            // The scan moves two bytes at a time and stops only when both bytes of a code unit are
            // zero. For example the bytes 41 00 62 00 00 00 give 4. A single zero byte inside a
            // character does not end the string.
            while (str[len] != 0 || str[len + 1] != 0) {
                len += 2;
            }
            return len;
        }
        // Convert a byte array of C string in UTF16 encoding to C#'s array byte[]
        unsafe internal static byte[]  GetArray16(byte *str)
        {
            // The first pass sizes the array exactly. The second pass walks the same pairs again
            // to copy them, so the result holds the characters without the terminator.
            int len=GetLen16(str);
            byte[] temp = new byte[len];
            len = 0;
            while (str[len] != 0 || str[len + 1] != 0) {
                temp[len] = str[len];
                temp[len + 1] = str[len + 1];
                len += 2;
            }
            return temp;
        }
        // Convert a byte array of C string in UTF16 encoding to C#'s unicode string
        unsafe internal static String GetString16(byte* str) {
            byte[] temp = GetArray16(str);

            // The bytes are decoded with the utf16 encoding field, and the result is then trimmed
            // at any embedded null.
            return trimNulls(utf16.GetString(temp));
        }
        // Convert a byte array of C#'s byte[] array to C#'s unicode string
        internal static String GetString16(byte[] str)
        {
            // This overload serves buffers that the engine filled in place, such as the
            // annotation-name buffers below. Those buffers are sized from the engine's byte count
            // and may end in zero bytes, which trimNulls removes.
            return trimNulls(utf16.GetString(str));
        }

        // Convert a byte array of C#'s byte[] array to C#'s unicode string
        internal static String GetString8(byte[] str)
        {
            return trimNulls(utf8.GetString(str));
        }

        // Returns the length of str which uses UTF8 encoding
        unsafe internal static int GetLen8(byte* str) {
            int len = 0;
            // UTF-8 text holds no zero byte except the terminator, so one zero byte ends the scan.
            // The count excludes the terminator.
            while (str[len] != 0) {
                len += 1;
            }
            return len;
        }

        // Convert a C string in UTF8 encoding to C#'s array byte[]
        unsafe internal static byte[] GetArray8(byte* str) {
            // This has the same two-pass shape as GetArray16, one byte at a time.
            int len = GetLen8(str);
            byte[] temp = new byte[len];
            len = 0;
            while (str[len] != 0) {
                temp[len] = str[len];
                len += 1;
            }
            return temp;
        }
        // Convert a byte array of C string in UTF8 encoding to C#'s unicode string
        unsafe internal static String GetString8(byte* str) {
            byte[] temp = GetArray8(str);

            return trimNulls(utf8.GetString(temp));
        }
        // Convert a byte array of C# string in UTF8 encoding to C's char *
        // Returns the buffer with a \0 at the end so it's a valid C string
        internal static byte[] GetBytes8(string str) {
            // Doesn't accept null string
            if (str != null) {
                byte[] temp = null;
                // If utf8 yields n bytes for the string, the result has n + 1 bytes with the last
                // one set to zero, so native code can read it as a C string. A null input returns
                // null.
                temp = utf8.GetBytes(str);
                if (temp != null) {
                    int len = temp.Length;
                    byte[] ans = new byte[len + 1];

                    for (int i = 0; i < len; i++) {
                        ans[i] = temp[i];
                    }
                    ans[len] = 0;
                    return ans;
                }
            }
            return null;
        }


        //----------------------------------------------------------------------------

        // Index is the index of the callback in CPX_CALLBACK_*.
        internal static void SetCallback(IntPtr callbackPtr, IntPtr env, int index) {
            // Each environment has an ArrayList whose slots hold GCHandle pointers to Callback
            // objects, with IntPtr.Zero marking an empty slot. A null lookup is treated as "no
            // list yet", and a new list is made and stored. Only the insertion is done under the
            // lock on _callbacks.
            Object o = _callbacks[env];
            System.Collections.ArrayList callbackList = null;

            if (o != null) {
                callbackList = (System.Collections.ArrayList)o;
            }
            else {
                callbackList = new System.Collections.ArrayList();
                lock (_callbacks) {
                    _callbacks.Add(env, callbackList);
                }
            }

            // A negative index means "append a registration that has no fixed slot", as
            // CPXaddfuncdest does. A zero pointer in that case records nothing.
            if (index < 0) {
                if (callbackPtr == IntPtr.Zero) {
                    return;
                }
                // Such entries go at slot 18 or beyond, so they stay after the fixed
                // CPX_CALLBACK_* slots. For example, with 5 entries the index becomes 18 and slots
                // 5 to 17 are filled with zero. With 20 entries the index becomes 20.
                index = System.Math.Max(callbackList.Count, 18);
            }

            // The list is padded with zero slots until the index exists, so the assignment below
            // cannot fall outside the list.
            while (callbackList.Count <= index) {
                callbackList.Add(IntPtr.Zero);
            }

            // Replacing a slot releases the earlier occupant. cleanGC is called on its Callback
            // and its GCHandle is freed, so each handle in the list is freed once, either here or
            // by one of the cleanup methods.
            IntPtr ptr = (IntPtr)callbackList[index];
            if (ptr != IntPtr.Zero) {
                GCHandle callbackHandle = (GCHandle)ptr;
                ((Callback)callbackHandle.Target).cleanGC();
                callbackHandle.Free();
            }

            // The list now owns this handle, and a later SetCallback on the same slot,
            // DelCallback, CleanChannels or CleanCallbacks will free it.
            callbackList[index] = callbackPtr;
        }

        /// <summary>
        /// Each one-element array receives one channel pointer from CPXgetchannels. All four
        /// channels are then disconnected from their destinations.
        /// </summary>
        private static void disconnectChannels(IntPtr env) {
            IntPtr[] logChannel = new IntPtr[1];
            IntPtr[] wareChannel = new IntPtr[1];
            IntPtr[] resultChannel = new IntPtr[1];
            IntPtr[] errorChannel = new IntPtr[1];

            int status = SelvatoStubs.CPXgetchannels(env, resultChannel,
                                                   wareChannel, logChannel,
                                                                errorChannel);
            // If fetching the channels fails, nothing is disconnected and the method returns
            // quietly.
            if (status == 0) {
                SelvatoStubs.CPXdisconnectchannel(env, logChannel[0]);
                SelvatoStubs.CPXdisconnectchannel(env, wareChannel[0]);
                SelvatoStubs.CPXdisconnectchannel(env, resultChannel[0]);
                SelvatoStubs.CPXdisconnectchannel(env, errorChannel[0]);
            }
        }

        /// <summary>
        /// Channels are disconnected first, and then every handle in the environment's list is
        /// released and the list dropped. CPXcloseSELVATO calls this before the native environment
        /// is closed.
        /// </summary>
        internal static void CleanCallbacks(IntPtr env) {
            disconnectChannels(env);

            Object o = _callbacks[env];
            if (o != null) {
                System.Collections.ArrayList callbackList = (System.Collections.ArrayList)o;
                // Zero slots are padding or cleared entries and are skipped. Every other slot gets
                // cleanGC on its Callback and has its GCHandle freed.
                for (int i = 0; i < callbackList.Count; i++) {
                    IntPtr ptr = (IntPtr)callbackList[i];
                    if (ptr != IntPtr.Zero) {
                        GCHandle callbackHandle = (GCHandle)ptr;
                        ((Callback)callbackHandle.Target).cleanGC();
                        callbackHandle.Free();
                    }
                }
                // The whole entry for env is removed under the same lock used when it was added in
                // SetCallback.
                lock (_callbacks) {
                    _callbacks.Remove(env);
                }
            }
        }

        /// <summary>
        /// Unlike CleanCallbacks, this keeps the list. It drops only the entries whose Callback is
        /// bound to a channel, that is, the message destinations added by CPXaddfuncdest. Callback
        /// entries stay in place.
        /// </summary>
        internal static void CleanChannels(IntPtr env) {
            disconnectChannels(env);

            Object o = _callbacks[env];
            if (o != null) {
                System.Collections.ArrayList callbackList = (System.Collections.ArrayList)o;
                // The loop runs backward because RemoveAt shifts later entries down. Going from
                // the end keeps every index not yet visited valid.
                for (int i = callbackList.Count - 1; i >= 0; i--) {
                    IntPtr ptr = (IntPtr)callbackList[i];
                    if (ptr != IntPtr.Zero) {
                        GCHandle callbackHandle = (GCHandle)ptr;
                        Callback cb = (Callback)callbackHandle.Target;
                        // For a channel-bound entry the GCHandle is freed and the slot removed
                        // from the list. cleanGC is not called on this path.
                        if (cb != null && cb.getChannel () != IntPtr.Zero) {
                            callbackHandle.Free();
                            callbackList.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This finds the first registration whose Callback compares equal to the given function,
        /// user handle and channel. It removes and frees that registration and reports two values
        /// back for the native unregister call in CPXdelfuncdest.
        /// </summary>
        internal static void DelCallback(IntPtr env, object function,
                                        object handle, IntPtr channel, ref IntPtr ptr,
                                        ref object realFunction) {
            // Both outputs are reset first, so a call with no list for env leaves them zero and
            // null.
            ptr = IntPtr.Zero;
            realFunction = null;
            Object o = _callbacks[env];
            if (o != null) {
                System.Collections.ArrayList callbackList = (System.Collections.ArrayList)o;
                for (int i = 0; i < callbackList.Count; i++) {
                    // ptr is overwritten on each pass. On a match it holds the matched entry's
                    // handle value, which CPXdelfuncdest then passes to the engine as the
                    // registered handle.
                    ptr = (IntPtr)callbackList[i];
                    if (ptr != IntPtr.Zero) {
                        GCHandle callbackHandle = (GCHandle)ptr;
                        Callback cb = (Callback)callbackHandle.Target;
                        // For a Callback built by CPXaddfuncdest, getCallback returns an IntPtr
                        // array whose first element is a GCHandle to the MsgDelegate given to the
                        // engine. realFunction takes that delegate.
                        if (cb.compare(function, handle, channel)) {
                            // the delegate handed to the engine, not the user's function
                            realFunction = ((GCHandle)((IntPtr[])cb.getCallback())[0]).Target;
                            cb.cleanGC();
                            // The entry is removed from the list before its handle is freed, and
                            // the method returns after the first match, so duplicates beyond the
                            // first stay registered.
                            callbackList.RemoveAt(i);
                            callbackHandle.Free();
                            return;
                        }
                    }
                }
            }
        }

        // MIP CALLBACKS

        internal static int CPXPlpcallback0(IntPtr xenv, IntPtr cbdata,
                                             int wherefrom, IntPtr cbhandle) {
            // cbhandle is the pointer handed to the engine at registration. Casting it back to
            // GCHandle recovers the Callback, whose function slot 0 and handle were stored by the
            // managed side.
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            // The cast fails if this slot holds an object of another callback type. Each
            // dispatcher expects the type that matches its native callback kind.
            LPCallbackFunction lpcb = (LPCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();
            // The native return value is whatever the managed callback returns, passed through
            // unchanged.
            return lpcb.CallIt(xenv, cbdata, wherefrom, realcbHandle);
        }

        /// <summary>
        /// This follows the same lookup and forwarding pattern as the LP dispatcher, for the
        /// network callback type.
        /// </summary>
        internal static int CPXPnetcallback0(IntPtr xenv, IntPtr cbdata,
                                              int wherefrom, IntPtr cbhandle) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            NetCallbackFunction netcb = (NetCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();
            return netcb.CallIt(xenv, cbdata, wherefrom, realcbHandle);
        }

        /// <summary>
        /// This is the same pattern for general MIP callbacks.
        /// </summary>
        internal static int CPXPmipcallback0(IntPtr xenv, IntPtr cbdata,
                                              int wherefrom, IntPtr cbhandle) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            MIPCallbackFunction mipcb = (MIPCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();
            return mipcb.CallIt(xenv, cbdata, wherefrom, realcbHandle);
        }

        /// <summary>
        /// This is the same pattern for informational MIP callbacks.
        /// </summary>
        internal static int CPXPinfocallback0(IntPtr xenv, IntPtr cbdata,
                                               int wherefrom, IntPtr cbhandle) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            MIPInfoCallbackFunction infocb = (MIPInfoCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();
            return infocb.CallIt(xenv, cbdata, wherefrom, realcbHandle);
        }

        /// <summary>
        /// The native arrays are copied into managed arrays before the call. nodebeg and nodeest
        /// have nodecnt entries; xindex, lu and bd have bdcnt entries.
        /// </summary>
        internal static int CPXPbranchcallback0(IntPtr xenv, IntPtr cbdata,
                                                 int wherefrom, IntPtr cbhandle,
                                                 int brtype, int brset, int nodecnt,
                                                 int bdcnt,
                                                 IntPtr nodebeg, IntPtr xindex,
                                                 IntPtr lu, IntPtr bd,
                                                 IntPtr nodeest, IntPtr useraction) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            BranchCallbackFunction branchcb =
                                       (BranchCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();
            // A count of zero makes an empty array and a zero-length copy. A negative count makes
            // the array allocation throw.
            int[] temp = new int[nodecnt];
            int[] temp2 = new int[bdcnt];
            byte[] temp3 = new byte[bdcnt];
            double[] temp4 = new double[bdcnt];
            double[] temp5 = new double[nodecnt];
            int[] temp6 = new int[1];

            Marshal.Copy(nodeest, temp5, 0, nodecnt);
            Marshal.Copy(nodebeg, temp, 0, nodecnt);
            Marshal.Copy(xindex, temp2, 0, bdcnt);
            Marshal.Copy(lu, temp3, 0, bdcnt);
            Marshal.Copy(bd, temp4, 0, bdcnt);
            // useraction is an in/out value. It is read here, passed by reference, and written
            // back below.
            Marshal.Copy(useraction, temp6, 0, 1);
            int retVal = branchcb.CallIt(xenv, cbdata, wherefrom,
                                   realcbHandle, brtype, brset, nodecnt, bdcnt,
                                   temp, temp2, temp3, temp4, temp5, ref temp6[0]);
            // Only useraction is copied back to native memory. Changes the callback makes to the
            // other managed arrays stay managed and never reach the engine.
            Marshal.Copy(temp6, 0, useraction, 1);
            return retVal;
        }

        /// <summary>
        /// This mirrors the branch dispatcher, with the same array sizes and the same write-back of
        /// useraction only.
        /// </summary>
        internal static int CPXPbranchnosolncallback0(IntPtr xenv, IntPtr cbdata,
                                                       int wherefrom, IntPtr cbhandle,
                                                       int brtype, int brset, int nodecnt,
                                                       int bdcnt,
                                                       IntPtr nodebeg, IntPtr xindex, IntPtr lu,
                                                       IntPtr bd, IntPtr nodeest,
                                                       IntPtr useraction) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            BranchNoSolCallbackFunction branchnosolcb =
                                (BranchNoSolCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();

            double[] dbl = new double[nodecnt];
            int[] nodebeg_temp = new int[nodecnt];
            int[] xindex_temp = new int[bdcnt];
            byte[] lu_temp = new byte[bdcnt];
            double[] bd_temp = new double[bdcnt];
            int[] useraction_temp = new int[1];
            Marshal.Copy(nodebeg, nodebeg_temp, 0, nodecnt);
            Marshal.Copy(xindex, xindex_temp, 0, bdcnt);
            Marshal.Copy(lu, lu_temp, 0, bdcnt);
            Marshal.Copy(bd, bd_temp, 0, bdcnt);
            Marshal.Copy(nodeest, dbl, 0, nodecnt);
            Marshal.Copy(useraction, useraction_temp, 0, 1);
            int retVal = branchnosolcb.CallIt(xenv, cbdata, wherefrom,
                                        realcbHandle, brtype, brset, nodecnt, bdcnt,
                                        nodebeg_temp, xindex_temp, lu_temp, bd_temp,
                                        dbl, ref useraction_temp[0]);
            Marshal.Copy(useraction_temp, 0, useraction, 1);
            return retVal;
        }

        /// <summary>
        /// nodenum is a single 64-bit value and useraction a single int. Both are read from native
        /// memory, passed by reference, and both are written back after the call.
        /// </summary>
        internal static int CPXPnodecallback0(IntPtr xenv, IntPtr cbdata, int wherefrom,
                                               IntPtr cbhandle, IntPtr nodenum, IntPtr useraction) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            NodeCallbackFunction nodecb = (NodeCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();
            long[] temp = new long[1];
            int[] temp2 = new int[1];
            Marshal.Copy(nodenum, temp, 0, 1);
            Marshal.Copy(useraction, temp2, 0, 1);
            int retVal = nodecb.CallIt(xenv, cbdata, wherefrom, realcbHandle,
                                                     ref temp[0], ref temp2[0]);
            Marshal.Copy(temp, 0, nodenum, 1);
            Marshal.Copy(temp2, 0, useraction, 1);
            return retVal;
        }

        /// <summary>
        /// The length of x is not passed in. It is taken from the column count of the callback's
        /// problem, fetched through CPXgetcallbacklp.
        /// </summary>
        internal static int CPXPheuristiccallback0(IntPtr xenv, IntPtr cbdata,
                                                    int wherefrom, IntPtr cbhandle,
                                                    IntPtr objval, IntPtr x,
                                                    IntPtr checkfeas_p,
                                                    IntPtr useraction) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            HeuristicCallbackFunction heuristiccb =
                          (HeuristicCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();

            IntPtr lp_local = IntPtr.Zero;

            int status = SelvatoStubs.CPXgetcallbacklp(xenv, cbdata,
                                           wherefrom, ref lp_local);
            // If the problem cannot be fetched, the engine status is returned and the managed
            // callback is not called at all.
            if (status != 0) {
                return status;
            }

            // numcols sets the size of the x copy in both directions. For example, with 10
            // columns, 10 doubles are read from x and 10 are written back.
            int numcols = SelvatoStubs.CPXgetnumcols(xenv, lp_local);

            double[] objval_temp = new double[1];
            double[] x_temp = new double[numcols];
            int[] checkfeas_p_temp = new int[1];
            int[] useraction_temp = new int[1];

            Marshal.Copy(objval, objval_temp, 0, 1);
            Marshal.Copy(x, x_temp, 0, numcols);
            Marshal.Copy(checkfeas_p, checkfeas_p_temp, 0, 1);
            Marshal.Copy(useraction, useraction_temp, 0, 1);
            int retVal = heuristiccb.CallIt(xenv, cbdata, wherefrom,
                                      realcbHandle, ref objval_temp[0],
                                      x_temp, ref checkfeas_p_temp[0],
                                      ref useraction_temp[0]);
            // All four in/out values are written back: the objective value, the full x vector, the
            // feasibility-check flag and useraction. This lets the managed callback change any of
            // them.
            Marshal.Copy(objval_temp, 0, objval, 1);
            Marshal.Copy(x_temp, 0, x, numcols);
            Marshal.Copy(checkfeas_p_temp, 0, checkfeas_p, 1);
            Marshal.Copy(useraction_temp, 0, useraction, 1);
            return retVal;
        }

        /// <summary>
        /// This is the single in/out useraction pattern, also used by the cut, user-cut and
        /// lazy-constraint dispatchers below.
        /// </summary>
        internal static int CPXPsolvecallback0(IntPtr xenv,
                                                IntPtr cbdata,
                                                int wherefrom,
                                                IntPtr cbhandle, IntPtr useraction) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            SolveCallbackFunction solvecb = (SolveCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();

            // A one-element array gives Marshal.Copy a managed target and gives CallIt a ref slot
            // for the same int.
            int[] useraction_temp = new int[1];

            Marshal.Copy(useraction, useraction_temp, 0, 1);
            int retVal = solvecb.CallIt(xenv, cbdata, wherefrom,
                                  realcbHandle, ref useraction_temp[0]);
            Marshal.Copy(useraction_temp, 0, useraction, 1);
            return retVal;
        }

        internal static int CPXPcutcallback0(IntPtr xenv, IntPtr cbdata, int wherefrom,
                                              IntPtr cbhandle, IntPtr useraction) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            CutCallbackFunction cutcb = (CutCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();

            int[] useraction_temp = new int[1];

            Marshal.Copy(useraction, useraction_temp, 0, 1);
            int retVal = cutcb.CallIt(xenv, cbdata, wherefrom,
                                realcbHandle, ref useraction_temp[0]);
            Marshal.Copy(useraction_temp, 0, useraction, 1);
            return retVal;
        }

        internal static int CPXPusercutcallback0(IntPtr xenv, IntPtr cbdata,
                                                  int wherefrom, IntPtr cbhandle,
                                                  IntPtr useraction) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            UserCutCallbackFunction usercutcb =
                                    (UserCutCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();

            int[] useraction_temp = new int[1];

            Marshal.Copy(useraction, useraction_temp, 0, 1);
            int retVal = usercutcb.CallIt(xenv, cbdata, wherefrom,
                                    realcbHandle, ref useraction_temp[0]);
            Marshal.Copy(useraction_temp, 0, useraction, 1);
            return retVal;
        }

        internal static int CPXPlazyconstraintcallback0(IntPtr xenv, IntPtr cbdata,
                                                         int wherefrom, IntPtr cbhandle,
                                                         IntPtr useraction) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            LazyConstraintCallbackFunction lazyconstraintcb =
                                (LazyConstraintCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();

            int[] useraction_temp = new int[1];

            Marshal.Copy(useraction, useraction_temp, 0, 1);
            int retVal = lazyconstraintcb.CallIt(xenv, cbdata, wherefrom,
                                           realcbHandle, ref useraction_temp[0]);
            Marshal.Copy(useraction_temp, 0, useraction, 1);
            return retVal;
        }

        /// <summary>
        /// objval arrives by value and is not written back. x is sized from the problem's column
        /// count as in the heuristic dispatcher, and x, isfeas_p and useraction are copied back
        /// after the call.
        /// </summary>
        internal static int CPXPincumbentcallback0(IntPtr xenv, IntPtr cbdata,
                                                    int wherefrom, IntPtr cbhandle,
                                                    double objval, IntPtr x,
                                                    IntPtr isfeas_p,
                                                    IntPtr useraction) {
            int status = 0;
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            IncumbentCallbackFunction incumbentcb =
                                       (IncumbentCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();

            IntPtr lp_local = IntPtr.Zero;

            status = SelvatoStubs.CPXgetcallbacklp(xenv, cbdata, wherefrom,
                                                  ref lp_local);
            // If the callback problem cannot be fetched, that status is returned and the managed
            // callback is skipped.
            if (status != 0) {
                return status;
            }

            int numcols = SelvatoStubs.CPXgetnumcols(xenv, lp_local);

            double[] x_temp = new double[numcols];
            int[] isfeas_p_temp = new int[1];
            int[] useraction_temp = new int[1];
            Marshal.Copy(x, x_temp, 0, numcols);
            Marshal.Copy(isfeas_p, isfeas_p_temp, 0, 1);
            Marshal.Copy(useraction, useraction_temp, 0, 1);
            int retVal = incumbentcb.CallIt(xenv, cbdata, wherefrom,
                                      realcbHandle, objval, x_temp,
                                      ref isfeas_p_temp[0], ref useraction_temp[0]);
            Marshal.Copy(x_temp, 0, x, numcols);
            Marshal.Copy(isfeas_p_temp, 0, isfeas_p, 1);
            Marshal.Copy(useraction_temp, 0, useraction, 1);
            return retVal;
        }

        /// <summary>
        /// This is the same lookup and forwarding pattern, with no out-values, for tuning progress.
        /// </summary>
        internal static int CPXPtuningcallback0(IntPtr xenv, IntPtr cbdata,
                                                 int wherefrom, IntPtr cbhandle) {
            GCHandle handle = (GCHandle)cbhandle;
            Callback cb = (Callback)handle.Target;
            TuningCallbackFunction tuningcb = (TuningCallbackFunction)cb.getFunction(0);
            Object realcbHandle = cb.getHandle();

            return tuningcb.CallIt(xenv, cbdata, wherefrom, realcbHandle);
        }

        /// <summary>
        /// Two handles are involved. cbhandle leads to the registered Callback, and handle is the
        /// per-node GCHandle that the engine is discarding.
        /// </summary>
        internal static void CPXPdeletecallback0(IntPtr xenv, int wherefrom,
                                                  IntPtr cbhandle,
                                                  long seqnum, IntPtr handle) {
            // With no registered callback the managed call is skipped, but the node handle below
            // is still freed.
            if (cbhandle != IntPtr.Zero) {
                GCHandle gHandle = (GCHandle)cbhandle;
                Callback cb = (Callback)gHandle.Target;
                DeleteNodeCallbackFunction delbdcb =
                                           (DeleteNodeCallbackFunction)cb.getFunction(0);
                Object realcbHandle = cb.getHandle();

                // Find the user handle
                Object obj = handle != IntPtr.Zero ? ((GCHandle)handle).Target : null;
                // The node's object is given to the managed callback before its handle is freed,
                // so the callback can still reach it.
                delbdcb.CallIt(xenv, wherefrom, realcbHandle, seqnum, obj);
            }
            // Free the user handle
            if (handle != IntPtr.Zero) {
                ((GCHandle)handle).Free();
            }
        }

        //------------------------ Messages for IOCM -----------------------------

        unsafe internal static void CPXPmsgfunction0(IntPtr handle, byte *message) {
            // A zero handle means there is no managed destination, and the message is dropped.
            if (handle != IntPtr.Zero) {
                GCHandle gHandle = (GCHandle)handle;
                Callback cb = (Callback)gHandle.Target;
                MsgFunction msgf = (MsgFunction)cb.getFunction(0);
                Object realcbHandle = cb.getHandle();
                // The message goes to the managed function as raw UTF-16 bytes, without the
                // terminator, and is not decoded to a string here.
                byte[] temp3 = GetArray16(message);
                msgf.CallIt(realcbHandle, temp3);
            }
        }

        //------------------ User Defined Callbacks for IOCM -------------------------

        public static int CPXScallbacksetuserhandle(IntPtr env_,
                                                     IntPtr cbdata_,
                                                     int wherefrom_,
                                                     Object userhandle_,
                                                     ref Object olduserhandle_p_)
        {
            // The new user object is wrapped in a fresh GCHandle whose pointer the engine stores.
            // Ownership of that handle passes to the native side.
            int retVal;
            olduserhandle_p_ = null;
            GCHandle newHandle = GCHandle.Alloc(userhandle_);
            IntPtr temp = IntPtr.Zero;
            retVal = CPXScallbacksetuserhandle_aux(env_, cbdata_, wherefrom_,
                                                (IntPtr)newHandle, ref temp);
            // The engine hands back the handle it held before. Its target is returned to the
            // caller and the handle is freed, so replacing an object releases the old one exactly
            // once.
            if (!temp.Equals(IntPtr.Zero)) {
                GCHandle h = (GCHandle)temp;
                olduserhandle_p_ = h.Target;
                h.Free();
            }
            return retVal;
        }

        public static int CPXScallbacksetnodeuserhandle(IntPtr env_, IntPtr cbdata_,
                                       int wherefrom_, long node, Object userhandle_,
                                       ref Object olduserhandle_p_)
        {
            // This is the same exchange as CPXScallbacksetuserhandle, but scoped to one node.
            // Those node handles are the ones CPXPdeletecallback0 frees when the node is
            // discarded.
            int retVal;
            olduserhandle_p_ = null;
            GCHandle newHandle = GCHandle.Alloc(userhandle_);
            IntPtr temp = IntPtr.Zero;
            retVal = CPXScallbacksetnodeuserhandle_aux(env_, cbdata_, wherefrom_, node, (IntPtr)newHandle,
                                                  ref temp);
            if (!temp.Equals(IntPtr.Zero)) {
                GCHandle h = (GCHandle)temp;
                olduserhandle_p_ = h.Target;
                h.Free();
            }
            return retVal;

        }


        //------------------------Generic Callbacks for IOCM -------------------------

        internal static int genericcallback(IntPtr context_, long contextid_,
                                                            IntPtr userhandle)
        {
            // userhandle is the GCHandle to the GenericCallbackData allocated in
            // setGenericCallback. Its cpx field carries the dispatch into SelvatoI.
            int retVal = 0;
            GCHandle h = (GCHandle)userhandle;
            GenericCallbackData data = (GenericCallbackData)h.Target;
            SelvatoI cpx = (SelvatoI)data.cpx;
            // Any nonzero result from the managed side is reported to the engine as
            // CPXERR_CALLBACK. A zero result gives 0.
            if (cpx.InvokeGenericCallback(context_, contextid_) != 0) 
			{
                retVal = ILOG.SELVATO.Selvato.CPXERR_CALLBACK;
            }
          return retVal;
        }

        /// <summary>
        /// Steps run in a fixed order. The handle of any installed generic callback is read back
        /// and freed, then the registration is cleared with mask 0, and only then is a new one
        /// installed.
        /// </summary>
        public static int setGenericCallback(IntPtr env_, IntPtr lp_,
                                              SelvatoI cpx_, long mask_)
        {
            int retVal = 0;

            IntPtr temp = IntPtr.Zero;
            long maskout = 0L;
            // If the engine reports no current callback or a zero handle, nothing is freed.
            if (CPXScallbackgetfunc_aux(env_, lp_, ref maskout, null, ref temp) == 0)
                if (temp != IntPtr.Zero)
                    ((GCHandle)temp).Free();

            // If clearing fails, that status is returned and nothing new is installed.
            retVal = CPXScallbacksetfunc_aux(env_,lp_,0L,null, IntPtr.Zero);
            if (retVal != 0) 
			{
                return retVal;
            }
            // A zero mask or a null cpx_ leaves the callback uninstalled. This is how a caller
            // removes it.
            if (mask_ != 0L && cpx_ != null) 
			{
                GenericCallbackData userData = new GenericCallbackData();
                userData.cpx = cpx_;
                // The delegate is kept in userData.func, and userData is held by the GCHandle.
                // This keeps the delegate reachable for as long as the engine holds the handle.
                userData.func = new GenericCallbackDelegate(genericcallback);

                GCHandle handle = GCHandle.Alloc(userData);


                 retVal = CPXScallbacksetfunc_aux(env_, lp_, mask_,
                                                             userData.func,
                                                             (IntPtr)handle);

                // When installation fails the new handle is freed at once, since the engine keeps
                // no reference to it.
                if (retVal != 0) 
				{
                    handle.Free();
                }
           }
           return retVal;
        }

        //------------------------Model Assistance Callbacks for IOCM -------------------------
        internal static unsafe int modelAsstCallback(int issueid, byte* message,
                                          IntPtr userhandle) {
            // userhandle is the GCHandle allocated in setModelAsstCallback, leading to the
            // SelvatoI that receives the issue.
            int retVal = 0;
            GCHandle h = (GCHandle)userhandle;
            ModelAsstCallbackData data = (ModelAsstCallbackData)h.Target;
            SelvatoI cpx = (SelvatoI)data.cpx;
            // The message is decoded from UTF-16 before it is passed on. A nonzero managed result
            // becomes CPXERR_CALLBACK.
            if (cpx.InvokeModelAsstCallback(issueid, GetString16(message)) != 0) {
                retVal = ILOG.SELVATO.Selvato.CPXERR_CALLBACK;
            }
	    return retVal;
        }

        /// <summary>
        /// This follows the same release, clear and install sequence as setGenericCallback, without
        /// a mask. A null cpx_ only uninstalls.
        /// </summary>
        public static unsafe int setModelAsstCallback(IntPtr env_, IntPtr lp_,
                                              SelvatoI cpx_) {
            int retVal = 0;

            IntPtr temp = IntPtr.Zero;
            // The previous handle, if any, is freed before the registration is cleared.
            if (CPXSmodelasstcallbackgetfunc_aux(env_, lp_, null, ref
                        temp) == 0)
                if (temp != IntPtr.Zero)
                    ((GCHandle)temp).Free();

            retVal = CPXSmodelasstcallbacksetfunc_aux(env_,lp_,null, IntPtr.Zero);
            if (retVal != 0) {
                return retVal;
            }
            // The delegate is kept alive through userData, which the new GCHandle holds, and that
            // handle is freed if the engine rejects it.
            if (cpx_ != null) {
                ModelAsstCallbackData userData = new ModelAsstCallbackData();
                userData.cpx = cpx_;
                userData.func = new ModelAsstCallbackDelegate(modelAsstCallback);

                GCHandle handle = GCHandle.Alloc(userData);
                retVal = CPXSmodelasstcallbacksetfunc_aux(env_, lp_,
                                                           userData.func,
                                                          (IntPtr)handle);

                if (retVal != 0) {
                    handle.Free();
                }
            }
            return retVal;
        }

        //-----------------------------------------------------------------------
        public unsafe static int CPXaddfuncdest(IntPtr env_, IntPtr channel_,
                                             Object handle_,
                                             MsgFunction myfunction2_)
        {
            // temp3 is true while there is no managed function. In that case a zero handle and a
            // null delegate are passed to the engine.
            bool temp3 = true;
            Object temp6 = null;
            IntPtr[] temp5 = null;
            IntPtr handle = IntPtr.Zero;
            MsgDelegate myfunction1_CPXPmsgfunction = null;
            if (myfunction2_ != null) 
			{
                temp3 = false;
                // Every managed destination goes through CPXPmsgfunction0, which routes to
                // myfunction2_ through the Callback built below.
                myfunction1_CPXPmsgfunction = new MsgDelegate(CPXPmsgfunction0);
            }
            if (!temp3) 
			{
                Object[] functionArray = new Object[1];
                temp5 = new IntPtr[1];
                temp6 = handle_;
                functionArray[0] = myfunction2_;

                // The delegate given to the engine is held by its own GCHandle. That handle is
                // stored in the Callback's IntPtr array, where DelCallback later finds it at
                // element 0.
                temp5[0] = (IntPtr)GCHandle.Alloc(myfunction1_CPXPmsgfunction);
                // The Callback holds the managed function in slot 0, the caller's handle, the
                // delegate handle and the channel. The channel lets CleanChannels and DelCallback
                // tell these entries apart.
                handle = (IntPtr)GCHandle.Alloc(new Callback(functionArray,
                        temp6, temp5, channel_));
            }
            // The engine receives the Callback's GCHandle as the opaque handle it passes back to
            // CPXPmsgfunction0.
            int retVal = CPXSaddfuncdest_aux(env_, channel_, handle,
                            myfunction1_CPXPmsgfunction);
            // The handle is appended to the environment's list at slot 18 or beyond, after the
            // native call. A zero handle, when no function was given, records nothing.
            SetCallback(handle, env_, -1); 
            return retVal;
        }

        /// <summary>
        /// Managed registrations are released, and channels disconnected, while env_p still refers
        /// to a live environment. Only then does the native close run and update env_p.
        /// </summary>
        public static int CPXcloseSELVATO(ref IntPtr env_p) {
            CleanCallbacks(env_p);
            int status = CPXcloseSELVATO_aux(ref env_p);
            return status;
        }
   
        /// <summary>
        /// This passes the first element by reference, so the environment pointer written by the
        /// close lands back in the caller's array.
        /// </summary>
        public static int CPXcloseSELVATO([In] [Out] IntPtr[] env_p) 
        {
            return CPXcloseSELVATO(ref env_p[0]);
        }

        /// <summary>
        /// The managed registration is removed and freed first. Its handle value and delegate then
        /// identify the destination to the engine.
        /// </summary>
        public static int CPXdelfuncdest(IntPtr env, IntPtr channel,
                                               Object handle,
                                               Object function)
        {
            int status = 0;
            Object realFunction = null;
            IntPtr realHandle = IntPtr.Zero;

            // Get the CLR-friendly object corresponding to the
            // DelCallback function from the _callbacks dictionary
            DelCallback(env, function, handle, channel, ref
                   realHandle, ref realFunction);

            // Only a non-zero handle from DelCallback reaches the native call. If env has no list
            // at all, 0 is returned.
            if (realHandle != IntPtr.Zero) {
                status = CPXdelfuncdest_aux(env, channel,
                                      realHandle,
                                      (MsgDelegate)realFunction);
            }
            return status;
        }

        /// <summary>
        /// The engine reports the item as a GCHandle pointer, and its target is returned. When the
        /// pointer is zero, result_p_ keeps whatever it held.
        /// </summary>
        public static int CPXgetcallbackinfo(IntPtr env_, IntPtr cbdata_,
                                            int wherefrom_, int whichinfo_,
                                            ref Object result_p_) {

            // Local variables
            int retVal;
            IntPtr temp = IntPtr.Zero;
            retVal = CPXgetcallbackinfo_0(env_, cbdata_, wherefrom_,
                                        whichinfo_, ref temp);
            if (temp != IntPtr.Zero) {
                result_p_ = ((GCHandle)temp).Target;
            }

            return retVal;
        }

        /// <summary>
        /// This is the same as the ref overload through the _1 native entry. It writes only element
        /// 0 of the caller's array.
        /// </summary>
        internal static int CPXgetcallbackinfo(IntPtr env_, IntPtr cbdata_,
                                            int wherefrom_, int whichinfo_,
                                            [In] [Out] Object[] result_p_) {

            // Local variables
            int retVal;
            IntPtr temp = IntPtr.Zero;
            retVal = CPXgetcallbackinfo_1(env_, cbdata_, wherefrom_,
                                        whichinfo_, ref temp);
            if (temp != IntPtr.Zero) {
                result_p_[0] = ((GCHandle)temp).Target;
            }

            return retVal;
        }

        // Typed results (int[], long[] or double[]).
        internal static int CPXgetcallbackinfo(IntPtr env_, IntPtr cbdata_,
                                            int wherefrom_, int whichinfo_,
                                            Array result_p_) {
            // The value comes back as an object and is converted to the element type of the
            // caller's array. For example a long 42 stored into an int[] becomes 42.
            Object[] temp = new Object[1];
            int retVal = CPXgetcallbackinfo(env_, cbdata_, wherefrom_, whichinfo_, temp);
            SetResult(result_p_, temp[0]);
            return retVal;
        }

        internal static void SetResult(Array result_p_, Object value) {
            if (value != null) {
                // Convert.ChangeType throws if the value does not fit the element type. A null
                // value leaves the array untouched.
                result_p_.SetValue(Convert.ChangeType(value, result_p_.GetType().GetElementType()), 0);
            }
        }

        /// <summary>
        /// This uses a two-call pattern. The first call gets no buffer space, and the engine
        /// reports the needed size as a negative surplus. The second call fills a buffer of that
        /// size and one pointer per name into namebuff.
        /// </summary>
        unsafe public static String[] CPXgetcolname(IntPtr env_, IntPtr lp_,
                                                        int begin, int end, int[] status) {
            // This is an inclusive range, so for example begin 2 and end 4 give 3 names. An empty
            // or reversed range still allocates one pointer slot.
            int nameCount = end - begin + 1;
            byte*[] namebuff;

            if (nameCount <= 0)
                nameCount = 1;

            namebuff = new byte *[nameCount];

            int surplus = 0;
            status[0]=0;
            String[] retVal=null;

            fixed (byte **p = namebuff)
            {
                // namebuff[0] is still a null pointer here, and it serves as a zero-length store
                // for the size query.
                status[0] = CPXgetcolname_aux(env_, lp_, p, namebuff[0], 0, ref surplus, begin,
                                          end);

                // A surplus of zero or more after the query leaves retVal null, with the query
                // status in status[0].
                if (surplus < 0) {
                    byte[] buf = new byte[-surplus];
                    // The returned name pointers point into buf. They are decoded inside this
                    // fixed block, while buf cannot move.
                    fixed (byte* val = buf) { 
                    status[0] = CPXgetcolname_aux(env_, lp_, p, val, -surplus, ref surplus, begin,
                                       end);

                    if (status[0] != 0) { 

                        return null;

                    }

                    // Each pointer is decoded as a null-terminated UTF-16 string, giving one
                    // string per requested column in order.
                    retVal = new String[nameCount];

                    for (int i = 0; i < nameCount; i++) {
                        retVal[i] = GetString16(namebuff[i]);
                    }
                    }
                }
            }
            return retVal;
        }


        public static int CPXgetdblannotationname(IntPtr env_, IntPtr lp_,
                                                   int idx_,
                                                   ref String dblannotationname) {

            int local_surplus = 0;
            int status = 0;
            dblannotationname = null;

            // The first call asks only for the needed size. A negative local_surplus gives the
            // byte count to allocate.
            status = CPXgetdblannotationname_aux(env_, lp_, idx_, null, 0,
                                             ref local_surplus);

            // If the size query reports no shortfall, the name stays null and the query status is
            // returned.
            if (local_surplus < 0) {
                byte[] buf = new byte[-local_surplus];
                status = CPXgetdblannotationname_aux(env_, lp_, idx_, buf, -local_surplus,
                                          ref local_surplus);
                if (status != 0)
                    return status;

                // The buffer is decoded as UTF-16 and cut at the first null, which drops the
                // terminator inside the buffer.
                dblannotationname = GetString16(buf);
            }
            return status;
        }

        /// <summary>
        /// This forwards element 0 by reference, so the name is written into the caller's array.
        /// </summary>
        internal static int CPXgetdblannotationname(IntPtr env_, IntPtr lp_,
                                                   int idx_,
                                                   [In] [Out] String[] dblannotationname) {
            return CPXgetdblannotationname(env_, lp_, idx_, ref dblannotationname[0]);
        }

        /// <summary>
        /// This is the same two-call size-then-fill pattern as the double annotation getter, for
        /// long annotations.
        /// </summary>
        public static int CPXgetlongannotationname(IntPtr env_, IntPtr lp_,
                                                   int idx_,
                                                   ref String longannotationname) {

            int local_surplus = 0;
            int status = 0;
            longannotationname = null;

            status = CPXgetlongannotationname_aux(env_, lp_, idx_, null, 0,
                                             ref local_surplus);

            if (local_surplus < 0) {
                byte[] buf = new byte[-local_surplus];
                status = CPXgetlongannotationname_aux(env_, lp_, idx_, buf, -local_surplus,
                                          ref local_surplus);
                if (status != 0)
                    return status;

                longannotationname = GetString16(buf);
            }
            return status;

        }
     
        /// <summary>
        /// This forwards element 0 by reference into the caller's array.
        /// </summary>
        internal static int CPXgetlongannotationname(IntPtr env_, IntPtr lp_,
                                                   int idx_,
                                                  [In] [Out] String[] longannotationname) {
            return CPXgetlongannotationname(env_, lp_, idx_, ref longannotationname[0]);

        }

        /// <summary>
        /// The engine returns its native delegate and the opaque handle given at registration. Only
        /// the handle is used, to recover the managed function and user handle from its Callback.
        /// </summary>
        public static int CPXgetlpcallbackfunc(IntPtr env_,
                                               ref LPCallbackFunction myfunction_p0_,
                                               ref Object cbhandle_p_) {
            IntPtr temp5 = IntPtr.Zero;
            LPCallbackDelegate myfunction_p0_CPXPlpcallback = null;

            int retVal = CPXSgetlpcallbackfunc_aux(env_, ref
                                            myfunction_p0_CPXPlpcallback, ref temp5);

            // A failing engine status is returned without touching the outputs.
            if (retVal != 0)
                return retVal;

            // With no callback installed the handle is zero, and both ref outputs keep the values
            // the caller passed in.
            if (temp5 != IntPtr.Zero) {
                GCHandle handle = (GCHandle)temp5;
                Callback cb = (Callback)handle.Target;
                myfunction_p0_ = (LPCallbackFunction)cb.getFunction(0);
                cbhandle_p_ = cb.getHandle();
            }
            return 0;
        }

        /// <summary>
        /// This array form does the same and writes the function and handle into element 0 of each
        /// array.
        /// </summary>
        internal static int CPXgetlpcallbackfunc(IntPtr env_,
                                               [In] [Out] LPCallbackFunction[] myfunction_p0_,
                                               [In] [Out] Object[] cbhandle_p_) {
            IntPtr temp5 = IntPtr.Zero;
            LPCallbackDelegate myfunction_p0_CPXPlpcallback = null;

            int retVal = CPXSgetlpcallbackfunc_aux(env_, ref
                                            myfunction_p0_CPXPlpcallback, ref temp5);

            if (retVal != 0)
                return retVal;

            if (temp5 != IntPtr.Zero) {
                GCHandle handle = (GCHandle)temp5;
                Callback cb = (Callback)handle.Target;
                myfunction_p0_[0] = (LPCallbackFunction)cb.getFunction(0);
                cbhandle_p_[0] = cb.getHandle();
            }
            return 0;
        }
    }
}
