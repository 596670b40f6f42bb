/*
 * Holds a multi-criterion objective in two forms: a stand-alone criterion expression and an
 * objective built from it. CpxMultiCriterionExpr keeps one numeric expression per criterion, with
 * matching weight, priority and absolute and relative tolerance arrays, filling in defaults when
 * an array is null. CpxMultiObjective takes such an expression, wraps each criterion in its own
 * single objective with the shared sense, and keeps private copies of the parameter arrays. On
 * install it pushes the sense and the criterion count to the SelvatoI, then installs each wrapped
 * objective with its index and parameters. It rebuilds an expression from these parts for cloning
 * and printing.
 */
using System;
using System.Linq;
using ILOG.Concert;

namespace ILOG.SELVATO
{
   /// <summary>
   /// 
   /// <para>
   /// Class representing a multi-criterion expression that belongs to the
   /// SELVATO modeling language.
   /// </para>
   /// 
   /// <para>
   /// An object of this class should be created via a factory method as
   /// provided in the SELVATO modeling API.
   /// </para>
   /// </summary>
   ///
   [Serializable]
   public class CpxMultiCriterionExpr : CpxExtractable, SelvatoMultiCriterionExpr
   {
      /// <summary>
      /// Stored as passed in, not copied, so GetCriteria hands back this same array.
      /// </summary>
      private readonly INumExpr[] _criteria;
      private readonly double[] _weightArray;
      private readonly int[]    _priorityArray;
      private readonly double[] _absTolArray;
      private readonly double[] _relTolArray;
      /// <summary>
      /// Criterion count; every parameter array is built or checked to have exactly this length.
      /// </summary>
      private readonly int      _numObj;

      /// <summary>
      /// Initialize the given array of double values of length size
      /// with the default value, unless the array is non-null, in
      /// which case just check that it is of the right length and
      /// return a copy of it.
      ///
      /// Note that by the time this is called from CpxMultiCriterionExpr's
      /// constructor, the criteria will have already been checked for
      /// being non-null.
      /// </summary>
      private static double[] InitDoubleArray(double[] that, int size, double defaultValue, string arrayName)
      {
         // Either fills a fresh array with defaultValue or copies the caller's array after a
         // length check, so the caller never shares storage with this object. Example: null with
         // size 3 and NaN gives {NaN, NaN, NaN}, while a length-2 array with size 3 throws
         // ArgumentException naming arrayName.
         double[] res = null;
         if (that == null) {
            res = new double[size];
            for (int i = 0; i < size; i++) {
               res[i] = defaultValue;
            }
         }
         else {
            if (that.Length != size) {
               throw new ArgumentException("length of " + arrayName + " != length of criteria");
            }
            res = DoubleArray.CopyOf(that, size);
         }
         return res;
      }

      private static int[] InitPriorityArray(int[] that, int size, string arrayName)
      {
         // Default priorities count down from size-1 to 0, so earlier criteria get larger values.
         // Example: size 3 gives {2, 1, 0}. A non-null array must match size and is copied.
         int[] res;
         if (that == null) {
            res = new int[size];
            for (int i = 0; i < size; i++) {
               // initialize user priorities in decreasing order.
               res[i] = size - 1 - i;
            }
         }
         else {
            if (that.Length != size) {
               throw new ArgumentException("length of " + arrayName + " != length of criteria");
            }
            res = IntArray.CopyOf(that, size);
         }
         return res;
      }

      public CpxMultiCriterionExpr(INumExpr[] criteria, double[] weightArray, int[] priorityArray,
                                   double[] absTolArray, double[] relTolArray,
                                   String name) : base(name)
      {
         // A null criteria array is rejected here; every later use of criteria.Length depends on
         // this check.
         if (criteria == null) {
            throw new ArgumentException("null criteria");
         }
         _criteria        = criteria;
         _numObj          = criteria.Length;
         // Weights and both tolerances default to NaN when not given, and priorities default to
         // descending order, so every array field is non-null after construction.
         _weightArray     = InitDoubleArray(weightArray, _numObj, Double.NaN, "weightArray");
         _priorityArray   = InitPriorityArray(priorityArray, _numObj, "priorityArray");
         _absTolArray     = InitDoubleArray(absTolArray, _numObj, Double.NaN, "absTolArray");
         _relTolArray     = InitDoubleArray(relTolArray, _numObj, Double.NaN, "relTolArray");
      }

