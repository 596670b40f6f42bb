namespace ILOG.SELVATO {
  using System;
  using ILOG.Concert;
  using System.Collections.Generic;
  using System.Runtime.CompilerServices;

  public partial class Selvato : SelvatoModeler, System.IDisposable {
    public abstract partial class Goal : Cloneable {
      /// <summary>
      /// Returns feasibility information for variables
      /// </summary>
      /// <param name="var"> array of variables</param>
      /// <param name="start">array index to get feasibilities</param>
      /// <param name="num">number of array values to get feasibilities</param>
      /// <returns>array of feasibility statuses</returns>
      protected IntegerFeasibilityStatus[] GetFeasibilities(INumVar[] var, int start, int num) {
        IntegerFeasibilityStatus[] ret = null;
        int[] indx = null;
        int[] status;
        if(GetNode ( ).GetIncumbentCallback ( ) != null) {
          ret = new IntegerFeasibilityStatus[num];
          for(int i = 0;
              i < num;
              i++) {
            ret[i] = IntegerFeasibilityStatus.Feasible;
          }
          return ret;
        }
        status = new int[num];
        for(int i = 0;
            i < num;
            i++) {
          status[i] = GetIndex(var[i + start]);
        }
        indx = new int[num];
        GetNode ( ).GetBranchCallback ( ).GetFeasibilities(indx, status);
        ret = new IntegerFeasibilityStatus[num];
        for(int i = 0;
            i < num;
            i++) {
          ret[i] = IntegerFeasibilityStatus.map[indx[i]];
        }
        return ret;
      }
      /// <summary>
      /// Returns the feasibility status of a special ordered set of type 1
      /// </summary>
      /// <param name="sos"> the ordered set</param>
      /// <returns>feasibility status of the ordered set.</returns>

      protected IntegerFeasibilityStatus GetSOSFeasibility(ISOS1 sos) {
        if(GetNode ( ).GetIncumbentCallback ( ) != null) {
          return IntegerFeasibilityStatus.Feasible;
        }
        if(GetNode ( ).GetBranchCallback ( ).GetSOSFeasibility(GetIndex(sos)) == 1) {
          return IntegerFeasibilityStatus.Feasible;
        } else {
          return IntegerFeasibilityStatus.Infeasible;
        }
      }
      /// <summary>
      /// Returns the feasibility status of a special ordered set of type 2
      /// </summary>
      /// <param name="sos"> the ordered set</param>
      /// <returns>feasibility status of the ordered set.</returns>

      protected IntegerFeasibilityStatus GetSOSFeasibility(ISOS2 sos) {
        if(GetNode ( ).GetIncumbentCallback ( ) != null) {
          return IntegerFeasibilityStatus.Feasible;
        }
        if(GetNode ( ).GetBranchCallback ( ).GetSOSFeasibility(GetIndex(sos)) == 1) {
          return IntegerFeasibilityStatus.Feasible;
        } else {
          return IntegerFeasibilityStatus.Infeasible;
        }
      }
      /// <summary>
      /// Returns the id of the current node
      /// </summary>
      /// <returns>the node id</returns>
      protected NodeId GetNodeId() {
        if(GetNode ( ).GetIncumbentCallback ( ) != null) {
          return new NodeId(GetNode ( ).GetIncumbentCallback ( ).GetNodeId());
        }
        return new NodeId(GetNode ( ).GetBranchCallback ( ).GetNodeId());
      }
      /// <summary>
      /// Returns the number of branches 
      /// </summary>
      /// <returns>the number of branches </returns>
      protected int GetNbranches() {
        if(GetNode ( ).GetIncumbentCallback ( ) != null) {
          return 0;
        }
        return GetNode ( ).GetBranchCallback ( ).GetNbranches();
      }
      /// <summary>
      /// Returns the branch type of the goal 
      /// </summary>
     
      protected BranchType GetBranchType() {
        if(GetNode ( ).GetIncumbentCallback ( ) != null) {
          return BranchType.BranchOnVariable;
        }
        return GetNode ( ).GetBranchCallback ( ).GetBranchType();
      }

      /// <summary>
      /// Returns the variables, bounds and directions of each branch
      /// </summary>
      /// <param name="vars">array of branch variables for each branch</param>
      /// <param name="bounds">array of bounds for each branch</param>
      /// <param name="dirs">array of branch directions for each branch</param>

      /// <returns>the node estimate for each branch</returns>
      protected virtual double[] GetBranches(INumVar[][] vars, double[][] bounds, BranchDirection[][] dirs) {
        if(GetNode ( ).GetIncumbentCallback ( ) != null) {
          return null;
        }
        return GetNode ( ).GetBranchCallback ( ).GetBranches(vars, bounds, dirs);
      }
      /// <summary>
      /// Returns the cuts of each branch
      /// </summary>
      /// <param name="cuts">array of cuts for each branch</param>
      /// <returns>the node estimate for each branch</returns>
      protected virtual double[] GetBranches(IRange[][] cuts) {
        if(GetNode ( ).GetIncumbentCallback ( ) != null) {
          return null;
        }
        return GetNode ( ).GetBranchCallback ( ).GetBranches(cuts);
      }
    }
    /// <summary>
    /// Base class for evaluating a node in the tree search.
    /// </summary>
    abstract public class NodeEvaluator : Cloneable {
      internal int _nIndex;
      internal bool _isInit;
      internal CpxNode _node = null;
      internal int _id;
      /// <summary>
      /// Computes the evaluation value of the current node.
      /// </summary>
      abstract protected double Evaluate ( );
      protected internal NodeEvaluator ( ): base() {
        _nIndex = -1;
        _isInit = false;
        _id = -1;
      }
      internal CpxNode GetNode() {
        return _node;
      }

      internal NodeEvaluator MakeClone() {
        try {
          NodeEvaluator clone = (NodeEvaluator) this.MemberwiseClone ( );
          clone._node = null;
          return clone;
        } catch(Exception) {
          return null;
        }
      }

      /// <summary>
      /// Returns the id of this evaluator.
      /// </summary>
      public int GetId() {
        return _id;
      }

      /// <summary>
      /// Compares the evaluation of a node with the evaluation of the current
      /// candidate and returns whether the node is preferred.
      /// </summary>
      /// <param name="evalNode">The evaluation of the node</param>
      /// <param name="evalCurrent">The evaluation of the current candidate</param>

      protected virtual bool Subsume(double evalNode, double evalCurrent) {
        return (evalCurrent > evalNode); // Usually this should be overridden by user.
      }
      /// <summary>
      /// Called before evaluation of any nodes begins.
      /// </summary>
      protected virtual void Init() {}
      internal virtual void InitNode(CpxNode node) {
        _node = node;
        _isInit = true;
        Init ( );
      }
      internal bool IsInit() {
        return _isInit;
      }

      internal bool CallSubsume(double evalNode, double evalCurrent) {
        return Subsume(evalNode, evalCurrent);
      }

      internal double EvaluateNode(CpxNode node, int nIndex) {
        _node = node;
        _nIndex = nIndex;
        return Evaluate ( );
      }
      /// <summary>
      /// Returns the objective value of a subproblem.
      /// </summary>
      protected double GetObjValue() {
        return GetNode ( ).GetNodeCallback ( ).GetObjValue(_nIndex);
      }
      /// <summary>
      /// Returns the estimated objective value of a subproblem.
      /// </summary>  
      protected double GetEstimatedObjValue() {
        return GetNode ( ).GetNodeCallback ( ).GetEstimatedObjValue(_nIndex);
      }
      /// <summary>
      /// Returns the depth of a node in the search tree.
      /// </summary>
      protected int GetDepth() {
        return GetNode ( ).GetNodeCallback ( ).GetDepth(_nIndex);
      }
      /// <summary>
      /// Returns the sum of the integer infeasibilities in this node.
      /// </summary>
      protected double GetInfeasibilitySum() {
        return (GetNode ( ).GetNodeCallback ( ).GetInfeasibilitySum(_nIndex));
      }
      /// <summary>
      /// Returns the number of integer infeasibilities in this node. A variable
      /// is integer-infeasible when its value is required to be integer-valued
      /// but its value in the solution of the LP relaxation at the node is
      /// fractional.
      /// </summary>
      protected int GetNinfeasibilities() {
        return GetNode ( ).GetNodeCallback ( ).GetNinfeasibilities(_nIndex);
      }
      /// <summary>
      /// Returns the variable on which to branch for the selected node.
      /// </summary>
      protected INumVar GetBranchVar() {
        return GetNode ( ).GetNodeCallback ( ).GetBranchVar(_nIndex);
      }

      /// <summary>
      /// Returns the depth of the left child of this node.
      /// </summary>
      protected int GetLeftDepth() {
        return _node.GetLeftDepth();
      }

      /// <summary>
      /// Return the depth of right child of this node.
      /// </summary>
      protected int GetRightDepth() {
        return _node.GetRightDepth();
      }
    }

    /// <summary>
    /// Abstract class for implementing a search limit during MIP 
    /// optimization. If Check returns true, the search is stopped.
    /// </summary>

    abstract public class SearchLimit : Cloneable {
      internal bool _isViolated;
      internal CpxNode _node = null;

      /// <summary>
      /// Checks whether the limit is reached at the current node.
      /// A true value indicates the search should be stopped. 
      /// </summary>
      abstract public bool Check();
      public SearchLimit() {
        _isViolated = false;
      }

      internal SearchLimit MakeClone() {
        try {
          SearchLimit clone = (SearchLimit) this.MemberwiseClone ( );
          clone._node = null;
          return clone;
        } catch(Exception) {
          return null;
        }
      }
      /// <summary>
      /// Initializes a search-limit callback.
      /// </summary>
      public virtual void Init() {}
      internal bool CheckNode(CpxNode node) {
        _node = node;
        return Check ( );
      }
      internal void InitNode(CpxNode node) {
        _isViolated = false;
        _node = node;
        Init ( );
      }
      internal void SetViolated() {
        _isViolated = true;
      }
      internal bool IsViolated() {
        return _isViolated;
      }
      /// <summary>
      /// Returns the depth of this node in the search tree.
      /// </summary>  
      public int GetDepth() {
        return _node.GetDepth();
      }
      /// <summary>
      /// Returns the depth of the left child of this node.
      /// </summary>
      public int GetLeftDepth() {
        return _node.GetLeftDepth();
      }
      /// <summary>
      ///  Returns the depth of the right child of this node.
      /// </summary>
      public int GetRightDepth() {
        return _node.GetRightDepth();
      }
    }
    /// <summary>
    /// Allows aborting a running SELVATO optimization.
    /// </summary>
    public class Aborter : System.IDisposable {
      private SelvatoI.AborterI _impl;
      public Aborter() {
        _impl = new SelvatoI.AborterI();
      }
      internal Aborter(SelvatoI.AborterI i) {
        _impl = i;
      }
      /// <summary>
      /// Releases the memory associated with the aborter.
      /// It is OK to call this method multiple times.
      /// </summary>
      public void Dispose() {
        End();
        System.GC.SuppressFinalize(this);
      }
      ~Aborter() {
        Dispose();
      }
      /// <summary>
      /// Return the Implementation of this object. This method is meant 
      /// for internal use only.
      /// </summary>
      virtual public SelvatoI.AborterI GetImpl() {
        return _impl;
      }

      /// <summary>
      /// Abort a SELVATO optimization. Aborting forces a SELVATO procedure to
      /// terminate, although not necessarily right away.
      /// </summary>

      virtual public void Abort() {
        _impl.Abort();
      }

      /// <summary>
      /// Erase the trigger for aborting a SELVATO procedure. SELVATO
      /// only aborts a procedure when the abort trigger is active.
      /// </summary>
      virtual public void Clear() {
        _impl.Clear();
      }

      /// <summary>
      /// Test whether a procedure has been forced to abort.
      /// </summary>

      virtual public bool IsAborted() {
        return _impl.IsAborted();
      }


      /// <summary>
      /// Releases the memory associated with the aborter.
      /// Calling this method on an already released object has no effect.
      /// </summary>
      virtual public void End() {
        if(_impl != null) {
          _impl.End();
          _impl = null;
        }
      }
    }
    /// <summary>
    /// Abstract class for annotations.
    /// </summary>

    public abstract class Annotation {
      private SelvatoIndex index;
      protected internal Annotation(SelvatoIndex index) {
        this.index = index;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      private SelvatoIndex GetIndex() {
        if(index==null) {
          return null;
        }
        if(index.GetIndex()<0) {
          index = null;
        }
        return index;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      internal void SetIndex(SelvatoIndex index) {
        this.index = index;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      internal void Decrement() {
        SelvatoIndex ind=GetIndex();
        ind.SetIndex(ind.GetIndex()-1);
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      internal void InvalidateIndex() {
        if(index!=null) {
          index.SetIndex(-1);
          index = null;
        }
      }

      internal int GetIntIndex() {
        return GetIndex().GetIndex();
      }
      /// <summary>
      /// Returns whether the annotation is valid
      /// </summary>
      public bool Valid {
        get { return (GetIndex() != null); }
      }


      public sealed override bool Equals(Object other) {
        if(other==null) {
          return false;
        }
        if(!(other is Annotation)) {
          return false;
        }
          SelvatoIndex thisindex=GetIndex();
          SelvatoIndex thatindex=((Annotation)other).GetIndex();
          return (thisindex!=null && thatindex!=null && thisindex.GetIndex()==thatindex.GetIndex());
      }

      public override int GetHashCode() {
        SelvatoIndex idx=GetIndex();
        return (idx==null) ? 0 : idx.GetIndex();
      }
    }

    internal sealed class AnnotationList<T, W, A> where T : Selvato.Annotation
                                           where W : struct {
      readonly List<T> list = new List<T>();
      readonly AnnotationTraits<T, W, A> traits;
      readonly A buffer;
      public AnnotationList(AnnotationTraits<T, W, A> traits) {
        this.traits = traits;
        this.buffer = this.traits.MakeBuffer(1);
      }

      public T Create(SelvatoI cpx, string name, W defval) {
        if(list.Capacity < list.Count + 1) {
          list.Capacity = (list.Count+1)*2;
        }
        var index=new SelvatoIndex(-1);
        var instance=this.traits.NewInstance(index);
        cpx.CALL(this.traits.Create(cpx.GetEnv(), cpx.GetLP(), name, defval));
        int[] buffer0 = new int[1];
        cpx.CALL(this.traits.GetIndex(cpx.GetEnv(), cpx.GetLP(), name, buffer0));
        index.SetIndex(buffer0[0]);
        list.Add(instance);
        return instance;
      }

      public void Del(SelvatoI cpx, T annotation) {
        int idx = annotation.GetIntIndex();
        annotation.InvalidateIndex();
        cpx.CALL(this.traits.DelIndex(cpx.GetEnv(), cpx.GetLP(), idx));
        for(int i = idx;i < list.Count-1;++i) {
          var next=list[i+1];
          next.Decrement();
          list[i] = next;
        }
        list.RemoveAt(list.Count-1);
      }

      public T GetAnnotationAt(int index) {
        if(index < 0 || index >= list.Count) {
          return this.traits.NewInstance(null);
        }
        var ret = list[index];
        return ret;
      }

      public T GetByName(SelvatoI cpx, string name) {
        int[] buffer0 = new int[1];
        cpx.CALL(this.traits.GetIndex(cpx.GetEnv(), cpx.GetLP(), name, buffer0));
        return GetAnnotationAt(buffer0[0]);
      }

      public W GetDefault(SelvatoI cpx, T annotation) {
        cpx.CALL(this.traits.GetDefault(cpx.GetEnv(), cpx.GetLP(), annotation.GetIntIndex(), this.buffer));
        return this.traits.Dereference(this.buffer);
      }

      public W GetAnnotation(SelvatoI cpx, T annotation, int objtype, int idx) {
        cpx.CALL(this.traits.GetAnnotation(cpx.GetEnv(), cpx.GetLP(), annotation.GetIntIndex(), objtype, this.buffer, idx));
        return this.traits.Dereference(this.buffer);
      }

      int GetIndexAndType(Selvato cpx, IAddable con, int[] objtype_p) {
        objtype_p[0] = -1;
        CpxRange range;
        int loc;
        CpxNumVar numvar;
        if(con is CpxObjective) {
          if(con == cpx.GetObjective()) {
            objtype_p[0] = 0;
            return 0;
          }
        } else if(con is CpxRange) {
          range = (CpxRange)con;
          loc = range.GetIndexValue();
          if(loc >= 0) {
            if(range.IsQC()) {
              objtype_p[0] = 5;
            } else {
              objtype_p[0] = 2;
            }
            return loc;
          }
        } else if(con is CpxSOS) {
          loc = ((CpxSOS)con).GetIndexValue();
          if(loc >= 0) {
            objtype_p[0] = 3;
            return loc;
          }
        } else if(con is CpxIfThen) {
        } else if(con is CpxNumVar) {
          numvar = (CpxNumVar)con;
          loc = cpx.GetIndexOrException((INumVar)numvar).GetValue();
          objtype_p[0] = 1;
          return loc;
        }
        throw new UnknownObjectException(con);
      }

      public W GetAnnotation(Selvato cpx, T annotation, IAddable con) {
        int[] objtype = new int[1];
        int idx = this.GetIndexAndType(cpx, con, objtype);
        return GetAnnotation(cpx._cplexi, annotation, objtype[0], idx);
      }

      public void SetAnnotation(Selvato cpx, T annotation, IAddable[] elems, A values) {
        int[] indices = new int[elems.Length];
        A buffer = this.traits.MakeBuffer(elems.Length);
        int[] objtype1 = new int[1];
        int[] objtype2 = new int[1];
        for(int i = 0;i < elems.Length;) {
          indices[0] = GetIndexAndType(cpx, elems[i], objtype1);
          int j = i;
          while(j+1 < elems.Length && (indices[1+j-i] =
              GetIndexAndType(cpx, elems[j+1], objtype2)) >= 0 &&
              objtype2[0] == objtype1[0]) {
            j += 1;
          }
          this.traits.CopyBuffer(values, i, buffer, 0, 1 + j - i);
          cpx._cplexi.CALL(this.traits.SetAnnotation(cpx._cplexi.GetEnv(), cpx._cplexi.GetLP(), annotation.GetIntIndex(),
                                            objtype1[0], 1 + j - i, indices, buffer));
          i = j + 1;
        }
      }

      public void Load(SelvatoI cpx) {
        this.Clear();
        for(int cnt = this.traits.Count(cpx.GetEnv(),cpx.GetLP()),i = 0;i < cnt;++i) {
          list.Add(this.traits.NewInstance(new SelvatoIndex(i)));
        }
      }

      public string GetName(SelvatoI cpx, T annotation) {
        string[] name = new string[1];
        cpx.CALL(this.traits.GetName(cpx.GetEnv(), cpx.GetLP(), annotation.GetIntIndex(), name));
        return name[0];
      }

      public void Clear() {
        foreach(var v in list) {
          v.InvalidateIndex();
        }
        list.Clear();
      }

      public int Size() {
        return list.Count;
      }
    }

    /// <summary>
    /// Long array annotation
    /// </summary>

    public sealed class LongAnnotation : Annotation {
      protected internal LongAnnotation(SelvatoIndex index) : base(index) {}
    }
    internal sealed class LongAnnotationTraits : AnnotationTraits<LongAnnotation, long, long[]> {

      public int DelIndex(IntPtr env, IntPtr lp, int idx) {
        return SelvatoStubs.CPXdellongannotation(env, lp, idx);
      }

      public LongAnnotation NewInstance(SelvatoIndex index) {
        return new LongAnnotation(index);
      }

      public int Create(IntPtr env, IntPtr lp, string name, long defval) {
        return SelvatoStubs.CPXnewlongannotation(env, lp, name, defval);
      }

      public int GetIndex(IntPtr env, IntPtr lp, string name, int[] index_p) {
        return SelvatoStubs.CPXgetlongannotationindex(env, lp, name, index_p);
      }

      public int GetDefault(IntPtr env, IntPtr lp, int idx, long[] defval) {
        return SelvatoStubs.CPXgetlongannotationdefval(env, lp, idx, defval);
      }

      public int GetAnnotation(IntPtr env, IntPtr lp, int annoidx, int objtype, long[] value, int itemidx) {
        return SelvatoStubs.CPXgetlongannotations(env, lp, annoidx, objtype, value, itemidx, itemidx);
      }

      public long[] MakeBuffer(int length) {
        return new long[length];
      }

      public void CopyBuffer(long[] src, int srcPos, long[] dest, int destPos, int length) {
        System.Array.Copy(src, srcPos, dest, destPos, length);
      }

      public int SetAnnotation(IntPtr env, IntPtr lp, int idx, int objtype, int cnt, int[] indices, long[] values) {
        return SelvatoStubs.CPXsetlongannotations(env, lp, idx, objtype, cnt, indices, values);
      }

      public int GetName(IntPtr env, IntPtr lp, int idx, string[] name_p) {
        return SelvatoStubs.CPXgetlongannotationname(env, lp, idx, name_p);
      }

      public int Count(IntPtr env, IntPtr lp) {
        return SelvatoStubs.CPXgetnumlongannotations(env, lp);
      }

      public long Dereference(long[] pointer) {
        return pointer[0];
      }

      public void DelIndicator(IntPtr env, IntPtr lp) {
        int annum = Count(env, lp);
        if(annum <= 0) {
          return;
        }
        int ndinds = SelvatoStubs.CPXgetnumindconstrs(env, lp);
        if(ndinds <= 0) {
          return;
        }
        int[] indices = new int[ndinds];
        for(int i = 0;i < ndinds;++i) {
          indices[i] = i;
        }
        long[] col = new long[ndinds];
        long[] defaultVal = new long[1];
        for(int i = 0;i < annum;++i) {
          if(GetDefault(env, lp, i, defaultVal)==0) {
            for(int j = 0;j < col.Length;++j) {
              col[j] = defaultVal[0];
            }
            SelvatoStubs.CPXsetlongannotations(env, lp, i, 4, ndinds, indices, col);
          }
        }
      }
    }

    /// <summary>
    /// Double array annotation
    /// </summary>

    public sealed class DoubleAnnotation : Annotation {
      protected internal DoubleAnnotation(SelvatoIndex index) : base(index) {}
    }
    internal sealed class DoubleAnnotationTraits : AnnotationTraits<DoubleAnnotation, double, double[]> {

      public int DelIndex(IntPtr env, IntPtr lp, int idx) {
        return SelvatoStubs.CPXdeldblannotation(env, lp, idx);
      }

      public DoubleAnnotation NewInstance(SelvatoIndex index) {
        return new DoubleAnnotation(index);
      }

      public int Create(IntPtr env, IntPtr lp, string name, double defval) {
        return SelvatoStubs.CPXnewdblannotation(env, lp, name, defval);
      }

      public int GetIndex(IntPtr env, IntPtr lp, string name, int[] index_p) {
        return SelvatoStubs.CPXgetdblannotationindex(env, lp, name, index_p);
      }

      public int GetDefault(IntPtr env, IntPtr lp, int idx, double[] defval) {
        return SelvatoStubs.CPXgetdblannotationdefval(env, lp, idx, defval);
      }

      public int GetAnnotation(IntPtr env, IntPtr lp, int annoidx, int objtype, double[] value, int itemidx) {
        return SelvatoStubs.CPXgetdblannotations(env, lp, annoidx, objtype, value, itemidx, itemidx);
      }

      public double[] MakeBuffer(int length) {
        return new double[length];
      }

      public void CopyBuffer(double[] src, int srcPos, double[] dest, int destPos, int length) {
        System.Array.Copy(src, srcPos, dest, destPos, length);
      }

      public int SetAnnotation(IntPtr env, IntPtr lp, int idx, int objtype, int cnt, int[] indices, double[] values) {
        return SelvatoStubs.CPXsetdblannotations(env, lp, idx, objtype, cnt, indices, values);
      }

      public int GetName(IntPtr env, IntPtr lp, int idx, string[] name_p) {
        return SelvatoStubs.CPXgetdblannotationname(env, lp, idx, name_p);
      }

      public int Count(IntPtr env, IntPtr lp) {
        return SelvatoStubs.CPXgetnumdblannotations(env, lp);
      }

      public double Dereference(double[] pointer) {
        return pointer[0];
      }

      public void DelIndicator(IntPtr env, IntPtr lp) {
        int annum = Count(env, lp);
        if(annum <= 0) {
          return;
        }
        int ndinds = SelvatoStubs.CPXgetnumindconstrs(env, lp);
        if(ndinds <= 0) {
          return;
        }
        int[] indices = new int[ndinds];
        for(int i = 0;i < ndinds;++i) {
          indices[i] = i;
        }
        double[] col = new double[ndinds];
        double[] defaultVal = new double[1];
        for(int i = 0;i < annum;++i) {
          if(GetDefault(env, lp, i, defaultVal)==0) {
            for(int j = 0;j < col.Length;++j) {
              col[j] = defaultVal[0];
            }
            SelvatoStubs.CPXsetdblannotations(env, lp, i, 4, ndinds, indices, col);
          }
        }
      }
    }

    /// <summary>
    /// Integer information about a multi-objective optimization
    /// </summary>
    public abstract class MultiObjIntInfo {
      internal abstract int GetValue();

      protected MultiObjIntInfo() {}
      /// <summary>
      /// Error code of a multi-objective optimization
      /// </summary>
      public static readonly MultiObjIntInfo MultiObjError = new _MultiObjError();
      class _MultiObjError : MultiObjIntInfo {
        override public string ToString() {
          return "MultiObjError";
        }

        internal override int GetValue() {
          return 0;
        }
      }
      /// <summary>
      /// Status of a multi-objective optimization
      /// </summary>
      public static readonly MultiObjIntInfo MultiObjStatus = new _MultiObjStatus();
      class _MultiObjStatus : MultiObjIntInfo {
        override public string ToString() {
          return "MultiObjStatus";
        }

        internal override int GetValue() {
          return 1;
        }
      }
      /// <summary>
      /// Multi-objective optimization method
      /// </summary>
      public static readonly MultiObjIntInfo MultiObjMethod = new _MultiObjMethod();
      class _MultiObjMethod : MultiObjIntInfo {
        override public string ToString() {
          return "MultiObjMethod";
        }

        internal override int GetValue() {
          return 18;
        }
      }
      /// <summary>
      /// Multi-objective optimization priority
      /// </summary>
      public static readonly MultiObjIntInfo MultiObjPriority = new _MultiObjPriority();
      class _MultiObjPriority : MultiObjIntInfo {
        override public string ToString() {
          return "MultiObjPriority";
        }

        internal override int GetValue() {
          return 17;
        }
      }
    }

    public abstract class MultiObjLongInfo {
      internal abstract int GetValue();

      protected MultiObjLongInfo() {}
      /// <summary>
      /// Number of barrier iterations
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNbarierIterations = new _MultiObjNbarierIterations();
      class _MultiObjNbarierIterations : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNbarierIterations";
        }

        internal override int GetValue() {
          return 4;
        }
      }
      /// <summary>
      /// Number of sifting iterations
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNsiftingIterations = new _MultiObjNsiftingIterations();
      class _MultiObjNsiftingIterations : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNsiftingIterations";
        }

        internal override int GetValue() {
          return 5;
        }
      }
      /// <summary>
      /// Number of sifting phase 1 iterations
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNsiftingPhase1Iterations = new _MultiObjNsiftingPhase1Iterations();
      class _MultiObjNsiftingPhase1Iterations : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNsiftingPhase1Iterations";
        }

        internal override int GetValue() {
          return 6;
        }
      }
      /// <summary>
      /// Number of degenerate iterations
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNdegenerateIterations = new _MultiObjNdegenerateIterations();
      class _MultiObjNdegenerateIterations : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNdegenerateIterations";
        }

        internal override int GetValue() {
          return 7;
        }
      }
      /// <summary>
      /// Number of total iterations
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNiterations = new _MultiObjNiterations();
      class _MultiObjNiterations : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNiterations";
        }

        internal override int GetValue() {
          return 8;
        }
      }
      /// <summary>
      /// Number of phase 1 iterations
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNphase1Iterations = new _MultiObjNphase1Iterations();
      class _MultiObjNphase1Iterations : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNphase1Iterations";
        }

        internal override int GetValue() {
          return 9;
        }
      }
      /// <summary>
      /// Number of primal pushes
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNprimalPushes = new _MultiObjNprimalPushes();
      class _MultiObjNprimalPushes : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNprimalPushes";
        }

        internal override int GetValue() {
          return 10;
        }
      }
      /// <summary>
      /// Number of primal exchanges
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNprimalExchanges = new _MultiObjNprimalExchanges();
      class _MultiObjNprimalExchanges : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNprimalExchanges";
        }

        internal override int GetValue() {
          return 11;
        }
      }
      /// <summary>
      /// Number of dual pushes
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNdualPushes = new _MultiObjNdualPushes();
      class _MultiObjNdualPushes : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNdualPushes";
        }

        internal override int GetValue() {
          return 12;
        }
      }
      /// <summary>
      /// Number of dual exchanges
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNdualExchanges = new _MultiObjNdualExchanges();
      class _MultiObjNdualExchanges : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNdualExchanges";
        }

        internal override int GetValue() {
          return 13;
        }
      }
      /// <summary>
      /// Number of nodes explored
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNnodes = new _MultiObjNnodes();
      class _MultiObjNnodes : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNnodes";
        }

        internal override int GetValue() {
          return 16;
        }
      }
      /// <summary>
      /// Number of nodes remaining
      /// </summary>
      public static readonly MultiObjLongInfo MultiObjNnodesLeft = new _MultiObjNnodesLeft();
      class _MultiObjNnodesLeft : MultiObjLongInfo {
        override public string ToString() {
          return "MultiObjNnodesLeft";
        }

        internal override int GetValue() {
          return 19;
        }
      }
    }


    public abstract class MultiObjNumInfo {
      internal abstract int GetValue();

      protected MultiObjNumInfo() {}
      /// <summary>
      /// Real time in seconds
      /// </summary>
      public static readonly MultiObjNumInfo MultiObjTime = new _MultiObjTime();
      class _MultiObjTime : MultiObjNumInfo {
        override public string ToString() {
          return "MultiObjTime";
        }

        internal override int GetValue() {
          return 2;
        }
      }
      /// <summary>
      /// Deterministic time
      /// </summary>
      public static readonly MultiObjNumInfo MultiObjDetTime = new _MultiObjDetTime();
      class _MultiObjDetTime : MultiObjNumInfo {
        override public string ToString() {
          return "MultiObjDetTime";
        }

        internal override int GetValue() {
          return 3;
        }
      }
      /// <summary>
      /// Objective value
      /// </summary>
      public static readonly MultiObjNumInfo MultiObjObjValue = new _MultiObjObjValue();
      class _MultiObjObjValue : MultiObjNumInfo {
        override public string ToString() {
          return "MultiObjObjValue";
        }

        internal override int GetValue() {
          return 14;
        }
      }
      /// <summary>
      /// Best bound
      /// </summary>
      public static readonly MultiObjNumInfo MultiObjBestObjValue = new _MultiObjBestObjValue();
      class _MultiObjBestObjValue : MultiObjNumInfo {
        override public string ToString() {
          return "MultiObjBestObjValue";
        }

        internal override int GetValue() {
          return 15;
        }
      }
    }
    internal interface AnnotationTraits<T, W, A> where T : Selvato.Annotation
                                        where W : struct {
      int DelIndex(IntPtr env, IntPtr lp, int idx);

      T NewInstance(SelvatoIndex index);

      int Create(IntPtr env, IntPtr lp, string name, W defval);

      int GetIndex(IntPtr env, IntPtr lp, string name, int[] index_p);

      int GetDefault(IntPtr env, IntPtr lp, int idx, A defval);

      int GetAnnotation(IntPtr env, IntPtr lp, int annoidx, int objtype, A values, int itemidx);

      A MakeBuffer(int length);

      W Dereference(A pointer);

      void CopyBuffer(A src, int srcPos, A dest, int destPos, int length);

      int SetAnnotation(IntPtr env, IntPtr lp, int idx, int objtype, int cnt, int[] indices, A values);

      int GetName(IntPtr env, IntPtr lp, int idx, string[] name_p);

      int Count(IntPtr env, IntPtr lp);

      void DelIndicator(IntPtr env, IntPtr lp);
    }

    /// <summary>
    /// Constants for the types of solution pool filters.
    /// </summary>

    public abstract class FilterType {
      /// <summary>
      /// Constant used to specify diversity filter.
      /// </summary>
      public const int Diversity = 1;
      /// <summary>
      /// Constant used to specify range filter.
      /// </summary>
      public const int Range = 2;
    }


    /// <summary>
    /// A reference to a filter in the solution pool.
    /// </summary>

    public class FilterIndex : SelvatoIndex {
      public FilterIndex(int i) : base(i) {}
    }
  }
}
