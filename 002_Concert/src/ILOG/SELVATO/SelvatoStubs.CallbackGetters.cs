/*
 * Bridges managed callers and the native `_aux` entry points for three jobs. The first reads back
 * registered callbacks. The second fetches name strings. The third installs LP, network and tuning
 * callbacks and branch-callback actions. The setters wrap the user function, the caller's handle
 * and a `GCHandle` to a static trampoline delegate in a `Callback` object. The `IntPtr` of that
 * object's own `GCHandle` goes to native code and to `SetCallback`. The getters receive that
 * pointer back, turn it into the `Callback` again and return function slot 0 and the handle. The
 * name getters use a size-probe call followed by a fill call. Each `internal` overload mirrors a
 * public one, with single-element arrays standing in for `ref` parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace ILOG.SELVATO {
  public partial class SelvatoStubs {
    /// <summary>
    /// Returns the network callback and handle last installed through `CPXsetnetcallbackfunc`. A
    /// non-zero status from the native query is returned at once, leaving both outputs as the
    /// caller passed them. When no callback is registered, the pointer comes back zero and the
    /// outputs are also left unchanged, not reset to null. `userfunc_` receives the native-side
    /// delegate but is discarded.
    /// </summary>
    public static int CPXgetnetcallbackfunc (IntPtr env_, ref NetCallbackFunction myfunction_p0_, ref object cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      NetCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetnetcallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        // The pointer is the `GCHandle` made by a setter, so the explicit conversion recovers that
        // handle. Its `Target` is the `Callback` holding the user function at index 0.
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_ = (NetCallbackFunction)callback.getFunction(0);
        cbhandle_p_ = callback.getHandle();
      };
      return 0;
    }

    /// <summary>
    /// Array form of the getter above: results go into element 0 of each array. The arrays
    /// therefore need at least one element whenever a callback is registered.
    /// </summary>
    internal static int CPXgetnetcallbackfunc (IntPtr env_, [In][Out] NetCallbackFunction[] myfunction_p0_, [In][Out] object[] cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      NetCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetnetcallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_[0] = (NetCallbackFunction)callback.getFunction(0);
        cbhandle_p_[0] = callback.getHandle();
      };
      return 0;
    }
    /// <summary>
    /// Fetches the objective name by the two-call protocol. The first call passes no buffer and
    /// size 0; a negative `surplus_p_` then gives the missing byte count, so -12 means a 12-byte
    /// buffer is allocated and the call is repeated. If the probe leaves `surplus_p_` at zero or
    /// above, `objname[0]` stays null and the probe's status is returned.
    /// </summary>
    public static int CPXgetobjname (IntPtr env_, IntPtr lp_, string[] objname) {
      int surplus_p_ = 0;
      int status_ = 0;
      // Cleared first, so a failed fill call or an absent name leaves null in the caller's slot
      // rather than a stale value.
      objname[0] = null;
      status_ = SelvatoStubs.CPXgetobjname_aux(env_, lp_, null, 0, ref surplus_p_);
      if (surplus_p_ < 0) {
        // The negated surplus is exactly the size the native side asked for, and it is also passed
        // as the buffer length on the second call.
        byte[] name = new byte[-surplus_p_];
        status_ = SelvatoStubs.CPXgetobjname_aux(env_, lp_, name, -surplus_p_, ref surplus_p_);
        if (status_ != 0) {
          return status_;
        };
        // Only reached when the fill call succeeded, so the buffer holds the bytes the native side
        // wrote. It is turned into a string by `GetString16`.
        objname[0] = SelvatoStubs.GetString16(name);
      }
      return status_;
    }
    /// <summary>
    /// Same two-call probe-then-fill sequence as `CPXgetobjname`, but for the problem name,
    /// returned through a `ref` string. `probname` becomes null unless the second call succeeds.
    /// </summary>
    public static int CPXgetprobname (IntPtr env_, IntPtr lp_, ref string probname) {
      int surplus_p_ = 0;
      int status_ = 0;
      probname = null;
      status_ = SelvatoStubs.CPXgetprobname_aux(env_, lp_, null, 0, ref surplus_p_);
      if (surplus_p_ < 0) {
        byte[] name = new byte[-surplus_p_];
        status_ = SelvatoStubs.CPXgetprobname_aux(env_, lp_, name, -surplus_p_, ref surplus_p_);
        if (status_ != 0) {
          return status_;
        };
        probname = SelvatoStubs.GetString16(name);
      }
      return status_;
    }

    #pragma warning disable 3002
    /// <summary>
    /// Forwards element 0 of the array by reference, so the public overload's assignments land
    /// directly in the caller's array slot.
    /// </summary>
    internal static int CPXgetprobname (IntPtr env_, IntPtr lp_, [In][Out] string[] probname) {
      return SelvatoStubs.CPXgetprobname(env_, lp_, ref probname[0]);
    }
    #pragma warning restore 3002
    /// <summary>
    /// Returns the name of the piecewise-linear entry selected by `which`, or null. The status of
    /// the latest native call is written to `status[0]`. The buffer is pinned with `fixed` only
    /// around the fill call, because the native routine takes a raw pointer.
    /// </summary>
    public static unsafe string CPXgetpwlname (IntPtr env_, IntPtr lp_, int which, int[] status) {
      int surplus_p_ = 0;
      string retval = null;
      status[0] = SelvatoStubs.CPXgetpwlname_aux(env_, lp_, (byte*)0, 0, ref surplus_p_, which);
      if (surplus_p_ < 0) {
        byte[] lname = new byte[-surplus_p_];
        fixed (byte* lname_ = lname) {
          status[0] = SelvatoStubs.CPXgetpwlname_aux(env_, lp_, lname_, -surplus_p_, ref surplus_p_, which);
        };
        // `status[0]` now holds the fill call's result; the string is built only when that call
        // returned 0.
        if (status[0] == 0) {
          retval = SelvatoStubs.GetString16(lname);
        };
      };
      return retval;
    }
    /// <summary>
    /// Returns the names of rows `begin` through `end` inclusive, with the status in `status_p`.
    /// For example, `begin` 3 and `end` 5 give `num` = 3. The first call fills nothing but reports,
    /// through a negative `surplus`, how many bytes all the names need. The second call supplies a
    /// store of that size and sets each `name[i]` pointer into it.
    /// </summary>
    public unsafe static string[] CPXgetrowname (IntPtr env_, IntPtr lp_, int begin, int end, ref int status_p) {
      int num = (end - begin) + 1;
      // A reversed or empty range is clamped to one slot. Without this, `name` would be
      // zero-length and `&name[0]` in the `fixed` statement below would throw.
      if (num <= 0) {
        num = 1;
      };
      byte*[] name = new byte*[num];
      int surplus = 0;
      status_p = 0;
      string[] rowname = null;
      // Pins the pointer array so the native side can write one pointer per row into it during
      // both calls.
      fixed (byte** name2 = &name[0]) {
        status_p = SelvatoStubs.CPXgetrowname_aux(env_, lp_, name2, null, 0, ref surplus, begin, end);
        if (surplus < 0) {
          // The byte store stays pinned for the whole block. The pointers the native code places
          // in `name` point into this store and are valid only while it cannot move.
          fixed (byte* namestore = new byte[-surplus]) {
            status_p = SelvatoStubs.CPXgetrowname_aux(env_, lp_, name2, namestore, -surplus, ref surplus, begin, end);
            if (status_p != 0) {
              rowname = null;
            } else {
              rowname = new string[num];
              for (int i = 0; i < num; i++) {
                // Each pointer is decoded inside the pinned block. Moving this loop outside the
                // `fixed` scope would read through pointers into memory the runtime may have
                // relocated.
                rowname[i] = SelvatoStubs.GetString16(name[i]);
              }
            }
          }
        }
      }
      return rowname;
    }

    /// <summary>
    /// Passes `status_p[0]` by reference to the public overload, which writes the status there.
    /// </summary>
    internal static string[] CPXgetrowname (IntPtr env_, IntPtr lp_, int begin, int end, [In][Out] int[] status_p) {
      return SelvatoStubs.CPXgetrowname(env_, lp_, begin, end, ref status_p[0]);
    }

    /// <summary>
    /// Installs a user LP callback, or clears it when `myfunction2_` is null. When clearing, a null
    /// delegate and a zero handle reach the native call and `SetCallback`. Otherwise the static
    /// trampoline `CPXPlpcallback0` is what native code actually calls. The user function travels
    /// inside the `Callback` object whose handle accompanies it.
    /// </summary>
    public static int CPXsetlpcallbackfunc (IntPtr env_, LPCallbackFunction myfunction2_, object cbhandle_) {
          bool clearCallback = true;
          object cbh = null;
          IntPtr[] ptrarray = null;
          IntPtr pinteger = System.IntPtr.Zero;
          LPCallbackDelegate user = null;
          if (myfunction2_ != null) {
            clearCallback = false;
            // A new delegate instance wraps the static trampoline, so each installation has its
            // own delegate object to keep alive.
            user = new LPCallbackDelegate(SelvatoStubs.CPXPlpcallback0);
          };
          if (!clearCallback) {
            // The user function sits at index 0, which is the slot the getters read back with
            // `getFunction(0)`.
            object[] mydata = {
              myfunction2_
            };
            ptrarray = new IntPtr[1];
            // Allocating a `GCHandle` on the delegate keeps it reachable from the `Callback`
            // object. This keeps it from being collected while native code may still hold a
            // function pointer made from it.
            ptrarray[0] = (IntPtr)GCHandle.Alloc(user);
            cbh = cbhandle_;
            // This handle's pointer is the opaque value native code hands back. The getters
            // convert it to a `GCHandle` and cast its `Target` to `Callback`.
            pinteger = (IntPtr)GCHandle.Alloc(new Callback(mydata, cbh, ptrarray, System.IntPtr.Zero));
          };
          int retval = SelvatoStubs.CPXSsetlpcallbackfunc_aux(env_, user, pinteger);
          // Runs after the native call whatever `retval` is, receiving the new handle (zero when
          // clearing), the env and the kind number: 0 here, 1 for network, 15 for tuning.
          SelvatoStubs.SetCallback(pinteger, env_, 0);
          return retval;
        }
    /// <summary>
    /// Same install-or-clear sequence as `CPXsetlpcallbackfunc`, with `CPXPnetcallback0` as the
    /// trampoline and kind number 1 for `SetCallback`. The handle built here is the one
    /// `CPXgetnetcallbackfunc` unwraps.
    /// </summary>
    public static int CPXsetnetcallbackfunc (IntPtr env_, NetCallbackFunction myfunction2_, object cbhandle_) {
          bool clearCallback = true;
          object cbh = null;
          IntPtr[] ptrarray = null;
          IntPtr pinteger = System.IntPtr.Zero;
          NetCallbackDelegate user = null;
          if (myfunction2_ != null) {
            clearCallback = false;
            user = new NetCallbackDelegate(SelvatoStubs.CPXPnetcallback0);
          };
          if (!clearCallback) {
            object[] mydata = {
              myfunction2_
            };
            ptrarray = new IntPtr[1];
            ptrarray[0] = (IntPtr)GCHandle.Alloc(user);
            cbh = cbhandle_;
            pinteger = (IntPtr)GCHandle.Alloc(new Callback(mydata, cbh, ptrarray, System.IntPtr.Zero));
          };
          int retval = SelvatoStubs.CPXSsetnetcallbackfunc_aux(env_, user, pinteger);
          SelvatoStubs.SetCallback(pinteger, env_, 1);
          return retval;
        }
    /// <summary>
    /// Same install-or-clear sequence as `CPXsetlpcallbackfunc`, with `CPXPtuningcallback0` as the
    /// trampoline and kind number 15 for `SetCallback`.
    /// </summary>
    public static int CPXsettuningcallbackfunc (IntPtr env_, TuningCallbackFunction myfunction2_, object cbhandle_) {
          bool clearCallback = true;
          object cbh = null;
          IntPtr[] ptrarray = null;
          IntPtr pinteger = System.IntPtr.Zero;
          TuningCallbackDelegate user = null;
          if (myfunction2_ != null) {
            clearCallback = false;
            user = new TuningCallbackDelegate(SelvatoStubs.CPXPtuningcallback0);
          };
          if (!clearCallback) {
            object[] mydata = {
              myfunction2_
            };
            ptrarray = new IntPtr[1];
            ptrarray[0] = (IntPtr)GCHandle.Alloc(user);
            cbh = cbhandle_;
            pinteger = (IntPtr)GCHandle.Alloc(new Callback(mydata, cbh, ptrarray, System.IntPtr.Zero));
          };
          int retval = SelvatoStubs.CPXSsettuningcallbackfunc_aux(env_, user, pinteger);
          SelvatoStubs.SetCallback(pinteger, env_, 15);
          return retval;
        }

    /// <summary>
    /// Passes `userhandle_` to native code as the `IntPtr` of a freshly allocated `GCHandle`, and
    /// returns the native status. `seqnum_p_` receives the value the native side writes. A new
    /// handle is made on every call, even for the same object, and this method never frees it.
    /// </summary>
    public static int CPXbranchcallbackbranchasSELVATO (IntPtr env_, IntPtr cbdata_, int wherefrom_, int num_, object userhandle_, ref int seqnum_p_) {
      GCHandle gchandle = GCHandle.Alloc(userhandle_);
      return SelvatoStubs.CPXbranchcallbackbranchasSELVATO_aux(env_, cbdata_, wherefrom_, num_, (IntPtr)gchandle, ref seqnum_p_);
    }

    #pragma warning disable 3002
    /// <summary>
    /// Array form: `seqnum_p_` is passed to the native overload as an array rather than by `ref`,
    /// and the user handle is wrapped the same way.
    /// </summary>
    internal static int CPXbranchcallbackbranchasSELVATO (IntPtr env_, IntPtr cbdata_, int wherefrom_, int num_, object userhandle_, [In][Out] int[] seqnum_p_) {
      GCHandle gchandle = GCHandle.Alloc(userhandle_);
      return SelvatoStubs.CPXbranchcallbackbranchasSELVATO_aux(env_, cbdata_, wherefrom_, num_, (IntPtr)gchandle, seqnum_p_);
    }
    #pragma warning restore 3002
    /// <summary>
    /// Forwards the bound-change branch request with `cnt_` and the `indices_`, `lu_` and `bd_`
    /// arrays passed through unchanged. Only `userhandle_` is converted, to a new `GCHandle`
    /// pointer as in `CPXbranchcallbackbranchasSELVATO`.
    /// </summary>
    public static int CPXbranchcallbackbranchbds (IntPtr env_, IntPtr cbdata_, int wherefrom_, int cnt_, [In][Out] int[] indices_, [In][Out] byte[] lu_, [In][Out] double[] bd_, double nodeest_, object userhandle_, ref int seqnum_p_) {
      GCHandle gchandle = GCHandle.Alloc(userhandle_);
      return SelvatoStubs.CPXbranchcallbackbranchbds_aux(env_, cbdata_, wherefrom_, cnt_, indices_, lu_, bd_, nodeest_, (IntPtr)gchandle, ref seqnum_p_);
    }

    #pragma warning disable 3002
    /// <summary>
    /// Array form of the bound-change branch, differing only in how `seqnum_p_` is passed.
    /// </summary>
    internal static int CPXbranchcallbackbranchbds (IntPtr env_, IntPtr cbdata_, int wherefrom_, int cnt_, [In][Out] int[] indices_, [In][Out] byte[] lu_, [In][Out] double[] bd_, double nodeest_, object userhandle_, [In][Out] int[] seqnum_p_) {
      GCHandle gchandle = GCHandle.Alloc(userhandle_);
      return SelvatoStubs.CPXbranchcallbackbranchbds_aux(env_, cbdata_, wherefrom_, cnt_, indices_, lu_, bd_, nodeest_, (IntPtr)gchandle, seqnum_p_);
    }
    #pragma warning restore 3002
    /// <summary>
    /// Forwards a constraint branch described by `rcnt_`, `nzcnt_` and the row arrays unchanged,
    /// wrapping `userhandle_` in a new `GCHandle` pointer.
    /// </summary>
    public static int CPXbranchcallbackbranchconstraints (IntPtr env_, IntPtr cbdata_, int wherefrom_, int rcnt_, int nzcnt_, [In][Out] double[] rhs_, [In][Out] byte[] sense_, [In][Out] int[] rmatbeg_, [In][Out] int[] rmatind_, [In][Out] double[] rmatval_, double nodeest_, object userhandle_, ref int seqnum_p_) {
      GCHandle gchandle = GCHandle.Alloc(userhandle_);
      return SelvatoStubs.CPXbranchcallbackbranchconstraints_aux(env_, cbdata_, wherefrom_, rcnt_, nzcnt_, rhs_, sense_, rmatbeg_, rmatind_, rmatval_, nodeest_, (IntPtr)gchandle, ref seqnum_p_);
    }

    #pragma warning disable 3002
    /// <summary>
    /// Array form of the constraint branch, with `seqnum_p_` as an array.
    /// </summary>
    internal static int CPXbranchcallbackbranchconstraints (IntPtr env_, IntPtr cbdata_, int wherefrom_, int rcnt_, int nzcnt_, [In][Out] double[] rhs_, [In][Out] byte[] sense_, [In][Out] int[] rmatbeg_, [In][Out] int[] rmatind_, [In][Out] double[] rmatval_, double nodeest_, object userhandle_, [In][Out] int[] seqnum_p_) {
      GCHandle gchandle = GCHandle.Alloc(userhandle_);
      return SelvatoStubs.CPXbranchcallbackbranchconstraints_aux(env_, cbdata_, wherefrom_, rcnt_, nzcnt_, rhs_, sense_, rmatbeg_, rmatind_, rmatval_, nodeest_, (IntPtr)gchandle, seqnum_p_);
    }
    #pragma warning restore 3002
    /// <summary>
    /// Combines the bound arrays of `CPXbranchcallbackbranchbds` with the row arrays of
    /// `CPXbranchcallbackbranchconstraints` in one native call. Only `userhandle_` is converted.
    /// </summary>
    public static int CPXbranchcallbackbranchgeneral (IntPtr env_, IntPtr cbdata_, int wherefrom_, int varcnt_, [In][Out] int[] varind_, [In][Out] byte[] varlu_, [In][Out] double[] varbd_, int rcnt_, int nzcnt_, [In][Out] double[] rhs_, [In][Out] byte[] sense_, [In][Out] int[] rmatbeg_, [In][Out] int[] rmatind_, [In][Out] double[] rmatval_, double nodeest_, object userhandle_, ref int seqnum_p_) {
      GCHandle gchandle = GCHandle.Alloc(userhandle_);
      return SelvatoStubs.CPXbranchcallbackbranchgeneral_aux(env_, cbdata_, wherefrom_, varcnt_, varind_, varlu_, varbd_, rcnt_, nzcnt_, rhs_, sense_, rmatbeg_, rmatind_, rmatval_, nodeest_, (IntPtr)gchandle, ref seqnum_p_);
    }

    #pragma warning disable 3002
    /// <summary>
    /// Array form of the general branch, with `seqnum_p_` as an array.
    /// </summary>
    internal static int CPXbranchcallbackbranchgeneral (IntPtr env_, IntPtr cbdata_, int wherefrom_, int varcnt_, [In][Out] int[] varind_, [In][Out] byte[] varlu_, [In][Out] double[] varbd_, int rcnt_, int nzcnt_, [In][Out] double[] rhs_, [In][Out] byte[] sense_, [In][Out] int[] rmatbeg_, [In][Out] int[] rmatind_, [In][Out] double[] rmatval_, double nodeest_, object userhandle_, [In][Out] int[] seqnum_p_) {
      GCHandle gchandle = GCHandle.Alloc(userhandle_);
      return SelvatoStubs.CPXbranchcallbackbranchgeneral_aux(env_, cbdata_, wherefrom_, varcnt_, varind_, varlu_, varbd_, rcnt_, nzcnt_, rhs_, sense_, rmatbeg_, rmatind_, rmatval_, nodeest_, (IntPtr)gchandle, seqnum_p_);
    }
    #pragma warning restore 3002
    /// <summary>
    /// Returns the registered branch callback and its handle, unwrapped from the `Callback` object
    /// as in `CPXgetnetcallbackfunc`. A non-zero native status or a zero pointer leaves the outputs
    /// unchanged.
    /// </summary>
    public static int CPXgetbranchcallbackfunc (IntPtr env_, ref BranchCallbackFunction myfunction_p0_, ref object cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      BranchCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetbranchcallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_ = (BranchCallbackFunction)callback.getFunction(0);
        cbhandle_p_ = callback.getHandle();
      };
      return 0;
    }

    /// <summary>
    /// Array form: on success with a registered callback, the results go into element 0 of each
    /// array.
    /// </summary>
    internal static int CPXgetbranchcallbackfunc (IntPtr env_, [In][Out] BranchCallbackFunction[] myfunction_p0_, [In][Out] object[] cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      BranchCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetbranchcallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_[0] = (BranchCallbackFunction)callback.getFunction(0);
        cbhandle_p_[0] = callback.getHandle();
      };
      return 0;
    }
    /// <summary>
    /// Same unwrap sequence as `CPXgetbranchcallbackfunc`, for the branch-without-solution
    /// callback.
    /// </summary>
    public static int CPXgetbranchnosolncallbackfunc (IntPtr env_, ref BranchNoSolCallbackFunction myfunction_p0_, ref object cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      BranchNoSolCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetbranchnosolncallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_ = (BranchNoSolCallbackFunction)callback.getFunction(0);
        cbhandle_p_ = callback.getHandle();
      };
      return 0;
    }

    /// <summary>
    /// Array form of the branch-without-solution getter, writing element 0.
    /// </summary>
    internal static int CPXgetbranchnosolncallbackfunc (IntPtr env_, [In][Out] BranchNoSolCallbackFunction[] myfunction_p0_, [In][Out] object[] cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      BranchNoSolCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetbranchnosolncallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_[0] = (BranchNoSolCallbackFunction)callback.getFunction(0);
        cbhandle_p_[0] = callback.getHandle();
      };
      return 0;
    }
    /// <summary>
    /// Queries indicator-constraint information that arrives as a `GCHandle` pointer. When the
    /// pointer is non-zero, `result_p_` receives the object it references. When it is zero,
    /// `result_p_` is left as passed. The native status is returned in either case, so check
    /// `retval_` before trusting the result.
    /// </summary>
    public static int CPXgetcallbackindicatorinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_, int iindex_, int whichinfo_, ref object result_p_) {
      IntPtr result_p__ = System.IntPtr.Zero;
      int retval_ = SelvatoStubs.CPXgetcallbackindicatorinfo_2(env_, cbdata_, wherefrom_, iindex_, whichinfo_, ref result_p__);
      if (result_p__ != System.IntPtr.Zero) { 
        // Only `Target` is read; the handle itself is not freed here.
        result_p_ = ((GCHandle)result_p__).Target;
      };
      return retval_;
    }

    #pragma warning disable 3002
    /// <summary>
    /// Array variant: calls `CPXgetcallbackindicatorinfo_3` instead of `_2` and stores the object
    /// in element 0.
    /// </summary>
    internal static int CPXgetcallbackindicatorinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_, int iindex_, int whichinfo_, [In][Out] object[] result_p_) {
      IntPtr result_p__ = System.IntPtr.Zero;
      int retval_ = SelvatoStubs.CPXgetcallbackindicatorinfo_3(env_, cbdata_, wherefrom_, iindex_, whichinfo_, ref result_p__);
      if (result_p__ != System.IntPtr.Zero) { 
        result_p_[0] = ((GCHandle)result_p__).Target;
      };
      return retval_;
    }
    #pragma warning restore 3002
    /// <summary>
    /// Node-information query with the same pointer-to-object conversion as
    /// `CPXgetcallbackindicatorinfo`: the object is assigned only for a non-zero pointer, and the
    /// status is returned regardless.
    /// </summary>
    public static int CPXgetcallbacknodeinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_, int nodeindex_, int whichinfo_, ref object result_p_) {
      IntPtr result_p__ = System.IntPtr.Zero;
      int retval_ = SelvatoStubs.CPXgetcallbacknodeinfo_4(env_, cbdata_, wherefrom_, nodeindex_, whichinfo_, ref result_p__);
      if (result_p__ != System.IntPtr.Zero) { 
        result_p_ = ((GCHandle)result_p__).Target;
      };
      return retval_;
    }

    #pragma warning disable 3002
    /// <summary>
    /// Array variant of the node query through `CPXgetcallbacknodeinfo_5`, writing element 0.
    /// </summary>
    internal static int CPXgetcallbacknodeinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_, int nodeindex_, int whichinfo_, [In][Out] object[] result_p_) {
      IntPtr result_p__ = System.IntPtr.Zero;
      int retval_ = SelvatoStubs.CPXgetcallbacknodeinfo_5(env_, cbdata_, wherefrom_, nodeindex_, whichinfo_, ref result_p__);
      if (result_p__ != System.IntPtr.Zero) { 
        result_p_[0] = ((GCHandle)result_p__).Target;
      };
      return retval_;
    }
    #pragma warning restore 3002
    /// <summary>
    /// Sequence-information query selected by `seqid_` and `whichinfo_`, unwrapping a non-zero
    /// `GCHandle` pointer into `result_p_`.
    /// </summary>
    public static int CPXgetcallbackseqinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_, int seqid_, int whichinfo_, ref object result_p_) {
      IntPtr result_p__ = System.IntPtr.Zero;
      int retval_ = SelvatoStubs.CPXgetcallbackseqinfo_6(env_, cbdata_, wherefrom_, seqid_, whichinfo_, ref result_p__);
      if (result_p__ != System.IntPtr.Zero) { 
        result_p_ = ((GCHandle)result_p__).Target;
      };
      return retval_;
    }

    #pragma warning disable 3002
    /// <summary>
    /// Array variant of the sequence query through `CPXgetcallbackseqinfo_7`, writing element 0.
    /// </summary>
    internal static int CPXgetcallbackseqinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_, int seqid_, int whichinfo_, [In][Out] object[] result_p_) {
      IntPtr result_p__ = System.IntPtr.Zero;
      int retval_ = SelvatoStubs.CPXgetcallbackseqinfo_7(env_, cbdata_, wherefrom_, seqid_, whichinfo_, ref result_p__);
      if (result_p__ != System.IntPtr.Zero) { 
        result_p_[0] = ((GCHandle)result_p__).Target;
      };
      return retval_;
    }
    #pragma warning restore 3002
    /// <summary>
    /// SOS-information query that adds `member_` to the selector arguments. The result object is
    /// unwrapped from a `GCHandle` pointer only when that pointer is non-zero.
    /// </summary>
    public static int CPXgetcallbacksosinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_, int sosindex_, int member_, int whichinfo_, ref object result_p_) {
      IntPtr result_p__ = System.IntPtr.Zero;
      int retval_ = SelvatoStubs.CPXgetcallbacksosinfo_8(env_, cbdata_, wherefrom_, sosindex_, member_, whichinfo_, ref result_p__);
      if (result_p__ != System.IntPtr.Zero) { 
        result_p_ = ((GCHandle)result_p__).Target;
      };
      return retval_;
    }

    #pragma warning disable 3002
    /// <summary>
    /// Array variant of the SOS query through `CPXgetcallbacksosinfo_9`, writing element 0.
    /// </summary>
    internal static int CPXgetcallbacksosinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_, int sosindex_, int member_, int whichinfo_, [In][Out] object[] result_p_) {
      IntPtr result_p__ = System.IntPtr.Zero;
      int retval_ = SelvatoStubs.CPXgetcallbacksosinfo_9(env_, cbdata_, wherefrom_, sosindex_, member_, whichinfo_, ref result_p__);
      if (result_p__ != System.IntPtr.Zero) { 
        result_p_[0] = ((GCHandle)result_p__).Target;
      };
      return retval_;
    }

    /// <summary>
    /// Accepts an `Array` of any element type. The object is first fetched into a one-element
    /// `object[]` by the overload above, which overload resolution picks as more specific.
    /// `SetResult` then places it in `result_p_`. With a zero pointer, `SetResult` receives null.
    /// </summary>
    internal static int CPXgetcallbacksosinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_, int sosindex_, int member_, int whichinfo_, Array result_p_) {
      object[] result_p__ = new object[1];
      int retval_ = SelvatoStubs.CPXgetcallbacksosinfo(env_, cbdata_, wherefrom_, sosindex_, member_, whichinfo_, result_p__);
      SelvatoStubs.SetResult(result_p_, result_p__[0]);
      return retval_;
    }
    #pragma warning restore 3002

    /// <summary>
    /// Returns the registered delete-node callback and handle by the same unwrap sequence as the
    /// other getters. Outputs are untouched on failure or when no callback is set.
    /// </summary>
    public static int CPXgetdeletenodecallbackfunc (IntPtr env_, ref DeleteNodeCallbackFunction myfunction_p0_, ref object cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      DeleteNodeCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetdeletenodecallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_ = (DeleteNodeCallbackFunction)callback.getFunction(0);
        cbhandle_p_ = callback.getHandle();
      };
      return 0;
    }

    /// <summary>
    /// Array form of the delete-node getter, writing element 0.
    /// </summary>
    internal static int CPXgetdeletenodecallbackfunc (IntPtr env_, [In][Out] DeleteNodeCallbackFunction[] myfunction_p0_, [In][Out] object[] cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      DeleteNodeCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetdeletenodecallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_[0] = (DeleteNodeCallbackFunction)callback.getFunction(0);
        cbhandle_p_[0] = callback.getHandle();
      };
      return 0;
    }
    /// <summary>
    /// Returns the registered heuristic callback and handle by unwrapping the `Callback` object's
    /// slot 0 and its stored handle.
    /// </summary>
    public static int CPXgetheuristiccallbackfunc (IntPtr env_, ref HeuristicCallbackFunction myfunction_p0_, ref object cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      HeuristicCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetheuristiccallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_ = (HeuristicCallbackFunction)callback.getFunction(0);
        cbhandle_p_ = callback.getHandle();
      };
      return 0;
    }

    /// <summary>
    /// Array form of the heuristic getter, writing element 0.
    /// </summary>
    internal static int CPXgetheuristiccallbackfunc (IntPtr env_, [In][Out] HeuristicCallbackFunction[] myfunction_p0_, [In][Out] object[] cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      HeuristicCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetheuristiccallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_[0] = (HeuristicCallbackFunction)callback.getFunction(0);
        cbhandle_p_[0] = callback.getHandle();
      };
      return 0;
    }
    /// <summary>
    /// Returns the registered incumbent callback and handle by the same sequence as
    /// `CPXgetnetcallbackfunc`.
    /// </summary>
    public static int CPXgetincumbentcallbackfunc (IntPtr env_, ref IncumbentCallbackFunction myfunction_p0_, ref object cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      IncumbentCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetincumbentcallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_ = (IncumbentCallbackFunction)callback.getFunction(0);
        cbhandle_p_ = callback.getHandle();
      };
      return 0;
    }

    /// <summary>
    /// Array form of the incumbent getter, writing element 0.
    /// </summary>
    internal static int CPXgetincumbentcallbackfunc (IntPtr env_, [In][Out] IncumbentCallbackFunction[] myfunction_p0_, [In][Out] object[] cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      IncumbentCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetincumbentcallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_[0] = (IncumbentCallbackFunction)callback.getFunction(0);
        cbhandle_p_[0] = callback.getHandle();
      };
      return 0;
    }
    /// <summary>
    /// Returns the name of the indicator constraint selected by `which`, or null. It uses the
    /// probe-then-fill sequence of `CPXgetpwlname`, with `status[0]` holding the latest native
    /// status.
    /// </summary>
    public static unsafe string CPXgetindconstrname (IntPtr env_, IntPtr lp_, int which, int[] status) {
      int surplus_p_ = 0;
      string retval = null;
      status[0] = SelvatoStubs.CPXgetindconstrname_aux(env_, lp_, (byte*)0, 0, ref surplus_p_, which);
      if (surplus_p_ < 0) {
        byte[] name = new byte[-surplus_p_];
        fixed (byte* lname_ = name) {
          status[0] = SelvatoStubs.CPXgetindconstrname_aux(env_, lp_, lname_, -surplus_p_, ref surplus_p_, which);
        };
        // The string is built only when the pinned fill call reported 0.
        if (status[0] == 0) {
          retval = SelvatoStubs.GetString16(name);
        };
      };
      return retval;
    }
    /// <summary>
    /// Returns the registered lazy-constraint callback and handle, unwrapped from the `Callback`
    /// object when the native pointer is non-zero.
    /// </summary>
    public static int CPXgetlazyconstraintcallbackfunc (IntPtr env_, ref LazyConstraintCallbackFunction myfunction_p0_, ref object cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      LazyConstraintCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetlazyconstraintcallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_ = (LazyConstraintCallbackFunction)callback.getFunction(0);
        cbhandle_p_ = callback.getHandle();
      };
      return 0;
    }

    /// <summary>
    /// Array form of the lazy-constraint getter, writing element 0.
    /// </summary>
    internal static int CPXgetlazyconstraintcallbackfunc (IntPtr env_, [In][Out] LazyConstraintCallbackFunction[] myfunction_p0_, [In][Out] object[] cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      LazyConstraintCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetlazyconstraintcallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_[0] = (LazyConstraintCallbackFunction)callback.getFunction(0);
        cbhandle_p_[0] = callback.getHandle();
      };
      return 0;
    }
    /// <summary>
    /// Returns the registered MIP callback and handle. As with the other getters, a non-zero native
    /// status is passed back unchanged and the outputs are left as given.
    /// </summary>
    public static int CPXgetmipcallbackfunc (IntPtr env_, ref MIPCallbackFunction myfunction_p0_, ref object cbhandle_p_) {
      IntPtr myfunction_p0__ = System.IntPtr.Zero;
      MIPCallbackDelegate userfunc_ = null;
      int status = SelvatoStubs.CPXSgetmipcallbackfunc_aux(env_, ref userfunc_, ref myfunction_p0__);
      if (status != 0) return status;
      if (myfunction_p0__ != System.IntPtr.Zero) { 
        GCHandle myfunction_p0___ = (GCHandle)myfunction_p0__;
        Callback callback = (Callback)myfunction_p0___.Target;
        myfunction_p0_ = (MIPCallbackFunction)callback.getFunction(0);
        cbhandle_p_ = callback.getHandle();
      };
      return 0;
    }
  }

}
