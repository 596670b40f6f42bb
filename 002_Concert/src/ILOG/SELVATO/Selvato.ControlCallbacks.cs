#region UNCHECKED DECLARATIONS
using System; 
using ILOG.Concert;

#pragma warning disable 109 
namespace ILOG.SELVATO {

  /// <summary>
  ///  The interface for using a modeling language with SELVATO and solving modeling objects. Use this interface if you want to solve MIP problems, solve LP problems, for example, 
  ///  or solve QP or related problems, or solve <tt>SOCP</tt> problems.
  ///  Add the SELVATO callbacks by defining subclasses or implementing one of the selvato callback methods and then using the <see cref="ILOG.SELVATO.Selvato.Use"/> method.
  /// </summary>
  public partial class Selvato : SelvatoModeler, System.IDisposable 
  {
    /// <summary>
    ///  The base class for callbacks that control the branch and cut search of a MIP.
    /// </summary>
    public abstract partial class ControlCallback : Selvato.MIPCallback
    {
      /// <summary>
      ///  This method is used to query the pseudo costs of a given integer variable. This method is only valid in a callback inside a Branch & Cut Search process.
      ///  The pseudo costs are used in determining branching variables.
      /// </summary>
      /// <param name="var"> The variable for which the pseudo cost information is desired.  </param>
      /// <returns> The down pseudo cost.</returns>
      protected virtual double GetDownPseudoCost(ILOG.Concert.INumVar var) { return ((CpxControlCallback)cb).GetDownPseudoCost(GetIndex(var)); }

      /// <summary>
      ///  This method is used to query the pseudo costs of a given integer variable. This method is only valid in a callback inside a Branch & Cut Search process.
      ///  The pseudo costs are used in determining branching variables.
      /// </summary>
      /// <param name="var"> The variable for which the pseudo cost information is desired.  </param>
      /// <returns> The up pseudo cost.</returns>
      protected virtual double GetUpPseudoCost(ILOG.Concert.INumVar var) { return ((CpxControlCallback)cb).GetUpPseudoCost(GetIndex(var)); }

      /// <summary>
      ///  Query the integral feasibility of a given integer variable.
      /// </summary>
      /// <param name="var"> The variable for which the feasibility information is desired.  </param>
      /// <returns> The feasibility status.</returns>
      protected virtual IntegerFeasibilityStatus GetFeasibility(ILOG.Concert.INumVar var)
      { int v = ((CpxControlCallback)cb).GetFeasibility(GetIndex(var));
	// The raw status is used directly as the key into IntegerFeasibilityStatus.map, so map must
	// cover every value the callback can return.
	return IntegerFeasibilityStatus.map[v]; }

      /// <summary>
      ///  Query the integral feasibility of
      ///  all variables passed in.
      /// </summary>
      /// <param name="var"> The variables for which the feasibility information is desired.  </param>
      /// <returns> The feasibility status.</returns>
      protected virtual IntegerFeasibilityStatus[] GetFeasibilities(ILOG.Concert.INumVar[] var) { return GetFeasibilities(var, 0, var.Length); }
      /// <summary>
      /// Covers the slice var[start] through var[start + num - 1]; result[i] belongs to var[start +
      /// i]. start + num beyond var.Length throws IndexOutOfRangeException. num of 0 returns an
      /// empty array.
      /// </summary>
      protected virtual IntegerFeasibilityStatus[] GetFeasibilities(ILOG.Concert.INumVar[] var, int start, int num) { 
        int[] index = new int[num];
        // All variables are translated to solver indices first, so the solver is queried once for
        // the whole slice and not once per variable.
        for (int i = 0; i < num; i++) index[i] = GetIndex(var[i + start]);
	int[] status = new int[num];
        ((CpxControlCallback)cb).GetFeasibilities(status, index);
	IntegerFeasibilityStatus[] result = new IntegerFeasibilityStatus[num];
	// Each raw status must be a key that IntegerFeasibilityStatus.map covers.
	for (int i = 0; i < num; i++) result[i] = IntegerFeasibilityStatus.map[status[i]];
	return result;
      }

      /// <summary>
      ///  This method is used to query the feasibility of a given SOS1 constraint. This method is only valid in a callback inside a Branch & Cut Search process.
      /// </summary>
      /// <param name="sos"> The SOS1 for which the feasibility information is desired.  </param>
      /// <returns> The feasibility status.</returns>
      protected virtual IntegerFeasibilityStatus GetSOSFeasibility(ILOG.Concert.ISOS1 sos) {
	int s =  ((CpxControlCallback)cb).GetSOSFeasibility(GetIndex(sos));
        // Only a raw result of exactly 1 counts as Feasible. Every other value reads as
        // Infeasible, so this method never returns any other status.
        return (s == 1 ? IntegerFeasibilityStatus.Feasible : IntegerFeasibilityStatus.Infeasible);
      }

      /// <summary>
      ///  This method is used to query the feasibility of a given SOS2 constraint. This method is only valid in a callback inside a Branch & Cut Search process.
      /// </summary>
      /// <param name="sos"> The SOS2 for which the feasibility information is desired.  </param>
      /// <returns> The feasibility status.</returns>
      protected virtual IntegerFeasibilityStatus GetSOSFeasibility(ILOG.Concert.ISOS2 sos) {
	int s =  ((CpxControlCallback)cb).GetSOSFeasibility(GetIndex(sos));
        // Same mapping as the SOS1 overload: only 1 means Feasible, anything else is Infeasible.
        return (s == 1 ? IntegerFeasibilityStatus.Feasible : IntegerFeasibilityStatus.Infeasible);
      }

      /// <summary>
      ///  This method is used to get node data that had been saved in the node data structure. 
      /// </summary>
      /// <returns> The user data of the node currently being processed; null if no user data has been stored at the currently processed node.</returns>
      protected virtual object GetNodeData() {
	// Null means nothing has been stored at this node, so stored data should itself never be null.
	return ((CpxControlCallback)cb).GetNodeData(); 
      }

      /// <summary>
      ///  This method is used to store node data in the node data structure.
      /// </summary>
      /// <param name="data"> The data to be stored in association with the currently processed node.   </param>
      /// <returns> The user data previously stored at the currently processed node, null if no user data had been stored.</returns>
      protected virtual object SetNodeData(object data) {
	// Returns whatever was stored before, or null if nothing was, so a caller can swap data and
	// still dispose of the old object.
	return ((CpxControlCallback)cb).SetNodeData(data); 
      }
    } // class Selvato.ControlCallback

    /// <summary>
    ///  The different ways in which selvato may manage an added cut.
    /// </summary>
    public class CutManagement {
      /// <summary>
      ///  Provide a cut as a hard constraint.
      /// </summary>
      public const int UseCutForce = 0;
      /// <summary>
      ///  Provide a cut that can be purged.
      /// </summary>
      public const int UseCutPurge = 1;
      /// <summary>
      ///  Provide a cut that might be filtered.
      /// </summary>
      public const int UseCutFilter = 2;
    } // class Selvato.CutManagement

    /// <summary>
    ///  The base class for using a lazy constraint callback. Subclass this callback and use the <see cref="ILOG.SELVATO.Selvato.LazyConstraintCallback"/> method to add the lazy constraint callback to a selvato problem. The virtual method main describes what
    ///  the callback should do. The default action is to do nothing.
    /// </summary>
    public abstract class LazyConstraintCallback : Selvato.ControlCallback 
    {
      /// <summary>
      ///  Add a constraint to the active constraint set. The constraint is added with <see cref="ILOG.SELVATO.Selvato.CutManagement.UseCutForce"/>.
      /// </summary>
      /// <param name="cut"> The constraint to add to the active constraint set.   </param>
      /// <returns> Returns the constraint that has been added.</returns>
      protected virtual ILOG.Concert.IRange Add(ILOG.Concert.IRange cut) { return ((CpxCutCallback)cb).AddCut(cut, Selvato.CutManagement.UseCutForce); }

