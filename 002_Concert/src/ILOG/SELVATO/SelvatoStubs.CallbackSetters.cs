/*
 * Connects managed code to a native library for three jobs: reading and setting solver callbacks,
 * fetching names, and forwarding branch requests. The setters wrap the user's function in a
 * Callback object. They keep both that Callback and a wrapper delegate reachable with GCHandles,
 * and pass the Callback's handle to native code as the user handle. The getters ask native code
 * for that handle, turn it back into the Callback, and return the stored function and user object.
 * The name getters call native code once with no buffer, read a negative surplus as the number of
 * bytes needed, call again with a buffer of that size, and decode the result with GetString16.
 * Most methods come in pairs: a public one with ref parameters and an internal one that takes
 * single-element arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace ILOG.SELVATO
{
public partial class SelvatoStubs {
  /// <summary>
  /// Reports the MIP callback registered for env_ through slot 0 of each array. A non-zero native
  /// status is returned at once and the arrays are left untouched. When native code holds no user
  /// handle, nothing is written and 0 is still returned, so callers must pre-fill the slots if they
  /// need a defined value for the case where no callback is set.
  /// </summary>
  internal static int CPXgetmipcallbackfunc (IntPtr env_,
                                             [In, Out] SelvatoStubs.MIPCallbackFunction[] myfunction_p0_,
                                             [In, Out] object[] cbhandle_p_) {
    IntPtr handle = IntPtr.Zero;
    MIPCallbackDelegate myfunction = null;
    int rval;
    rval = CPXSgetmipcallbackfunc_aux (env_, ref myfunction, ref handle);
    if (rval != 0) {
      return rval;
    }
    // The cast below needs the handle to come from GCHandle.Alloc over a Callback, which is what
    // CPXsetmipcallbackfunc hands to native code. If Target is any other type, the cast to
    // Callback throws.
    if ( handle != IntPtr.Zero ) {
      GCHandle gch = (GCHandle) handle;
      Callback cb = (Callback) gch.Target;
      // The setters put the user's function at index 0 of the array they pass to Callback, so
      // getFunction(0) is cast back to the matching delegate type. A Callback built by a different
      // kind of setter would fail this cast.
      myfunction_p0_[0] = (MIPCallbackFunction) cb.getFunction(0);
      cbhandle_p_[0] = cb.getHandle();   
    }
    return 0;
  }
  /// <summary>
  /// Returns the names for the inclusive index range begin..end. It returns null when the first
  /// call reports no bytes to copy or when the second call fails. status_p holds the status of the
  /// last native call made.
  /// </summary>
  public static unsafe string[] CPXgetmipstartname(IntPtr env_,
                                            IntPtr lp_,
                                            int begin,
                                            int end,
                                            ref int status_p) {
    // The range is inclusive, so begin=2 and end=4 give num=3. A reversed range, such as begin=2
    // and end=1 (num=0), is raised to 1, so the pointer array and the fixed statement always have
    // at least one slot.
    int num = end - begin + 1;
    if (num <= 0) {
      num = 1;
    }

    // Holds one native pointer per requested name. It is pinned below so that its address can be
    // passed to native code.
    byte*[] lptr = new byte*[num];

    int surplus = 0;
    status_p = 0;
    string[] s_store = null;
    fixed (byte** lptr_ptr = lptr) {
      // The sizing pass sends no buffer and a size of 0. A negative surplus means the names need
      // -surplus bytes. A surplus of zero or more skips the second pass, and the method returns
      // null with this first status.
      status_p = CPXgetmipstartname_aux(env_, lp_,  lptr_ptr, null, 0, ref surplus, begin, end);
      if ( surplus < 0 ) {
        // With surplus = -40, this pins a new 40-byte buffer and repeats the call with size 40.
        // The pointer array stays pinned through both calls.
        fixed (byte* store_ptr = new byte[-surplus]) {
          status_p = CPXgetmipstartname_aux(env_, lp_,  lptr_ptr, store_ptr, -surplus, ref surplus, begin, end);
          // On failure the method returns null, and status_p already holds the failing code.
          if ( status_p != 0 ) {
            return null;
          }
          s_store = new string[num];
          // Decoding stays inside both fixed blocks, so lptr and the store buffer are still pinned
          // while GetString16 follows each pointer. Moving this loop after the blocks would let
          // the garbage collector move the buffer first.
          for (int i=0; i < num; i++) {
            s_store[i] = GetString16(lptr[i]);
          }
        }
      }
    }
    return s_store;
  }

  /// <summary>
  /// Array form for callers that box the status in a one-element array. It writes status_p[0]
  /// through the ref overload, so a null or empty array throws before any native call.
  /// </summary>
  internal static string[] CPXgetmipstartname (IntPtr env_,
                                            IntPtr lp_,
                                            int begin,
                                            int end,
                                            [In, Out] int[] status_p) {
      return CPXgetmipstartname(env_,lp_,begin,end,ref status_p[0]);
    }
  /// <summary>
  /// Has the same recovery steps as the MIP getter, but uses ref parameters. When the status is 0
  /// and the handle is non-zero, myfunction_p0_ and cbhandle_p_ are overwritten. When the handle is
  /// zero, they keep whatever the caller passed in.
  /// </summary>
  public static int CPXgetnodecallbackfunc (IntPtr env_,
                                            ref SelvatoStubs.NodeCallbackFunction myfunction_p0_,
                                            ref object cbhandle_p_) {
    IntPtr handle = IntPtr.Zero;
    NodeCallbackDelegate myfunction = null;
    int rval;
    // A non-zero native code is returned before the caller's references are touched.
    rval = CPXSgetnodecallbackfunc_aux (env_, ref myfunction, ref handle);
    if (rval != 0) {
      return rval;
    }
    if ( handle != IntPtr.Zero ) {
      // Converting the IntPtr back to a GCHandle and reading Target yields the Callback registered
      // by CPXsetnodecallbackfunc. getHandle then supplies the user object held by that Callback.
      GCHandle gch = (GCHandle) handle;
      Callback cb = (Callback) gch.Target;
      myfunction_p0_ = (NodeCallbackFunction) cb.getFunction(0);
      cbhandle_p_ = cb.getHandle();
    }
    return 0;
  }
  /// <summary>
  /// Array form of the node getter. Results go to slot 0 of each array and, as in the ref form, are
  /// written only when native code holds a handle.
  /// </summary>
  internal static int CPXgetnodecallbackfunc (IntPtr env_,
                                              [In, Out] SelvatoStubs.NodeCallbackFunction[] myfunction_p0_,
                                              [In, Out] object[] cbhandle_p_) {
    IntPtr handle = IntPtr.Zero;
    NodeCallbackDelegate myfunction = null;
    int rval;
    rval = CPXSgetnodecallbackfunc_aux (env_, ref myfunction, ref handle);
    if (rval != 0) {
      return rval;
    }
    if ( handle != IntPtr.Zero ) {
      GCHandle gch = (GCHandle) handle;
      Callback cb = (Callback) gch.Target;
      myfunction_p0_[0] = (NodeCallbackFunction) cb.getFunction(0);
      cbhandle_p_[0] = cb.getHandle();   
    }
    return 0;
  }
  /// <summary>
  /// Fetches the single name chosen by which, using the same two-pass sizing as the list getters,
  /// into a managed byte[] that is decoded as a whole. It returns null when the first pass reports
  /// no bytes needed or the second pass fails.
  /// </summary>
  public static unsafe string CPXgetsolnpoolfiltername(IntPtr env_,
                                                IntPtr lp_,
                                                int which,
                                                ref int status_p) {
    int surplus=0;
    string s = null;
    status_p = CPXgetsolnpoolfiltername_aux(env_, lp_,  null, 0, ref surplus, which);
    if ( surplus < 0 ) {
      // For surplus = -24, a 24-byte array is allocated and its length is passed as the buffer
      // size.
      byte[] store = new byte[-surplus];
      // The buffer is pinned only around the native call. GetString16 receives the managed array
      // itself, so the decode after the fixed block needs no pinning.
      fixed (byte* store_ptr = store) {
        status_p = CPXgetsolnpoolfiltername_aux(env_, lp_,  store_ptr, -surplus, ref surplus, which);
      }
      // The string is decoded only when the filling pass succeeded. Otherwise s stays null and
      // status_p reports the failure.
      if ( status_p == 0 ) {
        s = GetString16(store);
      }
    }
    return s;
  }

  /// <summary>
  /// Boxes the status in status_p[0] and defers to the ref overload.
  /// </summary>
  internal static string CPXgetsolnpoolfiltername(IntPtr env_,
                                                  IntPtr lp_,
                                                  int which,
                                                  [In, Out] int[] status_p) {
    return CPXgetsolnpoolfiltername(env_,lp_,which,ref status_p[0]);
  }
  /// <summary>
  /// Solve-callback counterpart of the node getter. It recovers the SolveCallbackFunction and user
  /// object from the Callback behind the native handle, and returns a non-zero native status
  /// unchanged.
  /// </summary>
  public static int CPXgetsolvecallbackfunc (IntPtr env_,
                                            ref SelvatoStubs.SolveCallbackFunction myfunction_p0_,
                                            ref object cbhandle_p_) {
    IntPtr handle = IntPtr.Zero;
    SolveCallbackDelegate myfunction = null;
    int rval;
    rval = CPXSgetsolvecallbackfunc_aux (env_, ref myfunction, ref handle);
    if (rval != 0) {
      return rval;
    }
    // A zero handle means native code reports no user handle. The ref parameters then keep their
    // incoming values and 0 is returned.
    if ( handle != IntPtr.Zero ) {
      GCHandle gch = (GCHandle) handle;
      Callback cb = (Callback) gch.Target;
      myfunction_p0_ = (SolveCallbackFunction) cb.getFunction(0);
      cbhandle_p_ = cb.getHandle();
    }
    return 0;
  }
  /// <summary>
  /// Array form of the solve getter. It writes slot 0 of each array only when a handle is present.
  /// </summary>
  internal static int CPXgetsolvecallbackfunc (IntPtr env_,
                                              [In, Out] SelvatoStubs.SolveCallbackFunction[] myfunction_p0_,
                                              [In, Out] object[] cbhandle_p_) {
    IntPtr handle = IntPtr.Zero;
    SolveCallbackDelegate myfunction = null;
    int rval;
    rval = CPXSgetsolvecallbackfunc_aux (env_, ref myfunction, ref handle);
    if (rval != 0) {
      return rval;
    }
    if ( handle != IntPtr.Zero ) {
      GCHandle gch = (GCHandle) handle;
      Callback cb = (Callback) gch.Target;
      myfunction_p0_[0] = (SolveCallbackFunction) cb.getFunction(0);
      cbhandle_p_[0] = cb.getHandle();   
    }
    return 0;
  }

  /// <summary>
  /// Lists the names for begin..end with the same pointer-array protocol as CPXgetmipstartname.
  /// status_p is reset to 0 before the first native call and then overwritten by each call.
  /// </summary>
  public static unsafe string[] CPXgetsosname(IntPtr env_,
                                       IntPtr lp_,
                                       int begin,
                                       int end,
                                       ref int status_p) {

    // begin=0 and end=0 give one name. An end below begin is clamped to one slot rather than
    // producing a zero-length array.
    int num = end - begin + 1;
    if (num <= 0) {
      num = 1;
    }

    byte*[] lptr = new byte*[num];

    int surplus = 0;
    status_p = 0;
    string[] s_store = null;
    fixed (byte** lptr_ptr = lptr) {
      status_p = CPXgetsosname_aux(env_, lp_,  lptr_ptr, null, 0, ref surplus, begin, end);
      // Only a negative surplus leads to a second call and a non-null result.
      if ( surplus < 0 ) {
        fixed (byte* store_ptr = new byte[-surplus]) {
          status_p = CPXgetsosname_aux(env_, lp_,  lptr_ptr, store_ptr, -surplus, ref surplus, begin, end);
          if ( status_p != 0 ) {
            return null;
          }
          s_store = new string[num];
          // Each lptr[i] is decoded while both the pointer array and the store buffer remain
          // pinned.
          for (int i=0; i < num; i++) {
            s_store[i] = GetString16(lptr[i]);
          }
        }
      }
    }
    return s_store;
  }

  /// <summary>
  /// Array form: it forwards status_p[0] by reference to the public overload.
  /// </summary>
  internal static string[] CPXgetsosname (IntPtr env_,
                                            IntPtr lp_,
                                            int begin,
                                            int end,
                                            [In, Out] int[] status_p) {
      return CPXgetsosname(env_,lp_,begin,end,ref status_p[0]);
    }
  /// <summary>
  /// User-cut counterpart of the node getter. It follows the same order: native query, early return
  /// on error, then recovery of the Callback only when the handle is non-zero.
  /// </summary>
  public static int CPXgetusercutcallbackfunc (IntPtr env_,
                                              ref SelvatoStubs.UserCutCallbackFunction myfunction_p0_,
                                              ref object cbhandle_p_) {
    IntPtr handle = IntPtr.Zero;
    UserCutCallbackDelegate myfunction = null;
    int rval;
    rval = CPXSgetusercutcallbackfunc_aux (env_, ref myfunction, ref handle);
    if (rval != 0) {
      return rval;
    }
    if ( handle != IntPtr.Zero ) {
      GCHandle gch = (GCHandle) handle;
      Callback cb = (Callback) gch.Target;
      // The cast succeeds only when the registered Callback was built by
      // CPXsetusercutcallbackfunc, which stores a UserCutCallbackFunction at index 0.
      myfunction_p0_ = (UserCutCallbackFunction) cb.getFunction(0);
      cbhandle_p_ = cb.getHandle();
    }
    return 0;
  }
  /// <summary>
  /// Array form of the user-cut getter. It fills slot 0 of both arrays from the recovered Callback.
  /// </summary>
  internal static int CPXgetusercutcallbackfunc (IntPtr env_,
                                              [In, Out] SelvatoStubs.UserCutCallbackFunction[] myfunction_p0_,
                                              [In, Out] object[] cbhandle_p_) {
    IntPtr handle = IntPtr.Zero;
    UserCutCallbackDelegate myfunction = null;
    int rval;
    rval = CPXSgetusercutcallbackfunc_aux (env_, ref myfunction, ref handle);
    if (rval != 0) {
      return rval;
    }
    if ( handle != IntPtr.Zero ) {
      GCHandle gch = (GCHandle) handle;
      Callback cb = (Callback) gch.Target;
      myfunction_p0_[0] = (UserCutCallbackFunction) cb.getFunction(0);
      cbhandle_p_[0] = cb.getHandle();   
    }
    return 0;
  }
  /// <summary>
  /// Installs or clears the branch callback. A null myfunction2_ clears it: native code gets a null
  /// delegate and IntPtr.Zero. Otherwise native code gets a delegate over CPXPbranchcallback0, not
  /// the user's function, along with a GCHandle IntPtr to a Callback that holds the user's
  /// function, cbhandle_, and the handle that keeps that delegate alive. The native return code is
  /// passed back.
  /// </summary>
  public static int CPXsetbranchcallbackfunc(IntPtr env_,
                                            BranchCallbackFunction myfunction2_,
                                            object cbhandle_)  {
    bool clearCallback = true;
    object cbhandle = null;
    IntPtr[] cbhandle_ptr = null;
    IntPtr handle = IntPtr.Zero;
    BranchCallbackDelegate myfunction = null;
    if (myfunction2_ != null) {
      clearCallback = false;
      // Native code calls this wrapper delegate. The user's function is reached through the
      // Callback object whose handle travels with it.
      myfunction = new BranchCallbackDelegate(CPXPbranchcallback0);
    }
    if (!clearCallback) {
      object[] callbackArr = new object[1];
      cbhandle_ptr = new IntPtr[1];
      callbackArr[0] = myfunction2_;
      // A delegate given to native code must stay reachable for as long as native code can call
      // it. This GCHandle keeps it alive and is stored in the Callback, so it stays with the
      // registration.
      cbhandle_ptr[0] = (IntPtr)GCHandle.Alloc(myfunction);
      cbhandle = cbhandle_;
      // The Callback itself is held by a GCHandle, and only its IntPtr crosses to native code. The
      // getters in this file turn that IntPtr back into the Callback. The last constructor
      // argument is IntPtr.Zero in every setter here.
      handle = (IntPtr)GCHandle.Alloc(new Callback(callbackArr, cbhandle, cbhandle_ptr, IntPtr.Zero));
    }
    int rc = CPXSsetbranchcallbackfunc_aux(env_, myfunction, handle);
    // Runs after the native call whatever rc is, including when clearing with handle equal to
    // IntPtr.Zero. Each setter in this file passes a different integer tag; this one passes 3.
    SetCallback(handle, env_, 3);
    return rc;
  }
  /// <summary>
  /// Follows the same install-or-clear sequence as the branch setter. It uses
  /// CPXPbranchnosolncallback0 as the delegate that native code calls and passes tag 4 to
  /// SetCallback.
  /// </summary>
  public static int CPXsetbranchnosolncallbackfunc(IntPtr env_,
                                                  BranchNoSolCallbackFunction myfunction2_,
                                                  object cbhandle_)  {
    bool clearCallback = true;
    object cbhandle = null;
    IntPtr[] cbhandle_ptr = null;
    IntPtr handle = IntPtr.Zero;
    BranchNoSolCallbackDelegate myfunction = null;
    if (myfunction2_ != null) {
      clearCallback = false;
      myfunction = new BranchNoSolCallbackDelegate(CPXPbranchnosolncallback0);
    }
    if (!clearCallback) {
      object[] callbackArr = new object[1];
      cbhandle_ptr = new IntPtr[1];
      callbackArr[0] = myfunction2_;
      // Keeps the wrapper delegate reachable while native code may still call it.
      cbhandle_ptr[0] = (IntPtr)GCHandle.Alloc(myfunction);
      cbhandle = cbhandle_;
      handle = (IntPtr)GCHandle.Alloc(new Callback(callbackArr, cbhandle, cbhandle_ptr, IntPtr.Zero));
    }
    // With a null function, this call receives a null delegate and a zero handle, and no GCHandle
    // is allocated.
    int rc = CPXSsetbranchnosolncallbackfunc_aux(env_, myfunction, handle);
    SetCallback(handle, env_, 4);
    return rc;
  }
  /// <summary>
  /// Install-or-clear for the delete-node callback. Native code sees a delegate over
  /// CPXPdeletecallback0 and, unless the callback is being cleared, a GCHandle to the Callback
  /// wrapping the user's function and cbhandle_. SetCallback gets tag 10.
  /// </summary>
  public static int CPXsetdeletenodecallbackfunc(IntPtr env_,
                                                DeleteNodeCallbackFunction myfunction2_,
                                                object cbhandle_)  {
    bool clearCallback = true;
    object cbhandle = null;
    IntPtr[] cbhandle_ptr = null;
    IntPtr handle = IntPtr.Zero;
    DeleteNodeCallbackDelegate myfunction = null;
    // Passing null as the function clears the registration. cbhandle_ is then ignored and no
    // GCHandle is allocated.
    if (myfunction2_ != null) {
      clearCallback = false;
      myfunction = new DeleteNodeCallbackDelegate(CPXPdeletecallback0);
    }
    if (!clearCallback) {
      object[] callbackArr = new object[1];
      cbhandle_ptr = new IntPtr[1];
      callbackArr[0] = myfunction2_;
      cbhandle_ptr[0] = (IntPtr)GCHandle.Alloc(myfunction);
      cbhandle = cbhandle_;
      // Both handles are created before the native call, so the delegate and the Callback are
      // already rooted when native code receives them.
      handle = (IntPtr)GCHandle.Alloc(new Callback(callbackArr, cbhandle, cbhandle_ptr, IntPtr.Zero));
    }
    int rc = CPXSsetdeletenodecallbackfunc_aux(env_, myfunction, handle);
    SetCallback(handle, env_, 10);
    return rc;
  }
  /// <summary>
  /// Heuristic-callback setter following the same steps. CPXPheuristiccallback0 is the delegate
  /// native code calls, and 6 is the SetCallback tag.
  /// </summary>
  public static int CPXsetheuristiccallbackfunc(IntPtr env_,
                                                HeuristicCallbackFunction myfunction2_,
                                                object cbhandle_)  {
    bool clearCallback = true;
    object cbhandle = null;
    IntPtr[] cbhandle_ptr = null;
    IntPtr handle = IntPtr.Zero;
    HeuristicCallbackDelegate myfunction = null;
    if (myfunction2_ != null) {
      clearCallback = false;
      myfunction = new HeuristicCallbackDelegate(CPXPheuristiccallback0);
    }
    if (!clearCallback) {
      object[] callbackArr = new object[1];
      cbhandle_ptr = new IntPtr[1];
      callbackArr[0] = myfunction2_;
      // The user's function sits at callbackArr[0] and the delegate handle at cbhandle_ptr[0];
      // these single slots are the layout the Callback receives.
      cbhandle_ptr[0] = (IntPtr)GCHandle.Alloc(myfunction);
      cbhandle = cbhandle_;
      handle = (IntPtr)GCHandle.Alloc(new Callback(callbackArr, cbhandle, cbhandle_ptr, IntPtr.Zero));
    }
    int rc = CPXSsetheuristiccallbackfunc_aux(env_, myfunction, handle);
    SetCallback(handle, env_, 6);
    return rc;
  }
  /// <summary>
  /// Incumbent-callback setter. It wraps CPXPincumbentcallback0 and the user's function the same
  /// way, then reports to SetCallback with tag 9.
  /// </summary>
  public static int CPXsetincumbentcallbackfunc(IntPtr env_,
                                                IncumbentCallbackFunction myfunction2_,
                                                object cbhandle_)  {
    bool clearCallback = true;
    object cbhandle = null;
    IntPtr[] cbhandle_ptr = null;
    IntPtr handle = IntPtr.Zero;
    IncumbentCallbackDelegate myfunction = null;
    if (myfunction2_ != null) {
      clearCallback = false;
      myfunction = new IncumbentCallbackDelegate(CPXPincumbentcallback0);
    }
    if (!clearCallback) {
      object[] callbackArr = new object[1];
      cbhandle_ptr = new IntPtr[1];
      callbackArr[0] = myfunction2_;
      // Both handles are allocated before the native call, so the delegate and the Callback are
      // already rooted when native code stores them.
      cbhandle_ptr[0] = (IntPtr)GCHandle.Alloc(myfunction);
      cbhandle = cbhandle_;
      handle = (IntPtr)GCHandle.Alloc(new Callback(callbackArr, cbhandle, cbhandle_ptr, IntPtr.Zero));
    }
    int rc = CPXSsetincumbentcallbackfunc_aux(env_, myfunction, handle);
    SetCallback(handle, env_, 9);
    return rc;
  }
  /// <summary>
  /// Info-callback setter. Native code gets a delegate over CPXPinfocallback0, and SetCallback is
  /// given tag 14.
  /// </summary>
  public static int CPXsetinfocallbackfunc(IntPtr env_,
                                          MIPInfoCallbackFunction myfunction2_,
                                          object cbhandle_)  {
    bool clearCallback = true;
    object cbhandle = null;
    IntPtr[] cbhandle_ptr = null;
    IntPtr handle = IntPtr.Zero;
    MIPInfoCallbackDelegate myfunction = null;
    if (myfunction2_ != null) {
      clearCallback = false;
      myfunction = new MIPInfoCallbackDelegate(CPXPinfocallback0);
    }
    if (!clearCallback) {
      object[] callbackArr = new object[1];
      cbhandle_ptr = new IntPtr[1];
      callbackArr[0] = myfunction2_;
      cbhandle_ptr[0] = (IntPtr)GCHandle.Alloc(myfunction);
      cbhandle = cbhandle_;
      handle = (IntPtr)GCHandle.Alloc(new Callback(callbackArr, cbhandle, cbhandle_ptr, IntPtr.Zero));
    }
    int rc = CPXSsetinfocallbackfunc_aux(env_, myfunction, handle);
    SetCallback(handle, env_, 14);
    return rc;
  }
  /// <summary>
  /// Lazy-constraint setter. It uses CPXPlazyconstraintcallback0 as the delegate native code calls
  /// and tag 17 for SetCallback.
  /// </summary>
  public static int CPXsetlazyconstraintcallbackfunc(IntPtr env_,
                                                    LazyConstraintCallbackFunction myfunction2_,
                                                    object cbhandle_)  {
    bool clearCallback = true;
    object cbhandle = null;
    IntPtr[] cbhandle_ptr = null;
    IntPtr handle = IntPtr.Zero;
    LazyConstraintCallbackDelegate myfunction = null;
    if (myfunction2_ != null) {
      clearCallback = false;
      myfunction = new LazyConstraintCallbackDelegate(CPXPlazyconstraintcallback0);
    }
    if (!clearCallback) {
      object[] callbackArr = new object[1];
      cbhandle_ptr = new IntPtr[1];
      callbackArr[0] = myfunction2_;
      cbhandle_ptr[0] = (IntPtr)GCHandle.Alloc(myfunction);
      cbhandle = cbhandle_;
      handle = (IntPtr)GCHandle.Alloc(new Callback(callbackArr, cbhandle, cbhandle_ptr, IntPtr.Zero));
    }
    // The native status is captured before SetCallback and returned unchanged.
    int rc = CPXSsetlazyconstraintcallbackfunc_aux(env_, myfunction, handle);
    SetCallback(handle, env_, 17);
    return rc;
  }
  /// <summary>
  /// MIP-callback setter. Its Callback is what CPXgetmipcallbackfunc later recovers from the native
  /// handle. SetCallback receives tag 2.
  /// </summary>
  public static int CPXsetmipcallbackfunc(IntPtr env_,
                                         MIPCallbackFunction myfunction2_,
                                         object cbhandle_)  {
    bool clearCallback = true;
    object cbhandle = null;
    IntPtr[] cbhandle_ptr = null;
    IntPtr handle = IntPtr.Zero;
    MIPCallbackDelegate myfunction = null;
    if (myfunction2_ != null) {
      clearCallback = false;
      myfunction = new MIPCallbackDelegate(CPXPmipcallback0);
    }
    if (!clearCallback) {
      object[] callbackArr = new object[1];
      cbhandle_ptr = new IntPtr[1];
      callbackArr[0] = myfunction2_;
      cbhandle_ptr[0] = (IntPtr)GCHandle.Alloc(myfunction);
      cbhandle = cbhandle_;
      handle = (IntPtr)GCHandle.Alloc(new Callback(callbackArr, cbhandle, cbhandle_ptr, IntPtr.Zero));
    }
    int rc = CPXSsetmipcallbackfunc_aux(env_, myfunction, handle);
    SetCallback(handle, env_, 2);
    return rc;
  }
  /// <summary>
  /// Node-callback setter paired with CPXgetnodecallbackfunc. It wraps CPXPnodecallback0 and passes
  /// tag 5.
  /// </summary>
  public static int CPXsetnodecallbackfunc(IntPtr env_,
                                          NodeCallbackFunction myfunction2_,
                                          object cbhandle_)  {
    bool clearCallback = true;
    object cbhandle = null;
    IntPtr[] cbhandle_ptr = null;
    IntPtr handle = IntPtr.Zero;
    NodeCallbackDelegate myfunction = null;
    if (myfunction2_ != null) {
      clearCallback = false;
      myfunction = new NodeCallbackDelegate(CPXPnodecallback0);
    }
    if (!clearCallback) {
      object[] callbackArr = new object[1];
      cbhandle_ptr = new IntPtr[1];
      callbackArr[0] = myfunction2_;
      cbhandle_ptr[0] = (IntPtr)GCHandle.Alloc(myfunction);
      cbhandle = cbhandle_;
      handle = (IntPtr)GCHandle.Alloc(new Callback(callbackArr, cbhandle, cbhandle_ptr, IntPtr.Zero));
    }
    int rc = CPXSsetnodecallbackfunc_aux(env_, myfunction, handle);
    SetCallback(handle, env_, 5);
    return rc;
  }
  /// <summary>
  /// Solve-callback setter paired with CPXgetsolvecallbackfunc. It wraps CPXPsolvecallback0 and
  /// passes tag 7.
  /// </summary>
  public static int CPXsetsolvecallbackfunc(IntPtr env_,
                                          SolveCallbackFunction myfunction2_,
                                          object cbhandle_)  {
    bool clearCallback = true;
    object cbhandle = null;
    IntPtr[] cbhandle_ptr = null;
    IntPtr handle = IntPtr.Zero;
    SolveCallbackDelegate myfunction = null;
    if (myfunction2_ != null) {
      clearCallback = false;
      myfunction = new SolveCallbackDelegate(CPXPsolvecallback0);
    }
    if (!clearCallback) {
      object[] callbackArr = new object[1];
      cbhandle_ptr = new IntPtr[1];
      callbackArr[0] = myfunction2_;
      cbhandle_ptr[0] = (IntPtr)GCHandle.Alloc(myfunction);
      cbhandle = cbhandle_;
      handle = (IntPtr)GCHandle.Alloc(new Callback(callbackArr, cbhandle, cbhandle_ptr, IntPtr.Zero));
    }
    int rc = CPXSsetsolvecallbackfunc_aux(env_, myfunction, handle);
    SetCallback(handle, env_, 7);
    return rc;
  }
  /// <summary>
  /// User-cut setter paired with CPXgetusercutcallbackfunc. It wraps CPXPusercutcallback0 and
  /// passes tag 16.
  /// </summary>
  public static int CPXsetusercutcallbackfunc(IntPtr env_,
                                             UserCutCallbackFunction myfunction2_,
                                             object cbhandle_)  {
    bool clearCallback = true;
    object cbhandle = null;
    IntPtr[] cbhandle_ptr = null;
    IntPtr handle = IntPtr.Zero;
    UserCutCallbackDelegate myfunction = null;
    if (myfunction2_ != null) {
      clearCallback = false;
      myfunction = new UserCutCallbackDelegate(CPXPusercutcallback0);
    }
    if (!clearCallback) {
      object[] callbackArr = new object[1];
      cbhandle_ptr = new IntPtr[1];
      callbackArr[0] = myfunction2_;
      cbhandle_ptr[0] = (IntPtr)GCHandle.Alloc(myfunction);
      cbhandle = cbhandle_;
      handle = (IntPtr)GCHandle.Alloc(new Callback(callbackArr, cbhandle, cbhandle_ptr, IntPtr.Zero));
    }
    int rc = CPXSsetusercutcallbackfunc_aux(env_, myfunction, handle);
    SetCallback(handle, env_, 16);
    return rc;
  }
  /// <summary>
  /// Arc names for the inclusive range begin..end, fetched with the same two-pass pointer-array
  /// protocol. A null result means either that there was nothing to fetch or that the second call
  /// failed, so check status_p for a native failure.
  /// </summary>
  public static unsafe string[] CPXNETgetarcname(IntPtr env_,
                                          IntPtr lp_,
                                          int begin,
                                          int end,
                                          ref int status_p) {

    // begin=3 and end=7 give 5 names. Any empty or reversed range still gets one pointer slot.
    int num = end - begin + 1;
    if (num <= 0) {
      num = 1;
    }

    byte*[] lptr = new byte*[num];

    int surplus = 0;
    status_p = 0;
    string[] s_store = null;
    fixed (byte** lptr_ptr = lptr) {
      // The sizing pass uses a null buffer and size 0. Only a negative surplus leads to the
      // filling pass.
      status_p = CPXNETgetarcname_aux(env_, lp_,  lptr_ptr, null, 0, ref surplus, begin, end);
      if ( surplus < 0 ) {
        fixed (byte* store_ptr = new byte[-surplus]) {
          status_p = CPXNETgetarcname_aux(env_, lp_,  lptr_ptr, store_ptr, -surplus, ref surplus, begin, end);
          if ( status_p != 0 ) {
            return null;
          }
          s_store = new string[num];
          for (int i=0; i < num; i++) {
            // Each entry is decoded while both the pointer array and the store buffer are still
            // pinned.
            s_store[i] = GetString16(lptr[i]);
          }
        }
      }
    }
    return s_store;
  }

  /// <summary>
  /// Array form: it forwards status_p[0] by reference to the public overload.
  /// </summary>
  internal static string[] CPXNETgetarcname (IntPtr env_,
                                            IntPtr lp_,
                                            int begin,
                                            int end,
                                            [In, Out] int[] status_p) {
      return CPXNETgetarcname(env_,lp_,begin,end,ref status_p[0]);
    }
  /// <summary>
  /// Node names for begin..end, using the same sizing pass, pinned buffer and per-pointer decoding
  /// as CPXNETgetarcname.
  /// </summary>
  public static unsafe string[] CPXNETgetnodename(IntPtr env_,
                                           IntPtr lp_,
                                           int begin,
                                           int end,
                                           ref int status_p) {

    int num = end - begin + 1;
    if (num <= 0) {
      num = 1;
    }

    byte*[] lptr = new byte*[num];

    int surplus = 0;
    status_p = 0;
    string[] s_store = null;
    fixed (byte** lptr_ptr = lptr) {
      status_p = CPXNETgetnodename_aux(env_, lp_,  lptr_ptr, null, 0, ref surplus, begin, end);
      if ( surplus < 0 ) {
        fixed (byte* store_ptr = new byte[-surplus]) {
          // The second pass receives the buffer and its size, -surplus, and a non-zero status ends
          // the method with null.
          status_p = CPXNETgetnodename_aux(env_, lp_,  lptr_ptr, store_ptr, -surplus, ref surplus, begin, end);
          if ( status_p != 0 ) {
            return null;
          }
          s_store = new string[num];
          for (int i=0; i < num; i++) {
            s_store[i] = GetString16(lptr[i]);
          }
        }
      }
    }
    return s_store;
  }

  /// <summary>
  /// Array form: it forwards status_p[0] by reference to the public overload.
  /// </summary>
  internal static string[] CPXNETgetnodename (IntPtr env_,
                                            IntPtr lp_,
                                            int begin,
                                            int end,
                                            [In, Out] int[] status_p) {
      return CPXNETgetnodename(env_,lp_,begin,end,ref status_p[0]);
    }
  /// <summary>
  /// Returns the native status rather than the string, and delivers the name through probname.
  /// probname is set to null first, and stays null when the first pass reports no bytes needed or
  /// the second pass fails. The buffer is a plain byte[] given directly to the native wrapper and
  /// then decoded whole.
  /// </summary>
  public static int CPXNETgetprobname(IntPtr env_,
                                      IntPtr lp_,
                                      ref string probname) {
    int surplus=0;
    int rval;
    probname = null;
    // In the sizing pass, a surplus of -16 asks for a 16-byte buffer. When the surplus is zero or
    // more, this first status is what gets returned.
    rval = CPXNETgetprobname_aux(env_, lp_,  null, 0, ref surplus);
    if ( surplus < 0 ) {
      byte[] store = new byte[-surplus];
      rval = CPXNETgetprobname_aux(env_, lp_,  store, -surplus, ref surplus);
      // A failing second pass returns its code and leaves probname null.
      if ( rval != 0 ) {
        return rval;
      }
      probname = GetString16(store);
    }
    return rval;
  }

  /// <summary>
  /// Array form: it reads and writes the name through slot 0 of probname.
  /// </summary>
  internal static int CPXNETgetprobname(IntPtr env_,
                                        IntPtr lp_,
                                        [In, Out] string[] probname) {
    return CPXNETgetprobname(env_,lp_,ref probname[0]);
  }
  /// <summary>
  /// Fetches the name for index which with a sizing pass followed by a filling pass, as
  /// CPXgetsolnpoolfiltername does. It returns null when no bytes are needed or the filling pass
  /// fails.
  /// </summary>
  public static unsafe string CPXgetqconstrname(IntPtr env_,
                                        IntPtr lp_,
                                        int which,
                                        ref int status_p) {
    int surplus=0;
    string s = null;
    status_p = CPXgetqconstrname_aux(env_, lp_,  null, 0, ref surplus, which);
    if ( surplus < 0 ) {
      byte[] store = new byte[-surplus];
      // Pinned only for the native call. The decode below works on the managed array.
      fixed (byte* store_ptr = store) {
        status_p = CPXgetqconstrname_aux(env_, lp_,  store_ptr, -surplus, ref surplus, which);
      }
      if ( status_p == 0 ) {
        s = GetString16(store);
      }
    }
    return s;
  }

  /// <summary>
  /// Array form: it forwards status_p[0] by reference to the public overload.
  /// </summary>
  internal static string CPXgetqconstrname(IntPtr env_,
                                          IntPtr lp_,
                                          int which,
                                          [In, Out] int[] status_p) {
    return CPXgetqconstrname(env_,lp_,which,ref status_p[0]);
  }
  /// <summary>
  /// Forwards to the native helper with userhandle_ wrapped in a newly allocated GCHandle, whose
  /// IntPtr is passed as the native user handle. The GCHandle keeps userhandle_ reachable after
  /// this method returns, because only the IntPtr reaches native code and the method keeps no
  /// reference to it.
  /// </summary>
  public static int CPXSbranchcallbackbranchasSELVATO(IntPtr env_,
                                                    IntPtr cbdata_,
                                                    int wherefrom_,
                                                    int num_,
                                                    object userhandle_,
                                                    ref long seqnum_p_) {
    // A new handle is allocated on every call, even when the same userhandle_ is passed again.
    GCHandle gch = GCHandle.Alloc(userhandle_);
    return CPXSbranchcallbackbranchasSELVATO_aux(env_, cbdata_, wherefrom_, num_, (IntPtr)gch, ref seqnum_p_);
  }
  /// <summary>
  /// Array form: seqnum_p_ is a long[] passed directly to the native wrapper instead of through the
  /// ref overload, so the two forms call different native overloads.
  /// </summary>
  internal static int CPXSbranchcallbackbranchasSELVATO(IntPtr env_,
                                                    IntPtr cbdata_,
                                                    int wherefrom_,
                                                    int num_,
                                                    object userhandle_,
                                                    [In, Out] long[] seqnum_p_) {
    GCHandle gch = GCHandle.Alloc(userhandle_);
    return CPXSbranchcallbackbranchasSELVATO_aux(env_, cbdata_, wherefrom_, num_, (IntPtr)gch, seqnum_p_);
  }
  /// <summary>
  /// Passes cnt_, indices_, lu_, bd_ and nodeest_ to native code untouched. Only userhandle_ is
  /// converted, into a GCHandle IntPtr. seqnum_p_ goes through by reference.
  /// </summary>
  public static int CPXSbranchcallbackbranchbds(IntPtr env_,
                                                IntPtr cbdata_,
                                                int wherefrom_,
                                                int cnt_,
                                                [In, Out] int[] indices_,
                                                [In, Out] byte[] lu_,
                                                [In, Out] double[] bd_,
                                                double nodeest_,
                                                object userhandle_,
                                                ref long seqnum_p_) {
    GCHandle gch = GCHandle.Alloc(userhandle_);
    return CPXSbranchcallbackbranchbds_aux(env_, cbdata_, wherefrom_, cnt_, indices_, lu_, bd_, nodeest_, (IntPtr)gch, ref seqnum_p_);
  }
  /// <summary>
  /// Array form of the bounds helper. It allocates its own GCHandle for userhandle_ and hands
  /// seqnum_p_ over as a long[].
  /// </summary>
  internal static int CPXSbranchcallbackbranchbds(IntPtr env_,
                                                IntPtr cbdata_,
                                                int wherefrom_,
                                                int cnt_,
                                                [In, Out] int[] indices_,
                                                [In, Out] byte[] lu_,
                                                [In, Out] double[] bd_,
                                                double nodeest_,
                                                object userhandle_,
                                                [In, Out] long[] seqnum_p_) {
    GCHandle gch = GCHandle.Alloc(userhandle_);
    return CPXSbranchcallbackbranchbds_aux(env_, cbdata_, wherefrom_, cnt_, indices_, lu_, bd_, nodeest_, (IntPtr)gch, seqnum_p_);
  }
  /// <summary>
  /// Forwards rcnt_, nzcnt_, rhs_, sense_, the three rmat arrays and nodeest_ unchanged.
  /// userhandle_ is converted into a GCHandle IntPtr, as in the other branch helpers.
  /// </summary>
  public static int CPXSbranchcallbackbranchconstraints(IntPtr env_,
                                                        IntPtr cbdata_,
                                                        int wherefrom_,
                                                        int rcnt_,
                                                        int nzcnt_,
                                                        [In, Out] double[] rhs_,
                                                        [In, Out] byte[] sense_,
                                                        [In, Out] int[] rmatbeg_,
                                                        [In, Out] int[] rmatind_,
                                                        [In, Out] double[] rmatval_,
                                                        double nodeest_,
                                                        object userhandle_,
                                                        ref long seqnum_p_) {
    GCHandle gch = GCHandle.Alloc(userhandle_);
    return CPXSbranchcallbackbranchconstraints_aux(env_, cbdata_, wherefrom_, rcnt_, nzcnt_, rhs_, sense_, rmatbeg_, rmatind_, rmatval_, nodeest_, (IntPtr)gch, ref seqnum_p_);
  }
  /// <summary>
  /// Array form of the constraints helper. It differs from the public form only in taking seqnum_p_
  /// as a long[].
  /// </summary>
  internal static int CPXSbranchcallbackbranchconstraints(IntPtr env_,
                                                        IntPtr cbdata_,
                                                        int wherefrom_,
                                                        int rcnt_,
                                                        int nzcnt_,
                                                        [In, Out] double[] rhs_,
                                                        [In, Out] byte[] sense_,
                                                        [In, Out] int[] rmatbeg_,
                                                        [In, Out] int[] rmatind_,
                                                        [In, Out] double[] rmatval_,
                                                        double nodeest_,
                                                        object userhandle_,
                                                        [In, Out] long[] seqnum_p_) {
    GCHandle gch = GCHandle.Alloc(userhandle_);
    return CPXSbranchcallbackbranchconstraints_aux(env_, cbdata_, wherefrom_, rcnt_, nzcnt_, rhs_, sense_, rmatbeg_, rmatind_, rmatval_, nodeest_, (IntPtr)gch, seqnum_p_);
  }
  /// <summary>
  /// Combines the bounds arguments (varcnt_, varind_, varlu_, varbd_) with the constraint arguments
  /// (rcnt_, nzcnt_, rhs_, sense_ and the rmat arrays) in one native call. userhandle_ is again
  /// wrapped in a fresh GCHandle whose IntPtr is passed along.
  /// </summary>
  public static int CPXSbranchcallbackbranchgeneral(IntPtr env_,
                                                    IntPtr cbdata_,
                                                    int wherefrom_,
                                                    int varcnt_,
                                                    [In, Out] int[] varind_,
                                                    [In, Out] byte[] varlu_,
                                                    [In, Out] double[] varbd_,
                                                    int rcnt_,
                                                    int nzcnt_,
                                                    [In, Out] double[] rhs_,
                                                    [In, Out] byte[] sense_,
                                                    [In, Out] int[] rmatbeg_,
                                                    [In, Out] int[] rmatind_,
                                                    [In, Out] double[] rmatval_,
                                                    double nodeest_,
                                                    object userhandle_,
                                                    ref long seqnum_p_) {
    GCHandle gch = GCHandle.Alloc(userhandle_);
    return CPXSbranchcallbackbranchgeneral_aux(env_, cbdata_, wherefrom_, varcnt_, varind_, varlu_, varbd_, rcnt_, nzcnt_, rhs_, sense_, rmatbeg_, rmatind_, rmatval_, nodeest_, (IntPtr)gch, ref seqnum_p_);
  }
  /// <summary>
  /// Array form of the general helper. seqnum_p_ is passed as a long[] to the matching native
  /// overload.
  /// </summary>
  internal static int CPXSbranchcallbackbranchgeneral(IntPtr env_,
                                                    IntPtr cbdata_,
                                                    int wherefrom_,
                                                    int varcnt_,
                                                    [In, Out] int[] varind_,
                                                    [In, Out] byte[] varlu_,
                                                    [In, Out] double[] varbd_,
                                                    int rcnt_,
                                                    int nzcnt_,
                                                    [In, Out] double[] rhs_,
                                                    [In, Out] byte[] sense_,
                                                    [In, Out] int[] rmatbeg_,
                                                    [In, Out] int[] rmatind_,
                                                    [In, Out] double[] rmatval_,
                                                    double nodeest_,
                                                    object userhandle_,
                                                    [In, Out] long[] seqnum_p_) {
    GCHandle gch = GCHandle.Alloc(userhandle_);
    return CPXSbranchcallbackbranchgeneral_aux(env_, cbdata_, wherefrom_, varcnt_, varind_, varlu_, varbd_, rcnt_, nzcnt_, rhs_, sense_, rmatbeg_, rmatind_, rmatval_, nodeest_, (IntPtr)gch, seqnum_p_);
  }
}
}