      public override ILOG.Concert.ICopyable MakeClone(ILOG.Concert.CloneManager copy)
      {
         // Each criterion is cloned through the CloneManager. The parameter arrays come back from
         // the getters as copies and are copied once more by the constructor.
         INumExpr[] clonedCriteria = new INumExpr[_criteria.Length];
         for ( int i = 0; i < _criteria.Length; ++i ) {
            clonedCriteria[i] = (INumExpr) _criteria[i].MakeClone(copy);
         }
         return new CpxMultiCriterionExpr(clonedCriteria, this.GetWeights(), this.GetPriorities(),
                                          this.GetAbsTols(), this.GetRelTols(), GetName());
      }

      public virtual INumExpr[] GetCriteria()
      {
         return _criteria;
      }
      public virtual double[] GetWeights()
      {
         if (_weightArray != null) {
            // Returns a fresh clone on each call, so callers cannot change the stored weights. The
            // same holds for the other parameter getters below.
            return (double[])_weightArray.Clone();
         }
         else {
            return null;
         }
      }

      public virtual int[] GetPriorities() {
         if (_priorityArray != null) {
            return (int[]) _priorityArray.Clone();
         }
         else {
            return null;
         }
      }

      public virtual double[] GetAbsTols() {
         if (_absTolArray != null) {
            return (double[]) _absTolArray.Clone();
         }
         else {
            return null;
         }
      }

      public virtual double[] GetRelTols() {
         if (_relTolArray != null) {
            return (double[]) _relTolArray.Clone();
         }
         else { 
            return null;
         }
      }

      private static String ArrayToString(object[] array)
      {
         // Formats each element with ToString inside brackets, comma-separated. Example: elements
         // x and y give "[x, y]". A null element throws when ToString is called on it.
         return String.Format("[{0}]", string.Join(", ", array.Select(x => x.ToString()).ToArray<string>()));
      }

      public override String ToString() {
         string name;
         if (GetName() != null) {
            name = GetName();
         } else {
            // Unnamed expressions print as "{MultiCriterion}". The criteria list and each
            // parameter array are then appended inside "StaticLex(...)".
            name = "{MultiCriterion}";
         }
         name += ", " + "StaticLex";
         name += "(" + ArrayToString(GetCriteria());

         if (GetWeights() != null) {
            name += ", weights = " + DoubleArray.ToString(GetWeights());
         }
         if (GetPriorities() != null) {
            name += ", priorities = " + IntArray.ToString(GetPriorities());
         }
         if (GetAbsTols() != null) {
            name += ", abstol = " + DoubleArray.ToString(GetAbsTols());
         }
         if (GetRelTols() != null) {
            name += ", reltol = " + DoubleArray.ToString(GetRelTols());
         }
         name += ")";
         return name;
      }
   }

   /// <summary> An implementation of the multi-objective IloObjective interface
   /// </summary>
   [Serializable]
   public class CpxMultiObjective : CpxAbstractObjective
   {
      /// <summary>
      /// One single objective per criterion, all built with this objective's sense. This array's
      /// length defines the criterion count.
      /// </summary>
      private readonly CpxObjective[] _objArray;
      private readonly double[]       _weightArray;
      private readonly int[]          _priorityArray;
      private readonly double[]       _absTolArray;
      private readonly double[]       _relTolArray;
      private readonly String         _exprName;

      public CpxMultiObjective(ObjectiveSense sense,
                               CpxMultiCriterionExpr expr, String name)
         : base(sense, name) {
         // Each criterion is cast to CpxNumExpr, so a criterion of another INumExpr type throws
         // InvalidCastException here.
         INumExpr[] e = expr.GetCriteria();
         int n = e.Length;
         _objArray = new CpxObjective[n];
         for ( int i = 0; i < n; i++ ) {
            // For now we ignore lexicographic objective names.
            _objArray[i] = new CpxObjective(sense, (CpxNumExpr)e[i], null);
         }
         // The parameter arrays are copied again to length n, so this objective keeps its own
         // storage apart from the expression it was built from.
         _weightArray     = DoubleArray.CopyOf(expr.GetWeights(), n);
         _priorityArray   = IntArray.CopyOf(expr.GetPriorities(), n);
         _absTolArray     = DoubleArray.CopyOf(expr.GetAbsTols(), n);
         _relTolArray     = DoubleArray.CopyOf(expr.GetRelTols(), n);
         _exprName        = expr.GetName();
      }

      public virtual SelvatoMultiCriterionExpr GetMultiObjExpr()
      {
         // With no CloneManager, the returned expression reuses the same criterion expressions
         // that the wrapped objectives hold.
         return GetMultiObjExpr((ILOG.Concert.CloneManager)null);
      }