      /// <summary>
      ///  Add a constraint to the active constraint set.
      /// </summary>
      /// <param name="cut"> The constraint to add to the active constraint set.   </param>
      /// <param name="cutmanagement"> how selvato is to consider this constraint (See <see cref="ILOG.SELVATO.Selvato.CutManagement"/>).   </param>
      /// <returns> Returns the constraint that has been added.</returns>
      protected virtual ILOG.Concert.IRange Add(ILOG.Concert.IRange cut, int cutmanagement) { return ((CpxCutCallback)cb).AddCut(cut, cutmanagement); }
      /// <summary>
      /// Unlike Add, this takes no cut-management argument.
      /// </summary>
      protected virtual ILOG.Concert.IRange AddLocal(ILOG.Concert.IRange cut) { return ((CpxCutCallback)cb).AddLocalCut(cut); }

      // Tells whether the current node being processed should be considered
      // "unbounded".
      protected virtual bool IsUnboundedNode() { return ((CpxMIPCallback)cb).WhereFrom() == 116;}

      // Find the source for this (the current) solution.
      // Unrecognized values are reported as 117.
      internal virtual int GetSolutionSource() {
	// Collapses the raw source into one of four values. Any value not listed comes back as 117, so
	// a caller cannot tell an unlisted source from a genuine 117. A new source needs its own case
	// here, or it reads as 117.
	int status = ((CpxCutCallback)cb).GetSource();
	switch (status) {
	case 111: return 111;
	case 117: return 117;
	case 118: return 118;
	case 119: return 119;
	default:  return 117;
	}
      }

      /// <summary>
      /// Nothing is cached; each read calls back into the solver through GetSolutionSource.
      /// </summary>
      protected int Source { get { return GetSolutionSource(); } }

      /// <summary>
      ///  Constructor
      /// </summary>
      protected internal LazyConstraintCallback()
      { cb = new CpxCutCallback(this, true);}
    } // class Selvato.LazyConstraintCallback

    /// <summary>
    ///  The base class for user cut callbacks. Subclass this callback and use the <see cref="ILOG.SELVATO.Selvato.UserCutCallback"/> method to add the user cut callback to a selvato problem. The virtual method main describes what
    ///  the callback should do. The default action is to do nothing.
    /// </summary>
    public abstract class UserCutCallback : Selvato.ControlCallback 
    {
      /// <summary>
      ///  Add a constraint to the active constraint set.
      /// </summary>
      /// <param name="cut"> The constraint to add to the active constraint set.   </param>
      /// <param name="cutmanagement"> how selvato is to consider this constraint (See <see cref="ILOG.SELVATO.Selvato.CutManagement"/>).   </param>
      /// <returns> Returns the constraint that has been added.</returns>
      protected virtual ILOG.Concert.IRange Add(ILOG.Concert.IRange cut, int cutmanagement) { return ((CpxCutCallback)cb).AddCut(cut, cutmanagement); }
      /// <summary>
      /// Unlike Add, this takes no cut-management argument.
      /// </summary>
      protected virtual ILOG.Concert.IRange AddLocal(ILOG.Concert.IRange cut) { return ((CpxCutCallback)cb).AddLocalCut(cut); }

      /// <summary>
      ///  Detect whether the algorithm has completed the cut loop.
      /// </summary>
      /// <returns> True if the cut loop has been completed; false otherwise.</returns>
      protected virtual bool IsAfterCutLoop() { return ((CpxMIPCallback)cb).WhereFrom() == 114;}

      /// <summary>
      ///  Abort the cut loop.
      /// </summary>
      protected virtual void AbortCutLoop() { ((CpxCutCallback)cb).SetUserAction(3); }

      /// <summary>
      ///  Constructor
      /// </summary>
      protected internal UserCutCallback()
      { cb = new CpxCutCallback(this, false);}
    } // class Selvato.UserCutCallback

    /// <summary>
    ///  This callback returns information that selvato has collected about probing a MIP.
    ///  This callback is not aborting, which means you cannot stop the search process from it.
    /// </summary>
    public abstract class ProbingInfoCallback : Selvato.MIPInfoCallback 
    {
      /// <summary>
      ///  Constructor
      /// </summary>
      protected internal ProbingInfoCallback()
        {  cb = new CpxProbingInfoCallback(this); }

      /// <summary>
      ///  Get the current probing phase.
      /// </summary>
      protected virtual int GetPhase() { return ((CpxProbingInfoCallback)cb).GetPhase(); }


      /// <summary>
      ///  Get the progress of probing.
      /// </summary>
      protected virtual double GetProgress() { return ((CpxProbingInfoCallback)cb).GetProgress(); }
    } // class Selvato.ProbingInfoCallback

    /// <summary>
    ///  This callback returns information that selvato has collected about probing a MIP.
    ///  This callback is aborting, which means you can stop the search process from it.
    /// </summary>
    public abstract class ProbingCallback : Selvato.MIPCallback 
    {
      /// <summary>
      ///  Constructor
      /// </summary>
      protected internal ProbingCallback()
        {  cb = new CpxProbingCallback(this); }

      /// <summary>
      ///  Get the current probing phase.
      /// </summary>
      protected virtual int GetPhase() { return ((CpxProbingCallback)cb).GetPhase(); }


      /// <summary>
      ///  Get the progress of probing.
      /// </summary>
      protected virtual double GetProgress() { return ((CpxProbingCallback)cb).GetProgress(); }
    } // class Selvato.ProbingCallback

    /// <summary>
    ///  This callback returns information that selvato has collected about fractional cuts inside a B&amp;C.
    ///  This callback is not aborting, which means you cannot stop the search process from it.
    /// </summary>
    public abstract class FractionalCutInfoCallback : Selvato.MIPInfoCallback 
    {
      /// <summary>
      ///  Constructor
      /// </summary>
      protected internal FractionalCutInfoCallback()
        {  cb = new CpxFractionalCutInfoCallback(this); }

      /// <summary>
      ///  Get the progress of fractional cut generation.
      /// </summary>
      protected virtual double GetProgress() { return ((CpxFractionalCutInfoCallback)cb).GetProgress(); }
    } // class Selvato.FractionalCutInfoCallback

    /// <summary>
    ///  This callback returns information that selvato has collected about fractional cuts inside a B&amp;C.
    ///  This callback is aborting, which means you can stop the search process from it.
    /// </summary>
    public abstract class FractionalCutCallback : Selvato.MIPCallback 
    {
      /// <summary>
      ///  Constructor
      /// </summary>
      protected internal FractionalCutCallback()
        {  cb = new CpxFractionalCutCallback(this); }

      /// <summary>
      ///  Get the progress of fractional cut generation.
      /// </summary>
      protected virtual double GetProgress() { return ((CpxFractionalCutCallback)cb).GetProgress(); }
    } // class Selvato.FractionalCutCallback

    /// <summary>
    ///  This callback returns information that selvato has collected about flow cover or mixed integer rounding cuts inside a B&amp;C.
    ///  This callback is not aborting, which means you cannot stop the search process from it.
    /// </summary>
    public abstract class FlowMIRCutInfoCallback : Selvato.MIPInfoCallback 
    {
      /// <summary>
      ///  Constructor
      /// </summary>
      protected internal FlowMIRCutInfoCallback()
        {  cb = new CpxFlowMIRCutInfoCallback(this); }

      /// <summary>
      ///  Get the progress of flow cover and mixed integer rounding cut generation.
      /// </summary>
      protected virtual double GetProgress() { return ((CpxFlowMIRCutInfoCallback)cb).GetProgress(); }
    } // class Selvato.FlowMIRCutInfoCallback

