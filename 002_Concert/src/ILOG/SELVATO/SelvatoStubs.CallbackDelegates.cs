/*
 * Declares the native-facing delegate signatures for solver callbacks, next to the managed
 * interfaces that the adapter classes implement, where raw pointers become arrays and ref values.
 * The CPXS info wrappers call native entry points that hand back a pointer, treat a nonzero one as
 * a GCHandle, and return its Target. ByteArray2Marshaler pins jagged byte arrays for a native call
 * and releases the pins in cleanup. Callback records the functions, handle, GCHandle pointers and
 * channel of one registration.
 */
namespace ILOG.SELVATO
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Text;
using ILOG.Concert;

public partial class SelvatoStubs {


/// <summary>
/// The native call writes a GCHandle pointer into ptr. While ptr stays zero, result_p_ keeps the
/// caller's value; otherwise it is replaced by the handle's target. The status is returned in both
/// cases, so check it before relying on result_p_.
/// </summary>
public static int
CPXSgetcallbackindicatorinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_,
			      int iindex_, int whichinfo_,
			      ref object result_p_) {
    IntPtr ptr;
    int status;

    ptr = IntPtr.Zero;
    status = CPXSgetcallbackindicatorinfo_10 (env_, cbdata_, wherefrom_,
					      iindex_, whichinfo_, ref ptr); 
    if (ptr != IntPtr.Zero) {
	result_p_ = ((GCHandle) ptr).Target;
    }
    return status;
}

/// <summary>
/// This array form stores the result in result_p_[0], so the array needs at least one element.
/// Other slots are left untouched.
/// </summary>
internal static int
CPXSgetcallbackindicatorinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_,
			      int iindex_, int whichinfo_,
			      [In][Out] object[] result_p_) {      
    IntPtr ptr;
    int status;

    ptr = IntPtr.Zero;
    status = CPXSgetcallbackindicatorinfo_11 (env_, cbdata_, wherefrom_,
					      iindex_, whichinfo_, ref ptr);
    if (ptr != IntPtr.Zero) {
	result_p_[0] = ((GCHandle) ptr).Target;
    }
    return status;
}

/// <summary>
/// Same pattern as the indicator lookup, keyed by a node index held in a long.
/// </summary>
public static int
CPXSgetcallbacknodeinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_,
			 long nodeindex_, int whichinfo_, ref object result_p_) 
{
    IntPtr ptr;
    int status;

    ptr = IntPtr.Zero;
    status = CPXSgetcallbacknodeinfo_12 (env_, cbdata_, wherefrom_,
					  nodeindex_, whichinfo_, ref ptr); 
    if (ptr != IntPtr.Zero) {
	result_p_ = ((GCHandle) ptr).Target;
    }
    return status;
}

internal static int
CPXSgetcallbacknodeinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_,
			 long nodeindex_, int whichinfo_,
			 [In][Out] object[] result_p_) 
{  
    IntPtr ptr;
    int status;

    ptr = IntPtr.Zero;
    status = CPXSgetcallbacknodeinfo_13 (env_, cbdata_, wherefrom_,
					  nodeindex_, whichinfo_, ref ptr);
    if (ptr != IntPtr.Zero) {
	result_p_[0] = ((GCHandle) ptr).Target;
    }
    return status;
}

internal static int
CPXSgetcallbacknodeinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_,
			 long nodeindex_, int whichinfo_, Array result_p_)
{
    // A temporary one-slot array is filled first, so temp[0] is still null when no handle came
    // back. That value is then handed to SetResult for the typed array.
    object[] temp = new object[1];
    int status = CPXSgetcallbacknodeinfo (env_, cbdata_, wherefrom_,
					  nodeindex_, whichinfo_, temp);
    SetResult(result_p_, temp[0]);
    return status;
}