      internal virtual SelvatoMultiCriterionExpr GetMultiObjExpr(ILOG.Concert.CloneManager copy)
      {
         // Rebuilds a criterion expression from the wrapped objectives. With a CloneManager, each
         // expression is cloned; without one, it is shared.
         INumExpr[] criteria = new INumExpr[_objArray.Length];
         for ( int i = 0; i < _objArray.Length; i++ ) {
            if ( copy == null ) {
               criteria[i] = _objArray[i].GetExpr();
            }
            else {
               criteria[i] = (INumExpr)_objArray[i].GetExpr().MakeClone(copy);
            }
         }
         return new CpxMultiCriterionExpr(criteria, _weightArray, _priorityArray,
                                          _absTolArray, _relTolArray, _exprName);
      }
      
      public override ILOG.Concert.ICopyable MakeClone(ILOG.Concert.CloneManager copy)
      {
         // Cloning goes through a cloned criterion expression and the constructor, so the new
         // objective gets fresh wrapped objectives and fresh array copies.
         CpxMultiCriterionExpr expr = (CpxMultiCriterionExpr)this.GetMultiObjExpr(copy);
         return new CpxMultiObjective(GetSense(),expr, GetName());
      }

      internal override void RemoveVars(SelvatoIndex mark)
      {
         // Forwards variable removal to every wrapped objective, since they hold the criterion
         // expressions.
         for ( int idx = 0; idx < _objArray.Length; idx++ ) {
            _objArray[idx].RemoveVars(mark);
         }
      }

      internal override bool IsQO() {
         return false;
      }

      internal override void InstallCon(SelvatoI cpx)
      {
         if (cpx == null) {
            throw new ArgumentException();
         }
         cpx.CheckSelvatoI(this);
         // A second install on an already installed objective returns early after the
         // CheckSelvatoI call.
         if (IsInstalledExt()) {
            return;
         }
         SetSelvatoI(cpx);
         int n = _objArray.Length;
         // Every parameter array must match the objective count. Otherwise CpxRuntimeException is
         // thrown, after SetSelvatoI has already run.
         if (_weightArray.Length != n || _priorityArray.Length != n ||
             _absTolArray.Length != n || _relTolArray.Length != n) {
            throw new CpxRuntimeException();
         }
         // The sense and the total count go to the SelvatoI before any per-criterion install. Each
         // wrapped objective then receives its index i with that index's weight, priority and
         // tolerances.
         cpx.SetSense(_sense.GetValue());
         cpx.SetNumObjs(n);
         for (int i = 0; i < n; i++) {
            CpxObjective.MultiObjArg arg =
               new CpxObjective.MultiObjArg(i, _weightArray[i],
                                            _priorityArray[i],
                                            _absTolArray[i],
                                            _relTolArray[i]);
            _objArray[i].InstallCon(cpx, arg);
         }
      }


      internal override void UninstallCon()
      {
         // Does nothing unless installed. Otherwise it clears the multi-objective setup on the
         // SelvatoI, uninstalls every wrapped objective, and finally detaches.
         if (!IsInstalledExt()) {
            return;
         }
         GetSelvatoI().ClearMultiObj();
         for ( int i = 0; i < _objArray.Length; i++ ) {
            _objArray[i].UninstallCon();
         }
         SetSelvatoI(null);
      }

      internal override void End()
      {
         // The multi-objective setup is cleared only while installed, but the wrapped objectives
         // are ended in every case before the base End runs.
         if (IsInstalledExt()) {
            GetSelvatoI().ClearMultiObj();
         }
         for (int i = 0; i < _objArray.Length; i++) {
            _objArray[i].End();
         }
         base.End();
      }

      /// <summary>
      /// A multi-criterion objective has no single expression or constant. Every single-expression
      /// accessor below throws NotSupportedException with this message; NumCriteria and
      /// GetCriterion give access instead.
      /// </summary>
      private static readonly String UNSUPPORTED_MSG = "not supported for multi-criterion objective";

      public virtual INumExpr GetExpr()
      {
         throw new NotSupportedException(UNSUPPORTED_MSG);
      }

      public virtual void SetExpr(INumExpr expr)
      {
         throw new NotSupportedException(UNSUPPORTED_MSG);
      }

      public override INumExpr Expr
      {
         get { return GetExpr(); }
         set { SetExpr(value); }
      }

      private void ClearExprInternal() {
         throw new NotSupportedException(UNSUPPORTED_MSG);
      }

      public override void ClearExpr() { ClearExprInternal(); }