    /// <summary>
    ///  This callback returns information that selvato has collected about flow cover or mixed integer rounding cuts inside a B&amp;C.
    ///  This callback is aborting, which means you can stop the search process from it.
    /// </summary>
    public abstract class FlowMIRCutCallback : Selvato.MIPCallback 
    {
      /// <summary>
      ///  Constructor
      /// </summary>
      protected internal FlowMIRCutCallback()
        {  cb = new CpxFlowMIRCutCallback(this); }

      /// <summary>
      ///  Get the progress of flow cover and mixed integer rounding cut generation.
      /// </summary>
      protected virtual double GetProgress() { return ((CpxFlowMIRCutCallback)cb).GetProgress(); }
    } // class Selvato.FlowMIRCutCallback

    /// <summary>
    ///  This callback returns information that selvato has collected about disjunctive cuts inside a B&amp;C.
    ///  This callback is not aborting, which means you cannot stop the search process from it.
    /// </summary>
    public abstract class DisjunctiveCutInfoCallback : Selvato.MIPInfoCallback 
    {
      /// <summary>
      ///  Constructor
      /// </summary>
      protected internal DisjunctiveCutInfoCallback()
        {  cb = new CpxDisjunctiveCutInfoCallback(this); }

      /// <summary>
      ///  Get the progress of disjunctive cut generation.
      /// </summary>
      protected virtual double GetProgress() { return ((CpxDisjunctiveCutInfoCallback)cb).GetProgress(); }
    } // class Selvato.DisjunctiveCutInfoCallback

    /// <summary>
    ///  This callback returns information that selvato has collected about disjunctive cuts inside a B&amp;C.
    ///  This callback is aborting, which means you can stop the search process from it.
    /// </summary>
    public abstract class DisjunctiveCutCallback : Selvato.MIPCallback 
    {
      /// <summary>
      ///  Constructor
      /// </summary>
      protected internal DisjunctiveCutCallback()
        {  cb = new CpxDisjunctiveCutCallback(this); }

      /// <summary>
      ///  Get the progress of disjunctive cut generation.
      /// </summary>
      protected virtual double GetProgress() { return ((CpxDisjunctiveCutCallback)cb).GetProgress(); }
    } // class Selvato.DisjunctiveCutCallback 

    /// <summary>
    ///  Identifies a node of the search tree.
    /// </summary>
    public class NodeId {
      /// <summary>
      /// The 64-bit handle that the ById calls pass back to the solver.
      /// </summary>
      internal long  _id;
      /// <summary>
      /// Internal, so only this assembly can create node handles.
      /// </summary>
      internal NodeId(long id) { _id = id; }
      public override bool Equals(Object obj) {
        // Two NodeId objects are equal exactly when they wrap the same 64-bit id, whichever call
        // created them. Null or any other type compares unequal.
        return obj is Selvato.NodeId && _id == ((Selvato.NodeId)obj)._id;
      }
      /// <summary>
      /// Folds the 64-bit id into an int by XOR-ing its high half into its low half, then keeping
      /// the low 32 bits. The ulong cast makes the shift fill with zeros, so a negative id does not
      /// smear its sign bit. For example, id 0x1_0000_0002 gives 0x1_0000_0002 ^ 0x1 =
      /// 0x1_0000_0003, which becomes 3. Id -1 gives 0xFFFFFFFF_00000000, which becomes 0. Equal
      /// ids always hash alike, as Equals requires.
      /// </summary>
      public override int GetHashCode() { return (int)(_id ^ (long)(((ulong)_id) >> 32)); }
      /// <summary>
      /// Id 42, for example, prints as "Node42".
      /// </summary>
      public override string ToString() { return "Node" + _id; }
    }
    /// <summary>
    /// There are two ways to address a node. The long overloads pass their number straight through,
    /// and the NodeId overloads pass the wrapped _id to the ById calls. GetNodeId turns the first
    /// into the second.
    /// </summary>
    public abstract class NodeCallback : Selvato.MIPCallback {
      // Constructor
      protected internal NodeCallback()
      { cb =  new CpxNodeCallback(this);}

      /// <summary>
      /// Each call creates a new NodeId object, so compare results with Equals, never with ==.
      /// </summary>
      protected virtual NodeId GetNodeId(long node) 
        { return new NodeId(((CpxNodeCallback)cb).GetNodeId(node)); }

      protected virtual double GetObjValue(long node) 
	{ return ((CpxNodeCallback)cb).GetObjValue(node); }

      protected virtual double GetEstimatedObjValue(long node) 
	{ return ((CpxNodeCallback)cb).GetEstimatedObjValue(node); }

      protected virtual int GetDepth(long node) 
	{ return ((CpxNodeCallback)cb).GetDepth(node); }

      protected virtual double GetInfeasibilitySum(long node) 
	{ return ((CpxNodeCallback)cb).GetInfeasibilitySum(node); }

      protected virtual int GetNinfeasibilities(long node) 
	{ return ((CpxNodeCallback)cb).GetNinfeasibilities(node); }

      protected virtual void SelectNode(long node) 
	{ ((CpxNodeCallback)cb).SelectNode(node); }

      protected virtual ILOG.Concert.INumVar GetBranchVar(long node) 
	{ return ((CpxNodeCallback)cb).GetBranchVar(node); }

      protected virtual Object GetNodeData(long node) 
	{ return ((CpxNodeCallback)cb).GetNodeData(node); }

      protected virtual Object SetNodeData(long node, Object data) 
	{ return ((CpxNodeCallback)cb).SetNodeData(node, data); }

      /// <summary>
      /// The int form goes through SelvatoI.TruncateLong; use GetNodeNumber64 when the node number
      /// may exceed the Int32 range.
      /// </summary>
      protected virtual int GetNodeNumber(NodeId nodeid) 
	{ return SelvatoI.TruncateLong(GetNodeNumber64(nodeid)); }
      /// <summary>
      /// A null nodeid throws NullReferenceException when _id is read.
      /// </summary>
      protected virtual long GetNodeNumber64(NodeId nodeid) 
	{ return ((CpxNodeCallback)cb).GetNodeNumber(nodeid._id); }

      protected virtual double GetObjValue(NodeId node) 
	{ return ((CpxNodeCallback)cb).GetObjValueById(node._id); }

      protected virtual double GetEstimatedObjValue(NodeId node) 
	{ return ((CpxNodeCallback)cb).GetEstimatedObjValueById(node._id); }

      protected virtual int GetDepth(NodeId node) 
	{ return ((CpxNodeCallback)cb).GetDepthById(node._id); }

      protected virtual double GetInfeasibilitySum(NodeId node) 
	{ return ((CpxNodeCallback)cb).GetInfeasibilitySumById(node._id); }

      protected virtual int GetNinfeasibilities(NodeId node) 
	{ return ((CpxNodeCallback)cb).GetNinfeasibilitiesById(node._id); }

      protected virtual void SelectNode(NodeId node) 
	{ ((CpxNodeCallback)cb).SelectNodeById(node._id); }

      protected virtual ILOG.Concert.INumVar GetBranchVar(NodeId node) 
	{ return ((CpxNodeCallback)cb).GetBranchVarById(node._id); }

      protected virtual Object GetNodeData(NodeId node) 
	{ return ((CpxNodeCallback)cb).GetNodeDataById(node._id); }
    } // class Selvato.NodeCallback