/// <summary>
/// Same pattern again, keyed by a sequence id.
/// </summary>
public static int
CPXSgetcallbackseqinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_,
			long seqid_, int whichinfo_, ref object result_p_) 
{
    IntPtr ptr;
    int status;

    ptr = IntPtr.Zero;
    status = CPXSgetcallbackseqinfo_14 (env_, cbdata_, wherefrom_,
					 seqid_, whichinfo_, ref ptr); 
    if (ptr != IntPtr.Zero) {
	result_p_ = ((GCHandle) ptr).Target;
    }
    return status;
}

internal static int
CPXSgetcallbackseqinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_,
			long seqid_, int whichinfo_,
			[In][Out] object[] result_p_) 
{
    IntPtr ptr;
    int status;

    ptr = IntPtr.Zero;
    status = CPXSgetcallbackseqinfo_15 (env_, cbdata_, wherefrom_,
					 seqid_, whichinfo_, ref ptr);
    if (ptr != IntPtr.Zero) {
	result_p_[0] = ((GCHandle) ptr).Target;
    }
    return status;
}

internal static int
CPXSgetcallbackseqinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_,
			long seqid_, int whichinfo_, Array result_p_)
{
    object[] temp = new object[1];
    int status = CPXSgetcallbackseqinfo (env_, cbdata_, wherefrom_,
					 seqid_, whichinfo_, temp);
    SetResult(result_p_, temp[0]);
    return status;
}

/// <summary>
/// Same pattern, keyed by both an SOS index and a member position.
/// </summary>
public static int
CPXSgetcallbacksosinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_,
			int sosindex_, int member_,
			int whichinfo_, ref object result_p_) 
{
    IntPtr ptr;
    int status;

    ptr = IntPtr.Zero;
    status = CPXSgetcallbacksosinfo_16 (env_, cbdata_, wherefrom_, sosindex_,
					 member_, whichinfo_, ref ptr);
    if (ptr != IntPtr.Zero) {
	result_p_ = ((GCHandle) ptr).Target;
    }
    return status;
}

internal static int
CPXSgetcallbacksosinfo (IntPtr env_, IntPtr cbdata_, int wherefrom_,
			int sosindex_, 
			int member_, int whichinfo_,
			[In][Out] object[] result_p_) 
{
    IntPtr ptr;
    int status;

    ptr = IntPtr.Zero;
    status = CPXSgetcallbacksosinfo_17 (env_, cbdata_, wherefrom_, sosindex_,
					 member_, whichinfo_, ref ptr);
    if (ptr != IntPtr.Zero) {
	result_p_[0] = ((GCHandle) ptr).Target;
    }
    return status;
}

protected static Hashtable _callbacks = new Hashtable();
private static Encoding utf16 = new UnicodeEncoding();
private static Encoding utf8 = new UTF8Encoding();

internal delegate IntPtr NameDelegate(IntPtr data,
                                      Int64 index,
                                      IntPtr buffer);

internal delegate int GenericCallbackDelegate(IntPtr context,
                                              Int64 contextid,
                                              IntPtr userhandle_);

/// <summary>
/// Pairs a solver object with the delegate to run for a generic callback.
/// </summary>
private sealed
class GenericCallbackData {
    public SelvatoI cpx;
    public GenericCallbackDelegate func;  
}

internal unsafe delegate int ModelAsstCallbackDelegate(int issueid,
                                                       byte * message, 
                                                       IntPtr userhandle_);

/// <summary>
/// Pairs a solver object with the delegate that receives model-assistance messages.
/// </summary>
private sealed
class ModelAsstCallbackData {
    public SelvatoI cpx;
    public ModelAsstCallbackDelegate func; 
}

//msg delegate
internal unsafe delegate void MsgDelegate(IntPtr handle, byte * txt);
/// <summary>
/// Managed receiver for message text, which arrives as raw bytes rather than as a string.
/// </summary>
public interface MsgFunction {
    void CallIt(Object handle, Byte[] bytes);
}

