using System;
using System.Collections;

using ILOG.Concert;


namespace ILOG.SELVATO {

  public partial class Selvato : SelvatoModeler, IDisposable {

      /// <summary>Status code of an error raised inside a callback.</summary>
      public const int CPXERR_CALLBACK = 1006;

      internal static readonly LongAnnotationTraits LONG_TRAITS = new LongAnnotationTraits();

      internal static readonly DoubleAnnotationTraits DOUBLE_TRAITS = new DoubleAnnotationTraits();

      /// <summary>
      /// Frees the problem and closes the environment of this optimizer.
      /// </summary>
      public virtual void Dispose() {
        if (_cplexi != null && _cplexi._env != IntPtr.Zero)
          _cplexi.CallFinit();
      }

      /// <summary>
      /// Installs a generic callback, invoked in the contexts of the mask
      /// (see Callback.Context.Id); a mask of 0 removes it.
      /// </summary>
      public virtual void Use(Callback.Function callback, long contextMask) {
        _cplexi.SetGenericCallback(this, callback, contextMask);
      }

      /// <summary>Installs an aborter: its Abort stops the optimizations of this optimizer.</summary>
      public virtual Aborter Use(Aborter abort) {
        _cplexi.Use(abort.GetImpl());
        return abort;
      }

      /// <summary>Removes an installed aborter.</summary>
      public virtual void Remove(Aborter abort) {
        _cplexi.Remove(abort.GetImpl());
      }

      internal static int[] Var2ind(INumVar[] vars, int start, int length) {
        int[] ind = new int[length];
        for (int i = 0; i < length; i++)
          ind[i] = ((CpxNumVar)vars[start + i]).GetVarIndexValue();
        return ind;
      }

      /// <summary>Creates a goal that adds the ranges as local cuts.</summary>
      public virtual Goal ConstraintGoal(IRange[] rng) {
        return new CpxCutArrayGoal(rng);
      }

      /// <summary>Creates a goal that fails.</summary>
      public virtual Goal FailGoal() {
        return _cplexi.FailGoal();
      }

      /// <summary>Creates a goal that branches into two goals with the given estimates.</summary>
      public virtual Goal Or(Goal goal1, Goal goal2, double est1, double est2) {
        return new CpxOrGoal(goal1, goal2, est1, est2);
      }

      /// <summary>Switches the default search of the goals on or off.</summary>
      public virtual void SetDefaultSearch(bool ds) {
        _cplexi.SetDefaultSearch(ds);
      }

      /// <summary>Creates a lexicographic multi-criterion expression.</summary>
      public virtual SelvatoMultiCriterionExpr StaticLex(INumExpr[] criteria, double[] weights, int[] priorities,
                                                         double[] absTols, double[] relTols, String name) {
        return new CpxMultiCriterionExpr(criteria, weights, priorities, absTols, relTols, name);
      }

      /// <summary>Returns the number of solves of the last multi-objective optimization.</summary>
      public virtual int GetMultiObjNsolves() {
        return _cplexi.GetMultiObjNsolves();
      }

      /// <summary>Returns integer information about a solve of the last multi-objective optimization.</summary>
      public virtual int GetMultiObjInfo(MultiObjIntInfo what, int subprob) {
        return _cplexi.GetMultiObjIntInfo(what.GetValue(), subprob);
      }

      /// <summary>Returns long information about a solve of the last multi-objective optimization.</summary>
      public virtual long GetMultiObjInfo(MultiObjLongInfo what, int subprob) {
        return _cplexi.GetMultiObjLongInfo(what.GetValue(), subprob);
      }

      /// <summary>Returns numeric information about a solve of the last multi-objective optimization.</summary>
      public virtual double GetMultiObjInfo(MultiObjNumInfo what, int subprob) {
        return _cplexi.GetMultiObjNumInfo(what.GetValue(), subprob);
      }

      /// <summary>
      /// The solution status of the last optimization.
      /// </summary>
      [Serializable]
      public class Status {
        public static readonly Status Error = new Status(-1, "Error");
        public static readonly Status Unknown = new Status(0, "Unknown");
        public static readonly Status Feasible = new Status(1, "Feasible");
        public static readonly Status Bounded = new Status(2, "Bounded");
        public static readonly Status Optimal = new Status(3, "Optimal");
        public static readonly Status Infeasible = new Status(4, "Infeasible");
        public static readonly Status Unbounded = new Status(5, "Unbounded");
        public static readonly Status InfeasibleOrUnbounded = new Status(6, "InfeasibleOrUnbounded");

        internal int _status;
        internal String _name;

        internal Status(int status, String name) {
          _status = status;
          _name = name;
        }

        public override String ToString() {
          return _name;
        }
      }

      /// <summary>
      /// The problem types of the engine.
      /// </summary>
      public enum ProblemType : int {
        FixedMILP = SelvatoStubs.CPXPROB_FIXEDMILP,
        FixedMIQP = SelvatoStubs.CPXPROB_FIXEDMIQP
      }

      public partial class Param {
        private static Hashtable _params = new Hashtable();
        private static bool _loaded;

        internal int _id;
        internal String _name;
        internal ParamType _type;

        internal Param(int id, String name, ParamType type) {
          _id = id;
          _name = name;
          _type = type;
        }

        /// <summary>Returns the engine's identifier of this parameter.</summary>
        public virtual int GetValue() {
          return _id;
        }

        private static T Register<T>(T p) where T : Param {
          lock (_params) {
            _params[p._id] = p;
          }
          return p;
        }

        internal static IntParam MakeIntParam(int id, String name) {
          return Register(new IntParam(id, name));
        }

        internal static LongParam MakeLongParam(int id, String name) {
          return Register(new LongParam(id, name));
        }

        internal static DoubleParam MakeDoubleParam(int id, String name) {
          return Register(new DoubleParam(id, name));
        }

        internal static BooleanParam MakeBooleanParam(int id, String name) {
          return Register(new BooleanParam(id, name));
        }

        internal static StringParam MakeStringParam(int id, String name) {
          return Register(new StringParam(id, name));
        }

        // The parameters of the Param hierarchy register themselves when
        // their class is initialized: initialize them all before a look-up.
        private static void Load(Type t) {
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
          foreach (Type n in t.GetNestedTypes(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            if (!n.IsSubclassOf(typeof(Param)) && !n.IsEnum)
              Load(n);
        }

        // The parameters by identifier, all of them registered.
        private static Hashtable Loaded() {
          if (!_loaded) {
            Load(typeof(Param));
            _loaded = true;
          }
          return _params;
        }

        /// <summary>Returns the parameter of the hierarchy with the given identifier, or null.</summary>
        internal static Param FindParam(int id) {
          lock (Loaded()) {
            return (Param)_params[id];
          }
        }

        /// <summary>Returns the parameter of the hierarchy with the given name, or null.</summary>
        internal static Param FindParam(String name) {
          lock (Loaded()) {
            foreach (Param p in _params.Values)           // aliases differ in case only
              if (String.Equals(p._name, name, StringComparison.OrdinalIgnoreCase))
                return p;
          }
          return null;
        }
      }
  }
}