    /// <summary>
    ///  A weak enumeration class: BranchType.BranchOnVariable means that a variable has to be branched
    /// </summary>
    public class BranchType {
      internal int _type;
      internal BranchType(int type) { _type = type; }
      public override bool Equals(Object obj) {
        return obj is Selvato.BranchType && _type == ((Selvato.BranchType)obj)._type;
      }
      /// <summary>
      /// The code itself is the hash, which stays consistent with Equals.
      /// </summary>
      public override int GetHashCode() { return _type; }
      /// <summary>
      /// Any code other than 49, 50 or 65 prints as BranchOnVariable. This applies to instances
      /// built through the internal constructor rather than the singletons, which override
      /// ToString.
      /// </summary>
      public override string ToString() { return _type == 49 ? "BranchOnSOS1"
                                                : _type == 50 ? "BranchOnSOS2"
                                                : _type == 65 ? "BranchOnAny"
                                                : "BranchOnVariable"; }
      /// <summary>
      /// Equals compares codes, not references. Any BranchType carrying code 48 equals this
      /// singleton, while == compares references and can miss it.
      /// </summary>
      public static readonly BranchType BranchOnVariable = new _BranchOnVariable( );
      private class _BranchOnVariable : BranchType {
        internal _BranchOnVariable() : base(48) { }
        public override string ToString() { return "BranchOnVariable"; }
      }
      
      public static readonly BranchType BranchOnAny = new _BranchOnAny();
      private class _BranchOnAny : BranchType {
        internal _BranchOnAny() : base(65) { }
        public override string ToString() { return "BranchOnAny"; }
      }

      public static readonly BranchType BranchOnSOS1 = new _BranchOnSOS1();
      private class _BranchOnSOS1 : BranchType {
        internal _BranchOnSOS1() : base(49) { }
        public override string ToString() { return "BranchOnSOS1"; }
      }

      public static readonly BranchType BranchOnSOS2 = new _BranchOnSOS2();
      private class _BranchOnSOS2 : BranchType {
        internal _BranchOnSOS2() : base(50) { }
        public override string ToString() { return "BranchOnSOS2"; }
      }
    }

    /// <summary>
    ///  The base class for using a branch callback. Subclass this base class and use the <see cref="ILOG.SELVATO.Selvato.BranchCallback"/>  method to add the callback to the selvato object.
    ///  The virtual method main() describes what the callback should do. The default action is to do nothing.
    /// </summary>
    public abstract class BranchCallback : Selvato.ControlCallback 
    {
      /// <summary>
      /// Each subclass constructor installs in cb the adapter that its own methods cast to. The
      /// inherited ControlCallback methods cast the same cb to CpxControlCallback, so the adapter
      /// must be that type too, or every inherited query throws InvalidCastException.
      /// </summary>
      protected internal BranchCallback()
      { cb = new CpxBranchCallback(this);}

      /// <summary> Computes number of branches. </summary>
      /// <returns> number of branches (0 if no branches are available). </returns>
      protected virtual int GetNbranches() { return ((CpxBranchCallback)cb).GetNbranches(); }

      /// <summary> Get branch type </summary>
      /// <returns> Returns the branch type. </returns>
      protected virtual BranchType GetBranchType() { return ((CpxBranchCallback)cb).GetBranchType(); }

      /// <summary>
      /// Getter for branching variables.  (Useful only for
      /// <code>BranchOnVariable/BranchOnAny</code> types).
      /// </summary>
      /// <param name="vars"> array of variables to be branched. </param>
      /// <param name="bounds"> values with which to compare. </param>
      /// <param name="dirs"> directions in which to branch. </param>
      /// <returns> objective estimates. </returns>
      protected virtual double[] GetBranches(ILOG.Concert.INumVar[][] vars, double[][] bounds, BranchDirection[][] dirs) {
        return ((CpxBranchCallback)cb).GetBranches(vars, bounds, dirs);
      }

      /// <summary>
      /// Getter for branching constraints.
      /// </summary>
      /// <param name="cuts"> array of constraints to be branching </param>
      /// <returns> objective estimates. </returns>
      protected virtual double[] GetBranches(ILOG.Concert.IRange[][] cuts) {
        return ((CpxBranchCallback)cb).GetBranches(cuts);
      }

      /// <summary>
      /// Predicate for integral feasibility.
      /// </summary>
      /// <returns> true if current solution is integer-feasible. </returns>
      protected virtual bool IsIntegerFeasible() {
        return ((CpxBranchCallback)cb).IsIntegerFeasible();
      }

      /// <summary>
      /// Create a child node in which the provided variables are
      /// bounded as specified.
      /// </summary>
      /// <param name="vars"> Variables to be constrained. </param>
      /// <param name="bounds"> Bounds to apply. </param>
      /// <param name="dirs"> Direction for bounds. </param>
      /// <param name="objestimate"> Estimate (on either child). </param>
      /// <returns> Handle to an active node. </returns>
      ///  
      protected virtual NodeId MakeBranch(ILOG.Concert.INumVar[] vars, double[] bounds,
                                    BranchDirection[] dirs, double objestimate) {
         // This overload attaches no user data to the new node.
         return ((CpxBranchCallback)cb).MakeBranch(vars, bounds, dirs, objestimate, null);
      }

      /// <summary>
      /// Create a child node from one of the branches selvato would have created.
      /// </summary>
      /// <param name="i"> Index of parent's arrays from which this branch should be generated. </param>
      /// <param name="data"> Data to be associated with the new node. </param>
      /// <returns> Handle to an active node. </returns>
      ///    
      protected virtual NodeId MakeBranch(int i, Object data) {
        // i selects one of the branches this callback reports, counted by GetNbranches and listed
        // by GetBranches.
        return ((CpxBranchCallback)cb).MakeBranch(i, data);
      }

      /// <summary>
      /// Create a child node in which the provided variables are
      /// bounded as specified, with user data.
      /// </summary>
      /// <param name="vars"> Variables to be constrained. </param>
      /// <param name="bounds"> Bounds to apply. </param>
      /// <param name="dirs"> Direction for bounds. </param>
      /// <param name="objestimate"> Estimate (on either child). </param>
      /// <param name="data"> Data to be associated with the new node. </param>
      /// <returns> Handle to an active node. </returns>
      ///    
      protected virtual NodeId MakeBranch(ILOG.Concert.INumVar[] vars, double[] bounds, BranchDirection[] dirs,
                             double objestimate, Object data) {
         return ((CpxBranchCallback)cb).MakeBranch(vars, bounds, dirs, objestimate, data);
      }
      
      /// <summary>
      /// Single variable branch.
      /// </summary>
      /// <param name="var"> Variable to be constrained. </param>
      /// <param name="bound"> Bound to apply. </param>
      /// <param name="dir"> Direction for bound. </param>
      /// <param name="objestimate"> Estimate (on either child). </param>
      /// <returns> Handle to an active node. </returns>
      ///  
      protected virtual NodeId MakeBranch(ILOG.Concert.INumVar var, double bound, BranchDirection dir,
                                    double objestimate) {
         // This overload attaches no user data to the new node.
         return ((CpxBranchCallback)cb).MakeBranch(var, bound, dir, objestimate, null);
      }

      /// <summary>
      /// Single variable branch with user data.
      /// </summary>
      /// <param name="var"> Variable to be constrained. </param>
      /// <param name="bound"> Bound to apply. </param>
      /// <param name="dir"> Direction for bound. </param>
      /// <param name="objestimate"> Estimate (on either child). </param>
      /// <param name="data"> Data to be associated with the new node. </param>
      /// <returns> Handle to an active node. </returns>
      ///    
      protected virtual NodeId MakeBranch(ILOG.Concert.INumVar var, double bound, BranchDirection dir,
                             double objestimate, Object data) {
         return ((CpxBranchCallback)cb).MakeBranch(var, bound, dir, objestimate, data);
      }

      /// <summary>
      /// Branch on a list of constraints.
      /// </summary>
      /// <param name="cuts"> Constraints on which to branch. </param>
      /// <param name="objestimate"> Estimate (on either child). </param>
      /// <returns> Handle to an active node. </returns>
      ///   
      protected virtual NodeId MakeBranch(ILOG.Concert.IRange[] cuts, double objestimate) {
         // This overload attaches no user data to the new node.
         return ((CpxBranchCallback)cb).MakeBranch(cuts, objestimate, null);
      }