/// <summary>
/// Custom marshaler that passes a byte[][] to native code as a pinned array of pointers to pinned
/// rows. Each MarshalManagedToNative must be matched by exactly one CleanUpNativeData on the
/// pointer it returned.
/// </summary>
public class ByteArray2Marshaler : ICustomMarshaler {

    private static ByteArray2Marshaler marshaler = null;

    /// <summary>
    /// Maps each returned native pointer to the pins it owns, so cleanup releases exactly those
    /// pins. Every access takes a lock on the map.
    /// </summary>
    readonly Dictionary<IntPtr, MarshalInfo> marshalMap =
                                     new Dictionary <IntPtr, MarshalInfo>();

    private class MarshalInfo
    {
        internal IntPtr[] InnerArrayPointers;
        internal GCHandle InnerArrayPointersHandle;
        internal GCHandle[] InnerArrayHandles;
    }

    public Object MarshalNativeToManaged(IntPtr pNativeData) {throw 
                                         new System.NotSupportedException();}

    public IntPtr MarshalManagedToNative(Object managedObj)
    {
        if (managedObj == null) {
            return IntPtr.Zero;
        }

        if (!(managedObj is byte[][])) {
            throw new MarshalDirectiveException("This custom marshaler must be used on a byte[][].");
        }

        byte[][] managedArray2 = (byte[][]) managedObj;
        
        MarshalInfo marshalInfo;
        marshalInfo = new MarshalInfo();
        //
        // Pin the first dimension, and allocate a vector to
        // store the addresses of each pinned inner element.
        //
        marshalInfo.InnerArrayPointers = new IntPtr[managedArray2.Length]; 
        // The pointer array itself is pinned, since native code receives its address and its
        // entries must not move.
        marshalInfo.InnerArrayPointersHandle = GCHandle.Alloc(marshalInfo.InnerArrayPointers, GCHandleType.Pinned);
    
        // Create a vector to store the pinned handles so that we can
        // release them later.
        marshalInfo.InnerArrayHandles = new GCHandle[managedArray2.Length];

        //
        // Iterate over each inner array and pin it.
        //
        IntPtr result;
        for (int row = 0; row < managedArray2.Length; row++)
        {
            // Each row is pinned for the duration of the native call. A jagged array of n rows
            // takes n + 1 handles in total.
            marshalInfo.InnerArrayHandles[row] = GCHandle.Alloc (managedArray2[row], GCHandleType.Pinned);
            marshalInfo.InnerArrayPointers[row] = marshalInfo.InnerArrayHandles[row].AddrOfPinnedObject();
        }

        result = marshalInfo.InnerArrayPointersHandle.AddrOfPinnedObject();
        lock (marshalMap) {
            // The returned address is the map key; Add throws if that address is still registered.
            marshalMap.Add(result , marshalInfo);
        }
        return result;
    }


    public void CleanUpNativeData(IntPtr pNativeData)
    {
        MarshalInfo marshalInfo;
        lock (marshalMap) {
            // The indexer throws KeyNotFoundException for a pointer that was never marshaled here
            // or was already cleaned up.
            marshalInfo = marshalMap[pNativeData];
            marshalMap.Remove(pNativeData);
        }
        // Iterate over the handles and release them.
        for (int i = 0; i < marshalInfo.InnerArrayHandles.Length; i++)
        {
            marshalInfo.InnerArrayHandles[i].Free();
        }

        // Release the handle to the array of addresses.
        marshalInfo.InnerArrayPointersHandle.Free();
    }
    public void CleanUpManagedData(Object managedObj) { }
    /// <summary>
    /// Returns -1 because the marshaled type is a reference type, not a fixed-size value type.
    /// </summary>
    public int GetNativeDataSize () { return -1; }

    public static ICustomMarshaler GetInstance (string cookie)
    {
        // Lazily creates one shared instance; the cookie argument is ignored.
        if (marshaler == null) {
            return marshaler = new ByteArray2Marshaler ();
        }
        return marshaler;
    }
} // End of class ByteArray2Marshaler