      public override String ToString()
      {
         String fmt = "{0} {1} : {2}";
         SelvatoMultiCriterionExpr expr = null;
         // A Concert exception raised while rebuilding the expression is rethrown wrapped in
         // CpxRuntimeException. Output reads "sense name : expression", with an empty name when
         // unnamed.
         try {
            expr = GetMultiObjExpr();
         }
         catch (ILOG.Concert.Exception e) {
            throw new CpxRuntimeException(e);
         }
         return String.Format(fmt, GetSense(), (GetName() == null ? "" : GetName()), (expr == null ? "" : expr.ToString()));
      }

      public override double Constant {
         get {
            throw new NotSupportedException(UNSUPPORTED_MSG);
         }
         set {
            throw new NotSupportedException(UNSUPPORTED_MSG);
         }
      }

      public override bool IsMultiCrit {
         get {
            return true;
         }
      }

      public override int NumCriteria {
         get {
            return _objArray.Length;
         }
      }

      public override ILOG.Concert.INumExpr GetCriterion(int i) {
         // No bounds check: an index outside 0..NumCriteria-1 throws from the array access.
         return _objArray[i].Expr;
      }
   }

   /// <summary>
   /// 
   /// <para>
   /// This class is the base class for all objects in the SELVATO modeling API
   /// that implement the IloObjective interface provided in the library.
   /// </para>
   /// 
   /// <para>
   /// Do not instantiate directly.
   /// </para>
   /// </summary>

   [Serializable]
   public abstract class CpxAbstractObjective : CpxExtractable, ILOG.Concert.IObjective
   {
      /// <summary>
      /// Held locally and also pushed to the SelvatoI by SetSense while installed.
      /// </summary>
      internal ILOG.Concert.ObjectiveSense _sense;

      /// <summary>
      /// Unnamed objectives default to minimization through the chained constructors.
      /// </summary>
      internal CpxAbstractObjective() : this(null) { }

      internal CpxAbstractObjective(String name)
         : this(ILOG.Concert.ObjectiveSense.Minimize, name) { }

      internal CpxAbstractObjective(ILOG.Concert.ObjectiveSense sense,
                                    String name)
         : base(name) {
         _sense = sense;
      }

      public virtual ILOG.Concert.ObjectiveSense GetSense()
      {
         return _sense;
      }

      public virtual void SetSense(ILOG.Concert.ObjectiveSense sense)
      {
         // The SelvatoI is updated before the field, so if that call throws, _sense keeps its old
         // value.
         if (IsInstalledExt()) {
            GetSelvatoI().SetSense(sense.GetValue());
         }
         _sense = sense;
      }

      public ILOG.Concert.ObjectiveSense Sense
      {
         get { return GetSense(); }
         set { SetSense(value); }
      }

      /// <summary>
      /// Removes variables flagged by mark from the objective's expressions.
      /// </summary>
      internal abstract void  RemoveVars(SelvatoIndex mark);
      internal abstract bool  IsQO();
      /// <summary>
      /// Single-expression access. The multi-criterion subclass throws NotSupportedException for
      /// it.
      /// </summary>
      public abstract ILOG.Concert.INumExpr Expr {
         get;
         set;
      }

      /// <summary>
      /// Single-objective operation. The multi-criterion subclass throws NotSupportedException for
      /// it.
      /// </summary>
      public abstract void ClearExpr();

      /// <summary>
      /// Constant term of a single objective. The multi-criterion subclass throws on both get and
      /// set.
      /// </summary>
      public abstract double Constant {
         get;
         set;
      }

      /// <summary>
      /// Gets whether the objective function is with multiple criteria or
      /// not.
      /// <para>
      /// A multiple criteria objective function is one that associates a set
      /// of criteria to an objective rather than an expression.
      /// </para>
      /// <para>
      /// Only multiple criteria objective functions can be used in a
      /// multi-objective optimization problem.
      /// </para>
      /// </summary>
      /// <returns> true if multi-criterion and false otherwise
      ///
      /// </returns>
      public abstract bool IsMultiCrit { get; }

      /// <summary>
      /// Gets the number of criteria for this instance.
      /// </summary>
      /// <returns> the number of criteria for this instance
      ///
      /// </returns>
      public abstract int NumCriteria { get; }

      /// <summary>
      /// Gets the criterion with given index.
      /// </summary>
      /// <param name="i"> the index of the criterion to retrieve
      /// </param>
      /// <returns> the criterion (expression) with that index
      ///
      /// </returns>
      public abstract ILOG.Concert.INumExpr GetCriterion(int i);
   }
}