      /// <summary>
      /// Branch on a list of constraints with user data.
      /// </summary>
      /// <param name="cuts"> Constraints on which to branch. </param>
      /// <param name="objestimate"> Estimate (on either child). </param>
      /// <param name="data"> Data to be associated with the new node. </param>
      /// <returns> Handle to an active node. </returns>
      ///    
      protected virtual NodeId MakeBranch(ILOG.Concert.IRange[] cuts, double objestimate, Object data) {
         return ((CpxBranchCallback)cb).MakeBranch(cuts, objestimate, data);
      }

      /// <summary>
      /// Branch on one constraint.
      /// </summary>
      /// <param name="rng"> Constraint on which to branch. </param>
      /// <param name="objestimate"> Estimate (on both branches). </param>
      /// <returns> Handle to an active node. </returns>
      ///   
      protected virtual NodeId MakeBranch(ILOG.Concert.IRange rng, double objestimate) {
         // This overload attaches no user data to the new node.
         return ((CpxBranchCallback)cb).MakeBranch(rng, objestimate, null);
      }

      /// <summary>
      /// Branch on one constraint with user data.
      /// </summary>
      /// <param name="rng"> Constraint on which to branch. </param>
      /// <param name="objestimate"> Estimate (on either child). </param>
      /// <param name="data"> Data to be associated with the new node. </param>
      /// <returns> Handle to an active node. </returns>
      ///    
      protected virtual NodeId MakeBranch(ILOG.Concert.IRange rng, double objestimate, Object data) {
         return ((CpxBranchCallback)cb).MakeBranch(rng, objestimate, data);
      }

      /// <summary>
      /// Prune the current node.
      /// </summary>
      protected virtual void Prune() {
	((CpxBranchCallback)cb).Prune(); 
      }
    } // class Selvato.BranchCallback
    
    /// <summary>
    ///  The base class for using a MIP heuristic callback. 
    /// </summary>
    public abstract class HeuristicCallback : Selvato.ControlCallback 
    {
      protected internal HeuristicCallback()
      { cb = new CpxHeuristicCallback(this);}

      /// <summary>
      /// Set bounds for the purpose of solving a MIP heuristic.
      /// </summary>
      /// <param name="var"> Variable to be tightened. </param>
      /// <param name="lb"> Lower bound value. </param>
      /// <param name="ub"> Upper bound value. </param>
      ///  
      protected virtual void SetBounds(ILOG.Concert.INumVar var, double lb, double ub) {
	((CpxHeuristicCallback)cb).SetBounds(var, lb, ub); 
      }

      /// <summary>
      /// Set bounds for the purpose of solving a MIP heuristic.
      /// </summary>
      /// <param name="var"> Variables to be tightened. </param>
      /// <param name="lb"> Lower bound values. </param>
      /// <param name="ub"> Upper bound values. </param>
      ///  
      protected virtual void SetBounds(ILOG.Concert.INumVar[] var, double[] lb, double[] ub) {
        // The whole array is used, so lb and ub must hold at least var.Length entries.
        SetBounds(var, lb, ub, 0, var.Length);
      }

      /// <summary>
      /// Set bounds for the purpose of solving a MIP heuristic.
      /// </summary>
      /// <param name="var"> Variables to be tightened. </param>
      /// <param name="lb"> Lower bound values. </param>
      /// <param name="ub"> Upper bound values. </param>
      /// <param name="start"> first position in the array. </param>
      /// <param name="num"> number of entries to use. </param>
      ///  
      protected virtual void SetBounds(ILOG.Concert.INumVar[] var, double[] lb, double[] ub, int start, int num) {
         ((CpxHeuristicCallback)cb).SetBounds(var, lb, ub, start, num);
      }

      /// <summary>
      /// Optimize the sub-problem defined by the bound changes passed with 
      /// <see cref="ILOG.SELVATO.Selvato.HeuristicCallback.SetBounds(ILOG.Concert.INumVar, double, double)"/>.
      /// </summary>
      /// <param name="alg"> Optimize with which algorithm. </param>
      /// <returns> True if the sub-problem has a feasible solution. </returns>
      ///  
      protected virtual bool Solve(int alg) {
        ((CpxHeuristicCallback)cb).SolveAlg(alg);
	// The status is read only after SolveAlg returns, so it describes the sub-problem just solved.
	// Reordering these two lines would report the previous solve.
	Status status = GetStatus();
	// Only Feasible or Optimal count as success; every other status, including errors, yields
	// false.
	return (status == Selvato.Status.Feasible || status == Selvato.Status.Optimal);
      }

      /// <summary>
      /// Optimize the sub-problem defined by the bound changes passed with 
      /// <see cref="ILOG.SELVATO.Selvato.HeuristicCallback.SetBounds(ILOG.Concert.INumVar, double, double)"/>.
      /// </summary>
      /// <returns> true if the sub-problem has a feasible solution </returns>
      ///    
      protected virtual bool Solve() {
        // The parameterless Solve always uses algorithm code 2. Changing it changes every caller
        // that omits the algorithm.
        return Solve(2);
      }

      /// <summary>
      /// Status after solving the sub-problem defined by the bound changes.
      /// </summary>
      ///  
      protected virtual Status GetStatus() {
        // The status combines the raw solver status with the primal and dual feasibility flags,
        // all read fresh on each call.
        return MakeStatus(((CpxHeuristicCallback)cb).GetSelvatoStatus(),
                          ((CpxHeuristicCallback)cb).IsPfeas(), ((CpxHeuristicCallback)cb).IsDfeas());
      }

      /// <summary>
      /// Selvato status after solving the sub-problem defined by the bound changes.
      /// </summary>
      ///  
      protected virtual SelvatoStatus GetSelvatoStatus() {
        return SelvatoStatus.GetStatus(((CpxHeuristicCallback)cb).GetSelvatoStatus());
      }

      /// <summary>
      /// Tests whether the solution of the sub-problem is dual feasible.
      /// </summary>
      ///  
      public virtual bool IsDualFeasible() {
        return ((CpxHeuristicCallback)cb).IsDfeas();
      }

      /// <summary>
      /// Tests whether the solution of the sub-problem is primal feasible.
      /// </summary>
      ///  
      public virtual bool IsPrimalFeasible() {
        return ((CpxHeuristicCallback)cb).IsPfeas();
      }

      /// <summary>
      /// Set variables in the model to specific values as a candidate solution.
      /// </summary>
      /// <param name="vars"> Variables to be set. </param>
      /// <param name="vals"> Values to which to set the variables. </param>
      /// <param name="start"> first position in the array. </param>
      /// <param name="num"> number of entries to use. </param>
      ///   
      protected virtual void SetSolution(ILOG.Concert.INumVar[] vars, double[] vals, 
				int start, int num) {
	((CpxHeuristicCallback)cb).SetSolution(vars, vals, start, num); 
      }

      /// <summary>
      /// Set variables in the model to specific values as a candidate solution.
      /// </summary>
      /// <param name="vars"> Variables to be set. </param>
      /// <param name="vals"> Values to which to set the variables. </param>
      ///  
      protected virtual void SetSolution(ILOG.Concert.INumVar[] vars, double[] vals) {
        // The whole array is used, so vals must hold at least vars.Length entries.
        SetSolution(vars, vals, 0, vars.Length);
      }


      /// <summary>
      /// Set variables in the model to specific values as a candidate solution.
      /// </summary>
      /// <param name="vars"> Variables to be set. </param>
      /// <param name="vals"> Values to which to set the variables. </param>
      /// <param name="start"> first position in the array. </param>
      /// <param name="num"> number of entries to use. </param>
      /// <param name="obj"> Objective value of the solution. </param>
      ///     
      protected virtual void SetSolution(ILOG.Concert.INumVar[] vars, double[] vals, int start, int num, double obj) {
	((CpxHeuristicCallback)cb).SetSolution(vars, vals, start, num, obj); 
      }