//tune delegate
internal delegate int TuningCallbackDelegate (IntPtr xenv, IntPtr cbdata,
				     int wherefrom, IntPtr cbhandle); 
public interface TuningCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle);
}



/// <summary>
/// Holds one callback registration: the function objects, the user handle, the GCHandle pointers
/// created for it, and the channel.
/// </summary>
protected class Callback {
    private Object[] _function = null;
    private Object _handle = null;
    private IntPtr[] _callback = null;
    private IntPtr _channel = IntPtr.Zero;

    internal Callback( Object[] function, Object handle, IntPtr[] callback, IntPtr channel)
    {
	this._function = function;
	this._handle = handle;
	this._callback = callback;
	this._channel = channel;
    }

    internal Object getFunction(int i) { return _function[i]; }

    internal Object getCallback() { return _callback;}

    internal int getNFunctions() { return _function.Length;}

    internal Object getHandle() { return _handle; }

    internal IntPtr getChannel() { return _channel; }

    /// <summary>
    /// Matches by reference on the first function, the handle and the channel, so a registration is
    /// found again only with the same objects it was made with. A null function array never
    /// matches.
    /// </summary>
    internal bool compare(Object function, Object handle, IntPtr channel) {
	return ( (_function != null) && 
		 (_function[0] == function) && 
		 (_handle == handle) && 
		 (_channel == channel) );
    }

    /// <summary>
    /// Each _callback entry is a GCHandle pointer, and every one is freed here. Call this once per
    /// Callback, since a second call would free the same handles again.
    /// </summary>
    internal void cleanGC() {
	if ( _callback != null) { 
	    for (int i = 0; i < _callback.Length; i++) {
		((GCHandle)_callback[i]).Free();
	    }
	}
    }
}

internal delegate int CutCallbackDelegate (IntPtr xenv, IntPtr cbdata,
					 int wherefrom, IntPtr cbhandle,
					 IntPtr useraction);
public interface CutCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom,
		Object cbhandle, ref int useraction);
}

internal delegate int LazyConstraintCallbackDelegate (IntPtr xenv,
						    IntPtr cbdata,
						    int wherefrom,
						    IntPtr cbhandle,
						    IntPtr useraction);
public interface LazyConstraintCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom,
		Object cbhandle, ref int useraction);
}

internal delegate int LPCallbackDelegate (IntPtr xenv, IntPtr cbdata,
				     int wherefrom, IntPtr cbhandle);
public interface LPCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle);
}

internal delegate int MIPCallbackDelegate (IntPtr xenv, IntPtr cbdata,
				     int wherefrom, IntPtr cbhandle);
public interface MIPCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle);
}

internal delegate int MIPInfoCallbackDelegate (IntPtr xenv, IntPtr cbdata,
				     int wherefrom, IntPtr cbhandle);
public interface MIPInfoCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle);
}

internal delegate int NetCallbackDelegate (IntPtr xenv, IntPtr cbdata,
				     int wherefrom, IntPtr cbhandle);
public interface NetCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle);
}

internal delegate int BranchCallbackDelegate (IntPtr xenv, IntPtr cbdata,
                     int wherefrom, IntPtr cbhandle,
                     int brtype, int brset,
                     int nodecnt, int bdcnt, IntPtr nodeest,
                     IntPtr nodebeg, IntPtr xindex, IntPtr lu,
                     IntPtr bd, IntPtr useraction);

/// <summary>
/// This is the managed side of the delegate above: its pointer parameters become arrays and a ref
/// int here. nodeest precedes nodebeg in the delegate but follows bd here, so adapters must match
/// arguments by name, not by position.
/// </summary>
public interface BranchCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle,
		int brtype, int brset,
		int nodecnt, int bdcnt, int[] nodebeg,
		int[] xindex, byte[] lu, double[] bd,
		double[] nodeest, ref int useraction);
}