      /// <summary>
      /// Set variables in the model to specific values as a candidate solution.
      /// </summary>
      /// <param name="vars"> Variables to be set. </param>
      /// <param name="vals"> Values to which to set the variables. </param>
      /// <param name="obj"> Objective value of the solution. </param>
      ///   
      protected virtual void SetSolution(ILOG.Concert.INumVar[] vars, double[] vals, double obj) {
        // The whole array is used, so vals must hold at least vars.Length entries.
        SetSolution(vars, vals, 0, vars.Length, obj);
      }
    } // class Selvato.HeuristicCallback

    /// <summary>
    ///  The base class for using a tuning callback. 
    /// </summary>
    public abstract class TuningCallback : Selvato.Callback 
    {
      /// <summary>
      /// Derives from Callback and not from MIPCallback, so none of the MIP queries are available
      /// here.
      /// </summary>
      protected internal TuningCallback()
      { cb = new CpxTuningCallback(this);}

      /// <summary>
      /// Return the progress of the entire parameter tuning process 
      /// as a value in [0,1].
      /// </summary>
      /// <returns> Returns the progress value. </returns>
      protected virtual double GetProgress() { return ((CpxTuningCallback)cb).GetProgress(); }
    } // class Selvato.TuningCallback

    /// <summary>
    ///  Thrown if an object unknown to selvato is passed to a selvato method.
    /// </summary>
    public class UnknownObjectException : CpxException 
    {
      internal Object _obj;
      /// <summary>
      /// Error code -2 sets this apart from the unsupported-object case (-3) and the quadratic case
      /// (-4).
      /// </summary>
      public UnknownObjectException(Object obj)
        : base(-2, "SELVATO Error: object is unknown to IloSelvato") {
        // Keeps the rejected object so a handler can find out which one was refused.
        _obj = obj;
      }

      /// <summary>
      ///  Returns the unknown object.
      /// </summary>
      /// <returns> Object which is unknown to selvato. </returns>
      /// 
      public virtual Object GetObject() { return _obj; }
    } // class Selvato.UnknownObjectException

    /// <summary>
    ///  Thrown if an unsupported object is being passed to a selvato method.
    /// </summary>
    public class UnsupportedObjectException : CpxException {
      internal Object _obj;
      /// <summary>
      /// Error code -3 sets this apart from the unknown-object case (-2) and the quadratic case
      /// (-4).
      /// </summary>
      public UnsupportedObjectException(Object obj) : base(-3, "SELVATO Error: object type is not supported by IloSelvato") {
	_obj = obj;
      }

      /// <summary>
      ///  Returns the unsupported object.
      /// </summary>
      /// <returns> Object which is unsupported by selvato. </returns>
      /// 
      public virtual Object GetObject() { return _obj; }
    } // class Selvato.UnsupportedObjectException

    /// <summary>
    ///  Thrown if selvato encounters quadratic terms in a context where they are not supported.
    /// </summary>
    public class UnsupportedQException : CpxException {
      internal Object _obj;
      /// <summary>
      /// Error code -4 sets this apart from the unknown-object case (-2) and the unsupported-object
      /// case (-3).
      /// </summary>
      public UnsupportedQException(Object obj) : base(-4, "SELVATO Error: quadratics not supported in this context by IloSelvato") {
	_obj = obj;
      }

      /// <summary>
      ///  Returns the unsupported object.
      /// </summary>
      /// <returns> Object which is unsupported by selvato. </returns>
      /// 
      public virtual Object GetObject() { return _obj; }
    } // class Selvato.UnsupportedQException

    /// <summary>
    ///  Thrown if a modeling element is used in more than one model.
    /// </summary>
    public class MultipleUseException : ILOG.Concert.Exception
    {
      /// <summary>
      /// Derives from ILOG.Concert.Exception and not from CpxException, so a handler for
      /// CpxException does not catch it. Only this assembly can throw it.
      /// </summary>
      internal MultipleUseException() : base("attempt to use modeling element in more than one model")
      {
      }
    } // class Selvato.MultipleUseException

    /// <summary>
    ///  The base class for goals that control the branch and cut search.
    /// </summary>
    public abstract partial class Goal : Cloneable
    {
      /// <summary>
      ///  This method implements the expansion of a node in the search tree.
      ///  Subclasses implement it to execute the goal.
      ///  @param  selvato  Selvato module currently executing the search
      ///  @return  Returns the goal to execute next.
      /// </summary>
      public abstract Goal Execute(Selvato selvato);
      /// <summary>
      /// Set by ExecuteNode for the duration of one Execute call. Every query below reaches the
      /// search through GetNode, so they only work while a node is attached. On a fresh clone this
      /// is null, and a query throws NullReferenceException.
      /// </summary>
      internal CpxNode  _node;
      /// <summary>
      /// The Goal's own index helpers cast to the concrete Cpx types. A variable, range or SOS
      /// built by any other implementation throws InvalidCastException here.
      /// </summary>
      internal int GetIndex(ILOG.Concert.INumVar var)
	{ return ((CpxNumVar)var).GetVarIndexValue(); }
      internal int GetIndex(ILOG.Concert.IRange var)
	{ return ((CpxRange)var).GetVarIndexValue(); }
      internal int GetIndex(ILOG.Concert.ISOS1 sos)
	{ return ((CpxSOS)sos).GetIndexValue(); }
      internal int GetIndex(ILOG.Concert.ISOS2 sos)
	{ return ((CpxSOS)sos).GetIndexValue(); }
      /// <summary>
      /// The node must be stored before Execute runs, so that the queries Execute makes see this
      /// node and not a stale one.
      /// </summary>
      internal Goal ExecuteNode(Selvato selvato, CpxNode node)
	{ _node = node; return Execute(selvato); }
      internal CpxNode GetNode()
	{ return _node; }
      /// <summary>
      /// MemberwiseClone is shallow, so the clone shares every reference field with the original.
      /// Only _node is cleared, which keeps the clone from acting on the original's node until
      /// ExecuteNode attaches its own. Any exception while cloning yields null instead of
      /// propagating.
      /// </summary>
      internal Goal MakeClone()
	{ try { Goal obj = (Goal)MemberwiseClone(); obj._node = null; return obj; } catch (System.Exception) { return null; }}

      /// <summary>
      ///  Get the best objective value currently known for the problem being solved.
      ///  This method is only valid within a goal and can only be used to query
      ///  information about the currently processed node.
      ///  @return The best objective value currently known for the problem being solved.
      /// </summary>
      protected virtual double GetBestObjValue() { 
        // Every Goal query dispatches the same way. When the node has an incumbent callback, that
        // callback answers; otherwise the branch callback answers. The incumbent check always
        // comes first.
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetBestObjValue();
        return GetNode().GetBranchCallback().GetBestObjValue();
      }

      /// <summary>
      ///  Get the current MIP relative gap.
      /// </summary>
      /// <returns> The current relative gap. </returns>
      /// 
      protected virtual double GetMIPRelativeGap() { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetMIPRelativeGap();
        return GetNode().GetBranchCallback().GetMIPRelativeGap();
      }

      /// <summary>
      ///  Get the current cutoff value.
      /// </summary>
      /// <returns> The current cutoff value. </returns>
      protected double GetCutoff() { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetCutoff();
        return GetNode().GetBranchCallback().GetCutoff();
      }

      /// <summary>
      ///  Get the objective value of the incumbent.
      /// </summary>
      /// <returns> The incumbent objective value. </returns>
      protected double GetIncumbentObjValue() { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetObjValue();
        return GetNode().GetBranchCallback().GetIncumbentObjValue();
      }