internal delegate int BranchNoSolCallbackDelegate (IntPtr xenv,
						   IntPtr cbdata,
						   int wherefrom,
						   IntPtr cbhandle,
						   int brtype, int brset,
						   int nodecnt, int bdcnt,
						   IntPtr nodeest,
						   IntPtr nodebeg,
						   IntPtr xindex, IntPtr lu,
						   IntPtr bd,
						   IntPtr useraction);
/// <summary>
/// Same shape as BranchCallbackFunction, which is what lets one class implement both interfaces.
/// </summary>
public interface BranchNoSolCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle,
		int brtype, int brset,
		int nodecnt, int bdcnt, int[] nodebeg,
		int[] xindex, byte[] lu, double[] bd,
		double[] nodeest, ref int useraction);
}

internal delegate int HeuristicCallbackDelegate (IntPtr xenv, IntPtr cbdata,
						 int wherefrom,
						 IntPtr cbhandle,
						 IntPtr objval,
						 IntPtr x, IntPtr checkfeas_p,
						 IntPtr useraction);
public interface HeuristicCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle,
		ref double objval, double[] x, ref int checkfeas_p,
		ref int useraction);
}

/// <summary>
/// objval arrives by value here, unlike in the heuristic delegate, where it comes as a pointer the
/// callback can write through.
/// </summary>
internal delegate int IncumbentCallbackDelegate (IntPtr xenv, IntPtr cbdata,
						 int wherefrom,
						 IntPtr cbhandle,
						 double objval, IntPtr x,
						 IntPtr isfeas_p,
						 IntPtr useraction);
public interface IncumbentCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom, Object cbhandle,
		double objval, double[] x, ref int isfeas_p,
		ref int useraction);
}

/// <summary>
/// Node deletion returns void, so a failure cannot come back as a status.
/// </summary>
internal delegate void DeleteNodeCallbackDelegate (IntPtr xenv, int wherefrom,
						  IntPtr cbhandle,
						  Int64 seqnum, IntPtr handle);
public interface DeleteNodeCallbackFunction {
    void CallIt (IntPtr xenv, int wherefrom, Object cbhandle,
		 Int64 seqnum, Object handle);
}

internal delegate int NodeCallbackDelegate (IntPtr xenv, IntPtr cbdata,
					 int wherefrom, IntPtr cbhandle,
					 IntPtr nodenum, IntPtr useraction);
public interface NodeCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom,
		Object cbhandle, ref long nodenum, ref int useraction);
}

internal delegate int ProfCallbackDelegate (IntPtr xenv, int wherefrom,
				       IntPtr cbhandle);
public interface ProfCallbackFunction {
    int CallIt (IntPtr xenv, int wherefrom, Object cbhandle);
}

internal delegate int UserCutCallbackDelegate (IntPtr xenv, IntPtr cbdata,
					       int wherefrom,
					       IntPtr cbhandle,
					       IntPtr useraction);
public interface UserCutCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom,
		Object cbhandle, ref int useraction);
}

internal delegate int SolveCallbackDelegate (IntPtr xenv, IntPtr cbdata,
					     int wherefrom, IntPtr cbhandle,
					     IntPtr useraction);
public interface SolveCallbackFunction {
    int CallIt (IntPtr xenv, IntPtr cbdata, int wherefrom,
		Object cbhandle, ref int useraction);
}

/// <summary>
/// p2, p3 and p4 arrive as pointers and are presented to the interface as int arrays, with p3
/// jagged.
/// </summary>
internal delegate void OrderHookDelegate (IntPtr env, int p1, IntPtr p2, IntPtr p3, IntPtr p4);
public interface OrderHookFunction {
    int CallIt (IntPtr env, int p1, int[] p2, int[][] p3, int[] p4);
}

}


} // end of namespace