      /// <summary>
      ///  Get the incumbent value of the  variable.
      /// </summary>
      /// <param name="var"> The variable  whose incumbent value will be returned.   </param>
      /// <returns> The value of the decision variable. </returns>
      protected double GetIncumbentValue(ILOG.Concert.INumVar var)  { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetX(var);
        return GetNode().GetBranchCallback().GetIncumbentValue(GetIndex(var));
      }

      /// <summary>
      ///  Get the incumbent values of an array of IloNumVars.
      ///  This method is only valid within a goal and can only be used to query
      ///  information about the currently processed node.
      ///  @param  vars  The array of <code>IloNumVar</code> objects   
      /// </summary>
      /// <returns> The values of the array <code>IloNumVar</code> objects.
      /// </returns>
      protected double[] GetIncumbentValues(ILOG.Concert.INumVar[] vars) { return GetIncumbentValues(vars, 0, vars.Length); }
      /// <summary>
      /// Same slice rule as the other range overloads. With an incumbent callback the slice is
      /// passed through whole; otherwise indices are built first and filled in one call.
      /// </summary>
      protected double[] GetIncumbentValues(ILOG.Concert.INumVar[] vars, int start, int num) { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetX(vars, start, num);
         double[] result = new double[num];
         int[] index = new int[num];
         for (int i = 0; i < num; i++) index[i] = GetIndex(vars[i + start]);
         GetNode().GetBranchCallback().GetIncumbentValues(result, index);
         return result;
      }


      /// <summary>
      ///  Test whether the current solution is integer-feasible. This method is only valid within a goal and can only be used to query
      ///  information about the currently processed node.
      /// </summary>
      /// 
      protected bool IsIntegerFeasible() { 
        // With an incumbent callback present the answer is always true; the branch callback is
        // only consulted otherwise.
        if (GetNode().GetIncumbentCallback() != null) return true;
        return GetNode().GetBranchCallback().IsIntegerFeasible();
      }

      /// <summary>
      ///  Test whether any integer-feasible solution for the entire MIP has been found yet within this Branch and Cut search.
      /// </summary>
      /// <returns> A value of true is returned  if an integer-feasible solution  has been found; otherwise, false is returned. </returns>
      /// 
      protected bool HasIncumbent() { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().HasIncumbent();
        return GetNode().GetBranchCallback().HasIncumbent();
      }

      /// <summary>
      /// These int forms pass through SelvatoI.TruncateLong; use the 64-bit forms when counts can
      /// exceed the Int32 range.
      /// </summary>
      protected int GetNnodes() { return SelvatoI.TruncateLong(GetNnodes64()); }
      protected int GetNremainingNodes() { return SelvatoI.TruncateLong(GetNremainingNodes64()); }
      protected int GetNiterations() { return SelvatoI.TruncateLong(GetNiterations64()); }
      protected long GetNnodes64() { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetNnodes();
        return GetNode().GetBranchCallback().GetNnodes();
      }

      protected long GetNremainingNodes64() { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetNremainingNodes();
        return GetNode().GetBranchCallback().GetNremainingNodes();
      }

      protected long GetNiterations64() { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetNiterations();
        return GetNode().GetBranchCallback().GetNiterations();
      }

      /// <summary>
      ///  Get the number of cuts added to the solution process for this problem of a given type.
      /// </summary>
      /// <param name="which"> The type of cut to get the information for. Possible values are: Selvato.CutType.. </param>
      /// <returns> Returns the number of cuts added to the solution process for this problem of a given type.</returns>
      protected virtual int GetNcuts(int which) {
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetNcuts(which);
        return GetNode().GetBranchCallback().GetNcuts(which);

      }

      /// <summary>
      ///  Query the branching direction of an integer variable.
      /// </summary>
      /// <param name="var"> The variable of which to query the branch direction.  </param>
      /// <returns> The branching direction of this variable.
      /// </returns>
      protected BranchDirection GetDirection(ILOG.Concert.INumVar var)  { 
        // Direction and priority come from the Selvato object itself, so the same variable gives
        // the same answer at every node.
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetSelvato().GetDirection(var);
        return GetNode().GetBranchCallback().GetSelvato().GetDirection(var);
      }
      /// <summary>
      ///  Get the priority of a given variable for the branching variable selection process.
      /// </summary>
      /// <param name="var"> The variable of which to query the priority order.  </param>
      /// <returns> The priority order of the given variable.</returns>
      protected int GetPriority(ILOG.Concert.INumVar var)  { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetSelvato().GetPriority(var);
        return GetNode().GetBranchCallback().GetSelvato().GetPriority(var);
      }
      /// <summary>
      ///  Get the current lower bound of the  variable.
      /// </summary>
      /// <param name="var"> The variable whose lower bound will be returned.   </param>
      /// <returns> The lower bound of the variable </returns>
      protected double GetLB(ILOG.Concert.INumVar var)  { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetX(var);
        return GetNode().GetBranchCallback().GetLB(GetIndex(var));
      }

      /// <summary>
      ///  Get the lower bounds of an array <code>IloNumVar</code> objects.
      ///  This method is only valid within a goal and can only be used to query
      ///  information about the currently processed node.
      ///  @param  vars  The array of <code>IloNumVar</code> objects 
      ///  @return  The lower bounds of the array <code>IloNumVar</code> objects.
      /// </summary>
      protected double[] GetLBs(ILOG.Concert.INumVar[] var) { return GetLBs(var, 0, var.Length); }
      /// <summary>
      /// Slice rule: entries start through start + num - 1; result[i] belongs to var[start + i].
      /// </summary>
      protected double[] GetLBs(ILOG.Concert.INumVar[] var, int start, int num) { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetX(var, start, num);
         int[] index = new int[num];
         for (int i = 0; i < num; i++) index[i] = GetIndex(var[i + start]);
         double[] result = new double[num];
         GetNode().GetBranchCallback().GetLBs(result, index);
         return result;
      }


      /// <summary>
      ///  Get the current upper bound of the  variable.
      /// </summary>
      /// <param name="var"> The variable whose upper bound will be returned.  </param>
      /// <returns> The upper bound of the variable. </returns>
      protected double GetUB(ILOG.Concert.INumVar var)  { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetX(var);
        return GetNode().GetBranchCallback().GetUB(GetIndex(var));
      }

      /// <summary>
      ///  Get the upper bounds of an array <code>IloNumVar</code> objects.
      ///  This method is only valid within a goal and can only be used to query
      ///  information about the currently processed node.
      ///  @param  vars  The array of <code>IloNumVar</code> objects   
      /// </summary>
      /// <returns> The upper bounds of the array <code>IloNumVar</code> objects.  
      /// </returns>
      protected double[] GetUBs(ILOG.Concert.INumVar[] var) { return GetUBs(var, 0, var.Length); }
      /// <summary>
      /// Slice rule: entries start through start + num - 1; result[i] belongs to var[start + i].
      /// </summary>
      protected double[] GetUBs(ILOG.Concert.INumVar[] var, int start, int num) { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetX(var, start, num);
         int[] index = new int[num];
         for (int i = 0; i < num; i++) index[i] = GetIndex(var[i + start]);
         double[] result = new double[num];
         GetNode().GetBranchCallback().GetUBs(result, index);
         return result;
      }


      /// <summary>
      ///  Get the current objective value of this node.<br/>
      ///  This method is only valid within a goal and can only be used to query
      ///  information about the currently processed node.
      /// </summary>
      /// <returns> The objective value. </returns>
      /// 
      protected double GetObjValue() { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetObjValue();
        return GetNode().GetBranchCallback().GetObjValue();
      }

      /// <summary>
      ///  Get the value of the  variable.
      /// </summary>
      /// <param name="var"> The variable whose value will be returned.  </param>
      /// <returns> The value of the variable.
      /// </returns>
      protected double GetValue(ILOG.Concert.INumVar var)  { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetX(var);
        return GetNode().GetBranchCallback().GetX(GetIndex(var));
      }

      /// <summary>
      ///  Get the values of an array <code>IloNumVar</code> objects.
      ///  This method is only valid within a goal and can only be used to query
      ///  information about the currently processed node.
      ///  @param  var  The array of <code>IloNumVar</code> objects   
      ///  @return  The values of the array <code>IloNumVar</code> objects.
      /// </summary>
      protected double[] GetValues(ILOG.Concert.INumVar[] var) { return GetValues(var, 0, var.Length); }
      /// <summary>
      /// Slice rule: entries start through start + num - 1; result[i] belongs to var[start + i].
      /// </summary>
      protected double[] GetValues(ILOG.Concert.INumVar[] var, int start, int num) { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetX(var, start, num);
         int[] index = new int[num];
         for (int i = 0; i < num; i++) index[i] = GetIndex(var[i + start]);
         double[] result = new double[num];
         GetNode().GetBranchCallback().GetX(result, index);
         return result;
      }


      /// <summary>
      ///  Get the slack of the  constraint.
      /// </summary>
      /// <param name="rng"> The constraint whose slack will be returned.   </param>
      /// <returns> The value of the slack.
      /// </returns>
      protected double GetSlack(ILOG.Concert.IRange rng)  { 
        // Wraps the single range in a one-element array and reuses the slice path, so even one
        // slack reads all row and quadratic-constraint slacks.
        ILOG.Concert.IRange[] s = {rng};
        // The result has exactly one entry, so index 0 is the requested slack.
        return GetSlacks(s, 0, 1)[0];
      }
      /// <summary>
      ///  Get the slacks of an array of <code>IloRange</code> constraints.
      ///  This method is only valid within a goal and can only be used to query
      ///  information about the currently processed node.
      ///  @param  rng  The array of the <code>IloRange</code> constraints   
      ///  @return  The values of the slack of the array of <code>IloRange</code> constraints.
      /// </summary>
      protected double[] GetSlacks(ILOG.Concert.IRange[] rng) { return GetSlacks(rng, 0, rng.Length); }
      protected double[] GetSlacks(ILOG.Concert.IRange[] rng, int start, int num) { 
        // Both buffers are sized to every row and every quadratic constraint of the model. The
        // cost of one call is proportional to the model size, not to num.
        double[] linsol  = new double[GetNode().GetSelvato().GetNrows()];
        double[] qcsol  = new double[GetNode().GetSelvato().GetNQCs()];
        // The callback fills both buffers in one call; each requested range then picks its own
        // entry below.
        if (GetNode().GetIncumbentCallback() != null) GetNode().GetIncumbentCallback().GetSlacks(linsol, qcsol);
        else GetNode().GetBranchCallback().GetSlacks(linsol, qcsol);
        double[] result = new double[num];
        for (int i = 0; i < num; i++) {
          // Each range must be a CpxRange, or the cast throws InvalidCastException. result[i]
          // belongs to rng[start + i].
          CpxRange rr = (CpxRange)rng[i + start];
          // A quadratic constraint reads its slack from qcsol, a linear one from linsol, each by
          // the constraint's own index. The index must lie inside the matching buffer.
          if (rr.IsQC()) result[i] = qcsol[rr.GetIndexValue()];
          else result[i] = linsol[rr.GetIndexValue()];
        }
        return result;
      }


      /// <summary>
      ///  Get the value of a <code>IloNumExpr</code>.
      ///  This method is only valid within a goal and can only be used to query
      ///  information about the currently processed node.
      ///  @param   expr A <code>IloNumExpr</code> object
      ///  @return  Value of the expression
      /// </summary>
      protected double GetValue(ILOG.Concert.INumExpr expr) { return GetNode().GetValue((CpxNumExpr)expr); }

      /// <summary>
      ///  Get the objective coefficient of the  variable.
      /// </summary>
      /// <param name="var"> The variable whose objective coefficient will be returned.   </param>
      /// <returns> The value of the objective coefficient.
      /// </returns>
      protected double GetObjCoef(ILOG.Concert.INumVar var) { 
        if (GetNode().GetIncumbentCallback() != null) return GetNode().GetIncumbentCallback().GetObjCoef(GetIndex(var));
        return GetNode().GetBranchCallback().GetObjCoef(GetIndex(var));
      }

      /// <summary>
      ///  Get the objective coefficients of an array <code>IloNumVar</code> objects.
      ///  This method is only valid within a goal and can only be used to query
      ///  information about the currently processed node.
      ///  @param  vars  The array of <code>IloNumVar</code> objects   
      ///  @return  The objective coefficients of the array <code>IloNumVar</code> objects.
      /// </summary>
      protected double[] GetObjCoefs(ILOG.Concert.INumVar[] vars) { return GetObjCoefs(vars, 0, vars.Length); }
      protected double[] GetObjCoefs(ILOG.Concert.INumVar[] vars, int start, int num) { 
        // Indices are computed before the dispatch here, because both callbacks take the same
        // index array.
        int[] index = new int[num];
        for (int i = 0; i < num; i++) index[i] = GetIndex(vars[i + start]);
        double[] result = new double[num];
        if (GetNode().GetIncumbentCallback() != null)  
          GetNode().GetIncumbentCallback().GetObjCoefs(result, index);
        else GetNode().GetBranchCallback().GetObjCoefs(result, index);
        return result;
      }


      /// <summary>
      ///  Get the down pseudocost of the  variable.
      /// </summary>
      /// <param name="var"> The variable whose down pseudocost will be returned.   </param>
      /// <returns> The value of the down pseudocost. </returns>
      protected double GetDownPseudoCost(ILOG.Concert.INumVar var) { 
        // With an incumbent callback present this returns 0.0 without asking the solver.
        if (GetNode().GetIncumbentCallback() != null) return 0.0;
        return GetNode().GetBranchCallback().GetDownPseudoCost(GetIndex(var));
      }


      /// <summary>
      ///  Get the up pseudocost of the  variable.
      /// </summary>
      /// <param name="var"> The variable whose up pseudocost will be returned.   </param>
      /// <returns> The value of the up pseudocost. </returns>
      protected double GetUpPseudoCost(ILOG.Concert.INumVar var) { 
        // With an incumbent callback present this returns 0.0 without asking the solver.
        if (GetNode().GetIncumbentCallback() != null) return 0.0;
        return GetNode().GetBranchCallback().GetUpPseudoCost(GetIndex(var));
      }

      /// <summary>
      ///  Get the integral feasibility status of the variable.
      /// </summary>
      /// <param name="var"> The variable whose feasibility status will be returned.   </param>
      /// <returns> The feasibility status. </returns>
      protected IntegerFeasibilityStatus GetFeasibility(ILOG.Concert.INumVar var) { 
        // With an incumbent callback present every variable reports Feasible without asking the
        // solver.
        if (GetNode().GetIncumbentCallback() != null) return IntegerFeasibilityStatus.Feasible;
	int v = GetNode().GetBranchCallback().GetFeasibility(GetIndex(var));
	// The raw status must be a key that IntegerFeasibilityStatus.map covers.
	return IntegerFeasibilityStatus.map[v];
      }

      /// <summary>
      ///  Get the integral feasibility status of
      ///  all variables passed in.
      /// </summary>
      /// <param name="var"> The variables whose feasibility status will be returned.   </param>
      /// <returns> The feasibility status. </returns>
      protected IntegerFeasibilityStatus[] GetFeasibilities(ILOG.Concert.INumVar[] var) { return GetFeasibilities(var, 0, var.Length); }
    } // class Goal
  } // class Selvato
} // namespace
#pragma warning restore 109
#endregion
