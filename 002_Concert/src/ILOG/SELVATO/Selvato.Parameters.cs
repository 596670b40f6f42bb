using System;
using System.Collections.Generic;
namespace ILOG.SELVATO
{
  /** <summary>
  /// A wrapper of a SELVATO instance for solving linear, quadratic, and many other
  /// types of optimization models.
  /// </summary>
  ///
  /// <remarks>
  /// <para>
  /// The IloSelvato class defines an instance of the SELVATO optimizer. After extracting an
  /// optimization model from a SELVATO modeling object, calling the <see cref="Solve"/>
  /// method on this SELVATO instance starts the optimizer to find the solution to the
  /// optimization problem defined by the model.
  /// </para>
  ///
  /// <para>
  /// For example, to solve a linear optimization model, that is, an LP, use the <see cref="Solve"/>
  /// method to start the LP optimizer. This method returns the status of the optimizer, and if
  /// that status indicates success, then the primal and dual solutions of the LP can
  /// be queried using various methods, e.g., <see cref="GetObjValue()"/>, <see cref="GetValue()"/>
  /// and so on.
  /// </para>
  ///
  /// There are many wide varieties of parameters that can control all aspects
  /// of the optimization behavior. Different types of parameters are available, like
  /// numeric parameters (derived from <see cref="NumParam"/>, Boolean parameters
  /// (derived from <see cref="BooleanParam"/>), and so on. The current value of a parameter
  /// can be changed using one of the <c>SetParam</c> methods, and can be queried with
  /// one of the <c>GetParam</c> methods.
  /// </remarks> */
  public partial class Selvato : SelvatoModeler, System.IDisposable
  {
    /// <summary>
    /// A subclass of parameter specification for parameters whose values are integer types.
    /// </summary>
    public partial class LongParam : Selvato.Param
    {
      /// <summary>
      /// Param for parameter "Aggregator Fill".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam AggFill = new Selvato.LongParam(1002, "AggFill");
      /// <summary>
      /// Param for parameter "nonzero read limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam NzReadLim = new Selvato.LongParam(1024, "NzReadLim");
      /// <summary>
      /// Param for parameter "Nonzeros read limit for quadratic section in read method".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam QPNzReadLim = new Selvato.LongParam(4001, "QPNzReadLim");
      /// <summary>
      /// Param for parameter "simplex iterations".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam ItLim = new Selvato.LongParam(1020, "ItLim");
      /// <summary>
      /// Param for parameter "limit of iterations for SIFTING method".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam SiftItLim = new Selvato.LongParam(1078, "SiftItLim");
      /// <summary>
      /// Param for parameter "barrier iterations limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam BarItLim = new Selvato.LongParam(3012, "BarItLim");
      /// <summary>
      /// Param for parameter "limit on number of barrier centering corrections".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam BarMaxCor = new Selvato.LongParam(3013, "BarMaxCor");
      /// <summary>
      /// Param for parameter "Interval for Node logging".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam BBInterval = new Selvato.LongParam(2039, "BBInterval");
      /// <summary>
      /// Param for parameter "Limit on number cut separation passes".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam CutPass = new Selvato.LongParam(2056, "CutPass");
      /// <summary>
      /// Param for parameter "Limit on the number of passes at the root node for the fractional cut generator".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam FracPass = new Selvato.LongParam(2050, "FracPass");
      /// <summary>
      /// Param for parameter "heuristics invoking frequency".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam HeurFreq = new Selvato.LongParam(2031, "HeurFreq");
      /// <summary>
      /// Param for parameter "Logging interval".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam MIPInterval = new Selvato.LongParam(2013, "MIPInterval");
      /// <summary>
      /// Param for parameter "node limit for branch and bound".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam NodeLim = new Selvato.LongParam(2017, "NodeLim");
      /// <summary>
      /// Param for parameter "limit on integer solutions count".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam IntSolLim = new Selvato.LongParam(2015, "IntSolLim");
      /// <summary>
      /// Param for parameter "limit on strong branching iterations".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam StrongItLim = new Selvato.LongParam(2046, "StrongItLim");
      /// <summary>
      /// Param for parameter "frequency for RINS heuristic".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam RINSHeur = new Selvato.LongParam(2061, "RINSHeur");
      /// <summary>
      /// Param for parameter "MIP RepairTries".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam RepairTries = new Selvato.LongParam(2067, "RepairTries");
      /// <summary>
      /// Param for parameter "subMIP solve start in number of nodes".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam PolishAfterNode = new Selvato.LongParam(2128, "PolishAfterNode");
      /// <summary>
      /// Param for parameter "subMIP start in number of integer solutions".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam PolishAfterIntSol = new Selvato.LongParam(2129, "PolishAfterIntSol");
      /// <summary>
      /// Param for parameter "Network iterations limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam NetItLim = new Selvato.LongParam(5001, "NetItLim");
      /// <summary>
      /// Param for parameter "subMIP node limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam SubMIPNodeLimit = new Selvato.LongParam(2212, "SubMIPNodeLimit");
      /// <summary>
      /// Param for parameter "limit on warning messages".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.LongParam WarningLimit = new Selvato.LongParam(1157, "WarningLimit");

    }
    /// <summary>
    /// A subclass of parameter specification for parameters whose values are double types.
    /// </summary>
    public class DoubleParam : Selvato.Param
    {
      /// <summary>
      /// Constructor.
      /// </summary>
      public DoubleParam(int val, string name) : base(val, name, Selvato.Param.ParamType.DOUBLE)
      {
      }

      /// <summary>
      /// Param for parameter "EpMrk".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam EpMrk = new Selvato.DoubleParam(1013, "EpMrk");
      /// <summary>
      /// Param for parameter "optimality tolerance".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam EpOpt = new Selvato.DoubleParam(1014, "EpOpt");
      /// <summary>
      /// Param for parameter "pricing moves tolerance".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam EpPer = new Selvato.DoubleParam(1015, "EpPer");
      /// <summary>
      /// Param for parameter "feasibility tolerance".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam EpRHS = new Selvato.DoubleParam(1016, "EpRHS");
      /// <summary>
      /// Param for parameter "optimality tolerance for Network optimizing".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam NetEpOpt = new Selvato.DoubleParam(5002, "NetEpOpt");
      /// <summary>
      /// Param for parameter "feasibility tolerance for Network optimizing".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam NetEpRHS = new Selvato.DoubleParam(5003, "NetEpRHS");
      /// <summary>
      /// Param for parameter "timing limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam TiLim = new Selvato.DoubleParam(1039, "TiLim");
      /// <summary>
      /// Param for parameter "Deterministic time limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam DetTiLim = new Selvato.DoubleParam(1127, "DetTiLim");
      /// <summary>
      /// Param for parameter "Tuning time limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam TuningTiLim = new Selvato.DoubleParam(1112, "TuningTiLim");
      /// <summary>
      /// Param for parameter "Deterministic tuning time limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam TuningDetTiLim = new Selvato.DoubleParam(1139, "TuningDetTiLim");
      /// <summary>
      /// Param for parameter "Objective bound tolerance".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam BtTol = new Selvato.DoubleParam(2002, "BtTol");
      /// <summary>
      /// Param for parameter "cutoff value for simplex ObjLim".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam CutLo = new Selvato.DoubleParam(2006, "CutLo");
      /// <summary>
      /// Param for parameter "cutoff value for simplex ObjLimit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam CutUp = new Selvato.DoubleParam(2007, "CutUp");
      /// <summary>
      /// Param for parameter "relative tree gap tolerance".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam EpGap = new Selvato.DoubleParam(2009, "EpGap");
      /// <summary>
      /// Param for parameter "integrality tolerance".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam EpInt = new Selvato.DoubleParam(2010, "EpInt");
      /// <summary>
      /// Param for parameter "absolute tree gap tolerance".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam EpAGap = new Selvato.DoubleParam(2008, "EpAGap");
      /// <summary>
      /// Param for parameter "Epsilon used for enforcing relaxation mode".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam EpRelax = new Selvato.DoubleParam(2073, "EpRelax");
      /// <summary>
      /// Param for parameter "Objective value at which to stop the MIP solution process".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam LowerObjStop = new Selvato.DoubleParam(2233, "LowerObjStop");
      /// <summary>
      /// Param for parameter "objective difference for populated solutions".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam ObjDif = new Selvato.DoubleParam(2019, "ObjDif");
      /// <summary>
      /// Param for parameter "objective value lower limit for MIP".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam ObjLLim = new Selvato.DoubleParam(1025, "ObjLLim");
      /// <summary>
      /// Param for parameter "objective value upper limit for MIP".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam ObjULim = new Selvato.DoubleParam(1026, "ObjULim");
      /// <summary>
      /// Param for parameter "Absolute gap at which a subMIP is called when coupling with another optimizer".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam PolishAfterEpAGap = new Selvato.DoubleParam(2126, "PolishAfterEpAGap");
      /// <summary>
      /// Param for parameter "Relative gap at which a subMIP is called when coupling with another optimizer".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam PolishAfterEpGap = new Selvato.DoubleParam(2127, "PolishAfterEpGap");
      /// <summary>
      /// Param for parameter "subMIP start in number of seconds".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam PolishAfterTime = new Selvato.DoubleParam(2130, "PolishAfterTime");
      /// <summary>
      /// Param for parameter "subMIP start in deterministic seconds".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam PolishAfterDetTime = new Selvato.DoubleParam(2151, "PolishAfterDetTime");
      /// <summary>
      /// Param for parameter "probing time limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam ProbeTime = new Selvato.DoubleParam(2065, "ProbeTime");
      /// <summary>
      /// Param for parameter "probing deterministic time limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam ProbeDetTime = new Selvato.DoubleParam(2150, "ProbeDetTime");
      /// <summary>
      /// Param for parameter "relative objective difference for populated solutions".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam RelObjDif = new Selvato.DoubleParam(2022, "RelObjDif");
      /// <summary>
      /// Param for parameter "factor for limiting growth of cuts".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam CutsFactor = new Selvato.DoubleParam(2033, "CutsFactor");
      /// <summary>
      /// Param for parameter "MIP search tree size limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam TreLim = new Selvato.DoubleParam(2027, "TreLim");
      /// <summary>
      /// Param for parameter "Relative solution pool gap limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam SolnPoolGap = new Selvato.DoubleParam(2105, "SolnPoolGap");
      /// <summary>
      /// Param for parameter "Absolute solution pool gap limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam SolnPoolAGap = new Selvato.DoubleParam(2106, "SolnPoolAGap");
      /// <summary>
      /// Param for parameter "Objective value at which to stop the MIP solution process".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam UpperObjStop = new Selvato.DoubleParam(2234, "UpperObjStop");
      /// <summary>
      /// Param for parameter "Memory available for working storage".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam WorkMem = new Selvato.DoubleParam(1065, "WorkMem");
      /// <summary>
      /// Param for parameter "complementarity tolerance".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam BarEpComp = new Selvato.DoubleParam(3002, "BarEpComp");
      /// <summary>
      /// Param for parameter "QCPComplementarityTolerance".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam BarQCPEpComp = new Selvato.DoubleParam(3020, "BarQCPEpComp");
      /// <summary>
      /// Param for parameter "barrier convergence rate limit".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam BarGrowth = new Selvato.DoubleParam(3003, "BarGrowth");
      /// <summary>
      /// Param for parameter "dual objective value limit for BARRIER".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam BarObjRng = new Selvato.DoubleParam(3004, "BarObjRng");
      /// <summary>
      /// Param for parameter "Epsilon used for linear constraints and components of constraints".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam EpLin = new Selvato.DoubleParam(2068, "EpLin");
      /// <summary>
      /// Param for parameter "Tolerance for determining whether or not to generate feasibility cuts in a Benders decomposition application".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam BendersFeasCutTol = new Selvato.DoubleParam(1509, "BendersFeasCutTol");
      /// <summary>
      /// Param for parameter "Tolerance for determining whether or not to generate optimality cuts in a Benders decomposition application".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam BendersOptCutTol = new Selvato.DoubleParam(1510, "BendersOptCutTol");
      /// <summary>
      /// Param for parameter "heuristic effort".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.DoubleParam HeuristicEffort = new Selvato.DoubleParam(2120, "HeuristicEffort");
    }
    /// <summary>
    /// A subclass of parameter specification for parameters whose values are String types.
    /// </summary>
    public class StringParam : Selvato.Param
    {
      /// <summary>
      /// Constructor.
      /// </summary>
      public StringParam(int val, string name) : base(val, name, Selvato.Param.ParamType.STRING)
      {
      }

      /// <summary>
      /// Param for parameter "SELVATO working directory".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.StringParam WorkDir = new Selvato.StringParam(1064, "WorkDir");
      /// <summary>
      /// Param for parameter "File I/O Encoding".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.StringParam FileEncoding = new Selvato.StringParam(1129, "FileEncoding");
      /// <summary>
      /// Param for parameter "Incumbent Solution File Name Prefix".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.StringParam IntSolFilePrefix = new Selvato.StringParam(2143, "IntSolFilePrefix");
      /// <summary>
      /// Param for parameter "Control which CPU processors SELVATO uses".
      /// </summary>
      [System.Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly Selvato.StringParam CPUMask = new Selvato.StringParam(1144, "CPUMask");
    }

    /// <summary>
    /// This class defines a set of parameters and their values.
    /// </summary>
    /// <remarks>
    /// The SELVATO object now enables several parameters to be changed at once, and this can
    /// speed up the operation of changing parameters, if there are many different parameters
    /// to be changed, and also reduce the likelihood of accidentally leaving some parameters
    /// in an unintended state.
    ///
    /// A ParameterSet object can be used to define a collection of parameters and their desired
    /// values. For example, to prepare for solving a root relaxation followed by a MIP
    /// solution involving all integer and continuous variables, one could define the
    /// parameters required for both stages and store them in different ParameterSet
    /// objects. Then switching between these stages can be done with just one command
    /// to change the parameters use the parameter set configured for relaxation, and
    /// switching back can be accomplished with another command.
    /// </remarks>
    [Serializable()]
    public class ParameterSet
    {
      /// <summary>
      /// Clear this ParameterSet object, that is, reset the count of parameters and all
      /// references to existing parameter objects.
      /// </summary>
      /// <seealso cref="SetParam(Selvato.IntParam, int)"/>
      /// <seealso cref="SetParam(Selvato.LongParam, long)"/>
      /// <seealso cref="SetParam(Selvato.StringParam, System.String)"/>
      /// <seealso cref="SetParam(Selvato.BooleanParam, bool)"/>
      /// <seealso cref="SetParam(Selvato.DoubleParam, double)"/>
      public virtual void Clear()
      {
        // After Clear every GetParam call throws until values are set again, and ApplyTo sends
        // nothing.
        _params.Clear();
      }

      private void SetObjectParam(int key, System.Object value)
      {
        // Dictionary.Add throws ArgumentException on an existing key, so an existing entry is
        // removed first. The new value replaces the old one whatever its boxed type, so the last
        // SetParam call for a key wins.
        if (_params.ContainsKey(key))
        {
          _params.Remove(key);
        }
        _params.Add(key, value);
      }

      /// <summary>
      /// Set an integer parameter in this ParameterSet object to a specified value.
      /// </summary>
      ///
      /// <param name="which"> An Selvato.IntParam. </param>
      /// <param name="val"> The value to be set. </param>
      ///
      public virtual void SetParam(Selvato.IntParam which, int val)
      {
        // Parameters that also accept long values are boxed as long, not int. GetParam(IntParam)
        // and ApplyTo rely on that: GetParam unboxes such keys as long, and ApplyTo chooses
        // between the int and long native setters only for long entries. A boxed int cannot be
        // unboxed as long, so storing an int here would make GetParam throw InvalidCastException.
        if (which.AlsoLong())
          _setParam(which.GetValue(), (long)val);
        else
          _setParam(which.GetValue(), val);
      }

      /// <summary>
      /// The int, long, bool, double and string overloads differ only in the boxed type they store.
      /// Overload resolution on the static type of the value picks one, so a cast at the call site
      /// decides how the value is later read back.
      /// </summary>
      internal virtual void _setParam(int key, int val)
      {
        SetObjectParam(key, val);
      }

      /// <summary>
      /// Set a long parameter in this ParameterSet object to a specified value.
      /// </summary>
      ///
      /// <param name="which"> An Selvato.LongParam. </param>
      /// <param name="val"> The value to be set. </param>
      ///
      public virtual void SetParam(Selvato.LongParam which, long val)
      {
        _setParam(which.GetValue(), val);
      }

      internal virtual void _setParam(int key, long val)
      {
        SetObjectParam(key, val);
      }

      /// <summary>
      /// Set a string parameter in this ParameterSet object to a specified value.
      /// </summary>
      ///
      /// <param name="which"> An Selvato.StringParam. </param>
      /// <param name="val"> The value to be set. </param>
      ///
      public virtual void SetParam(Selvato.StringParam which, System.String val)
      {
        _setParam(which.GetValue(), val);
      }

      internal virtual void _setParam(int key, System.String val)
      {
        SetObjectParam(key, val);
      }

      /// <summary>
      /// Set a Boolean parameter in this ParameterSet object to a specified value.
      /// </summary>
      ///
      /// <param name="which"> A Selvato.BooleanParam. </param>
      /// <param name="val"> The value to be set. </param>
      ///
      public virtual void SetParam(Selvato.BooleanParam which, bool val)
      {
        _setParam(which.GetValue(), val);
      }

      internal virtual void _setParam(int key, bool val)
      {
        SetObjectParam(key, val);
      }

      /// <summary>
      /// Set a double parameter in this ParameterSet object to a specified value.
      /// </summary>
      ///
      /// <param name="which"> A Selvato.DoubleParam. </param>
      /// <param name="val"> The value to be set. </param>
      ///
      public virtual void SetParam(Selvato.DoubleParam which, double val)
      {
        _setParam(which.GetValue(), val);
      }

      internal virtual void _setParam(int key, double val)
      {
        SetObjectParam(key, val);
      }

      /// <summary>
      /// Get the current integer value of a specified parameter currently
      /// contained in a ParameterSet object.
      /// </summary>
      /// <param name="which"> An Selvato.IntParam. </param>
      /// <returns> An integer value. </returns>
      ///
      /// <remarks>
      /// <para>
      /// If the specified parameter is not currently in the parameter set then
      /// an ILOG.Concert.Exception will be thrown.
      /// </para>
      /// </remarks>
      public virtual int GetParam(Selvato.IntParam which)
      {
        int key = which.GetValue();
        // A missing key throws rather than falling back to a solver value. The set only knows
        // values put into it by SetParam or ExtractFrom.
        if (_params.ContainsKey(key))
        {
          if (which.AlsoLong())
          {
            // Long-capable keys are stored as long by SetParam(IntParam), so they are unboxed as
            // long here and narrowed to int by TruncateLong.
            return SelvatoI.TruncateLong((long)_params[key]);
          }
          else
          {
            // Unboxing needs the exact stored type. A value stored under this key as long, bool or
            // any other type throws InvalidCastException rather than being converted.
            return (int)_params[key];
          }
        }
        else
        {
          throw new ILOG.Concert.Exception("Parameter not in ParameterSet");
        }
      }

      /// <summary>
      /// Get the current long value of a specified parameter currently
      /// contained in a ParameterSet object.
      /// </summary>
      ///
      /// <param name="which"> An Selvato.LongParam. </param>
      ///
      /// <returns> A long value. </returns>
      ///
      /// <seealso cref="SetParam(Selvato.IntParam, int)"/>
      /// <seealso cref="SetParam(Selvato.LongParam, long)"/>
      /// <seealso cref="SetParam(Selvato.StringParam, System.String)"/>
      /// <seealso cref="SetParam(Selvato.BooleanParam, bool)"/>
      /// <seealso cref="SetParam(Selvato.DoubleParam, double)"/>
      public virtual long GetParam(Selvato.LongParam which)
      {
        int key = which.GetValue();
        if (_params.ContainsKey(key))
        {
          // Unboxing needs a boxed long. A value stored through SetParam(IntParam) for a key
          // without AlsoLong is a boxed int and throws InvalidCastException.
          return (long)_params[key];
        }
        else
        {
          throw new ILOG.Concert.Exception("Parameter not in ParameterSet");
        }
      }

      /// <summary>
      /// Get the current string value of a specified parameter currently
      /// contained in a ParameterSet object.
      /// </summary>
      /// <param name="which"> An Selvato.StringParam. </param>
      /// <returns> A string value. </returns>
      ///
      /// <remarks>
      /// <para>
      /// If the specified parameter is not currently in the parameter set then
      /// an ILOG.Concert.Exception will be thrown.
      /// </para>
      /// </remarks>
      public virtual System.String GetParam(Selvato.StringParam which)
      {
        int key = which.GetValue();
        if (_params.ContainsKey(key))
        {
          // A null stored through SetParam(StringParam) comes back as null, since casting null to
          // string does not fail.
          return (string)_params[key];
        }
        else
        {
          throw new ILOG.Concert.Exception("Parameter not in ParameterSet");
        }
      }

      /// <summary>
      /// Get the current Boolean value of a specified parameter currently contained
      /// in a ParameterSet object.
      /// </summary>
      /// <param name="which"> A Selvato.BooleanParam. </param>
      ///
      /// <returns> A Boolean value. </returns>
      ///
      /// <seealso cref="SetParam(Selvato.IntParam, int)"/>
      /// <seealso cref="SetParam(Selvato.LongParam, long)"/>
      /// <seealso cref="SetParam(Selvato.StringParam, System.String)"/>
      /// <seealso cref="SetParam(Selvato.BooleanParam, bool)"/>
      /// <seealso cref="SetParam(Selvato.DoubleParam, double)"/>
      public virtual bool GetParam(Selvato.BooleanParam which)
      {
        int key = which.GetValue();
        if (_params.ContainsKey(key))
        {
          // The value must have been stored as bool. An int under the same key throws
          // InvalidCastException.
          return (bool)(_params[key]);
        }
        else
        {
          throw new ILOG.Concert.Exception("Parameter not in ParameterSet");
        }
      }

      /// <summary>
      /// Get the current double value of a specified parameter currently
      /// contained in a ParameterSet object.
      /// </summary>
      /// <param name="which"> A Selvato.DoubleParam. </param>
      ///
      /// <returns> A double value. </returns>
      ///
      /// <seealso cref="SetParam(Selvato.IntParam, int)"/>
      /// <seealso cref="SetParam(Selvato.LongParam, long)"/>
      /// <seealso cref="SetParam(Selvato.StringParam, System.String)"/>
      /// <seealso cref="SetParam(Selvato.BooleanParam, bool)"/>
      /// <seealso cref="SetParam(Selvato.DoubleParam, double)"/>
      public virtual double GetParam(Selvato.DoubleParam which)
      {
        int key = which.GetValue();
        if (_params.ContainsKey(key))
        {
          // The value must have been stored as double. An int or long under the same key is not
          // widened; the cast throws.
          return (double)_params[key];
        }
        else
        {
          throw new ILOG.Concert.Exception("Parameter not in ParameterSet");
        }
      }

      internal virtual void ApplyTo(SelvatoI selvato)
      {
        System.Collections.Generic.Dictionary<int, object>.KeyCollection keys = _params.Keys;
        // Keys come in Dictionary enumeration order, which is not a documented order, so no
        // parameter may depend on being applied before another. If a native setter throws, the
        // entries already visited have been passed to the solver and the rest have not.
        foreach (int key in keys)
        {
          object val = _params[key];
          // Booleans are kept as bool in the set and handed to the solver through the int setter
          // after BoolToInt. An entry of any other type is skipped silently. That includes a null
          // string, because `is` never matches null.
          if (val is bool)
          {
            int ival = SelvatoI.BoolToInt((bool)val);
            selvato.SetIntParam(key, ival);
          }
          else if (val is int)
          {
            selvato.SetIntParam(key, (int)val);
          }
          else if (val is long)
          {
            // A long entry goes through the int setter, narrowed by TruncateLong, when the solver
            // reports type code 1 for the key. That is the same code ExtractFrom reads with the
            // int or bool getters. Any other code uses the long setter, so a value stored by
            // SetParam(IntParam) for a long-capable key can reach either kind of native parameter.
            if (selvato.GetParamType(key) == 1)
              selvato.SetIntParam(key, SelvatoI.TruncateLong((long)val));
            else
              selvato.SetLongParam(key, (long)val);
          }
          else if (val is double)
          {
            selvato.SetDoubleParam(key, (double)val);
          }
          else if (val is string)
          {
            selvato.SetStringParam(key, (string)val);
          }
        }
      }

      internal virtual void ExtractFrom(SelvatoI selvato)
      {
        // The set is emptied before the native query, so its earlier contents are lost even when
        // the query or a later step throws. After success it holds exactly the parameters the
        // solver reports as changed.
        Clear();
        int SIZE = 1000;
        int[] cnt = new int[1];
        int[] status = new int[1];
        int[] ids = new int[SIZE];
        // The one-element arrays act as out arguments: cnt receives the number of ids the loop
        // reads from ids, and status a value the next check treats as an error when negative. SIZE
        // is the capacity passed along with the ids buffer.
        selvato.CALL(SelvatoStubs.CPXgetchgparam(selvato.GetEnv(), cnt, ids, SIZE, status));
        // A negative status raises CpxRuntimeException; the set is already empty at this point.
        if (status[0] < 0)
        {
          throw new CpxRuntimeException();
        }
        for (int i = 0; i < cnt[0]; ++i)
        {
          int id = ids[i];
          switch (selvato.GetParamType(id))
          {
            case 1:
              // Boolean parameters share type code 1 with integer ones, so IsBoolParam separates
              // them. Storing them as bool makes the stored type match what GetParam(BooleanParam)
              // unboxes and what ApplyTo converts with BoolToInt.
              if (selvato.IsBoolParam(id))
              {
                _setParam(id, selvato.GetBoolParam(id));
              }
              else
              {
                _setParam(id, selvato.GetIntParam(id));
              }
              break;
            case 4:
              _setParam(id, selvato.GetLongParam(id));
              break;
            case 2:
              _setParam(id, selvato.GetDoubleParam(id));
              break;
            case 3:
              _setParam(id, selvato.GetStringParam(id));
              break;
            // Any other type code aborts with CpxRuntimeException; ids processed before it stay in
            // the set.
            default:
              throw new CpxRuntimeException();
          }
        }
      }

      /// <summary>
      /// Maps a native parameter id to its boxed value. ApplyTo, the GetParam methods and
      /// GetEnumerator all dispatch on the boxed type (bool, int, long, double or string), so it
      /// must match the setter that stored it. The dictionary is serialized with the [Serializable]
      /// set.
      /// </summary>
      private readonly System.Collections.Generic.Dictionary<int, object> _params = new System.Collections.Generic.Dictionary<int, object>();
      /// <summary>
      /// Builds a Parameter for a key unknown to Param.FindParam. The Param is created on the spot
      /// with the name "HIDDEN", and its subclass is chosen from the runtime type of the stored
      /// value, so the item's GetType code matches what was stored.
      /// </summary>
      private Selvato.Parameter _getHiddenParam(int which, System.Object value)
      {
        if (value is bool)
        {
          return new Selvato.BooleanParameter(new Selvato.BooleanParam(which, "HIDDEN"), (bool)value);
        }
        else if (value is int)
        {
          return new Selvato.IntParameter(new Selvato.IntParam(which, "HIDDEN"), (int)value);
        }
        else if (value is long)
        {
          return new Selvato.LongParameter(new Selvato.LongParam(which, "HIDDEN"), (long)value);
        }
        else if (value is double)
        {
          return new Selvato.DoubleParameter(new Selvato.DoubleParam(which, "HIDDEN"), (double)value);
        }
        else if (value is string)
        {
          return new Selvato.StringParameter(new Selvato.StringParam(which, "HIDDEN"), (string)value);
        }
        else
        {
          // Reached for a stored null, since `is` never matches null, or for a type the setters do
          // not store.
          throw new System.SystemException();
        }
      }

      /// <summary>
      /// Get an enumeration of objects of type Param from this parameter set object.
      ///
      /// The objects are of the appropriate type Param, one of
      /// Param.Parameter.IntParam, Param.Parameter.LongParam,
      /// Param.Parameter.DoubleParam, Param.Parameter.StringParam, or
      /// Param.Parameter.BooleanParam.
      /// </summary>
      public virtual System.Collections.IEnumerator GetEnumerator()
      {
        // Entries are copied into a list first, so the returned enumerator is a snapshot: later
        // SetParam or Clear calls neither show up in it nor invalidate it. A public GetEnumerator
        // lets foreach iterate a ParameterSet directly, yielding the Parameter subclasses below.
        System.Collections.ArrayList a1 = new System.Collections.ArrayList();
        System.Collections.Generic.Dictionary<int, object>.KeyCollection keys = _params.Keys;
        foreach (int key in keys)
        {
          // A key with no registered Param is wrapped by _getHiddenParam, typed by its stored
          // value rather than by a Param subclass.
          Selvato.Param param = Selvato.Param.FindParam(key);
          Object val = _params[key];
          if (param == null)
          {
            a1.Add(_getHiddenParam(key, val));
          }
          else if (param is Selvato.IntParam)
          {
            // An IntParam entry may hold a long (stored for long-capable keys) or an int, so both
            // are accepted; a long is narrowed by TruncateLong.
            int ival = val is long ? SelvatoI.TruncateLong((long)val) : (int)val;
            a1.Add(new Selvato.IntParameter((Selvato.IntParam)param, ival));
          }
          else if (param is Selvato.LongParam)
          {
            a1.Add(new Selvato.LongParameter((Selvato.LongParam)param, (long)val));
          }
          else if (param is Selvato.DoubleParam)
          {
            a1.Add(new Selvato.DoubleParameter((Selvato.DoubleParam)param, (double)val));
          }
          else if (param is Selvato.BooleanParam)
          {
            a1.Add(new Selvato.BooleanParameter((Selvato.BooleanParam)param, (bool)val));
          }
          else if (param is Selvato.StringParam)
          {
            a1.Add(new Selvato.StringParameter((Selvato.StringParam)param, (string)val));
          }
          else
          {
            // Reached only for a registered Param of a subclass not listed above.
            throw new System.SystemException();
          }
        }
        return a1.GetEnumerator();
      }

    }

    /// <summary>
    /// A class to store the key and value of an individual parameter for
    /// iteration in a parameter set iterator.
    /// </summary>
    public abstract class Parameter
    {
      /// <summary>
      /// A type corresponding to <see cref="Selvato.IntParam"/>.
      /// </summary>
      public const int IntType = 0;
      /// <summary>
      /// A type corresponding to <see cref="Selvato.DoubleParam"/>.
      /// </summary>
      public const int DoubleType = 1;
      /// <summary>
      /// A type corresponding to <see cref="Selvato.BooleanParam"/>.
      /// </summary>
      public const int BooleanType = 2;
      /// <summary>
      /// A type corresponding to <see cref="Selvato.StringParam"/>.
      /// </summary>
      public const int StringType = 3;
      /// <summary>
      /// A type corresponding to <see cref="Selvato.LongParam"/>.
      /// </summary>
      public const int LongType = 4;
      /// <summary>
      /// A type corresponding to Any other param.
      /// </summary>
      public const int UnknownType = 5;
      /// <summary>
      /// Return the type of this param.
      ///
      ///  <p>
      /// The return value is one of the types <see cref="IntType"/>, <see cref="DoubleType"/>,
      /// <see cref="BooleanType"/>, <see cref="StringType"/> or <see cref="LongType"/>.
      /// </summary>
      public abstract int GetType();
    }

    /// <summary>
    /// A class to store the key and value of an individual parameter for
    /// iteration in a parameter set iterator.
    /// </summary>
    public class IntParameter : Selvato.Parameter
    {
      /// <summary>
      /// Set only in the constructor, here and in the sibling Parameter classes, so an item keeps
      /// the value it had when the enumerator was built.
      /// </summary>
      private Selvato.IntParam _key;
      private int _value;

      /// <summary>
      /// Constructor
      /// </summary>
      public IntParameter(Selvato.IntParam key, int value)
      {
        _key = key;
        _value = value;
      }

      /// <summary>
      /// Return the type of this param. Implementation for base Class method.
      /// </summary>
      public override int GetType()
      {
        // This parameterless GetType hides object.GetType(). Through a Parameter reference it
        // returns one of the int codes above; through an object reference it returns the runtime
        // Type. These codes are not the native codes from SelvatoI.GetParamType: DoubleType is 1,
        // while ExtractFrom reads native code 1 as an integer.
        return IntType;
      }

      /// <summary>
      /// What is the key, from any IloSelvato Param type hierarchy, for this parameter?
      /// </summary>
      /// <returns> The specific param, e.g., <see cref="CPX_PARAM_VARSEL"/> </returns>
      public virtual Selvato.IntParam GetKey()
      {
        return _key;
      }

      /// <summary>
      /// Return the value for this param.
      /// </summary>
      /// <returns> The int value for this param </returns>
      public virtual int GetValue()
      {
        return _value;
      }
    }

    /// <summary>
    /// A class to store the key and value of an individual parameter for
    /// iteration in a parameter set iterator.
    /// </summary>
    public class LongParameter : Selvato.Parameter
    {
      private Selvato.LongParam _key;
      private long _value;

      /// <summary>
      /// Constructor
      /// </summary>
      public LongParameter(Selvato.LongParam key, long value)
      {
        _key = key;
        _value = value;
      }

      /// <summary>
      /// Return the type of this param. Implementation for base Class method.
      /// </summary>
      public override int GetType()
      {
        return LongType;
      }

      /// <summary>
      /// What is the key, from any IloSelvato Param type hierarchy, for this parameter?
      /// </summary>
      /// <returns> The specific param, e.g., <see cref="CPX_PARAM_LONGPARAM"/> </returns>
      public virtual Selvato.LongParam GetKey()
      {
        return _key;
      }

      /// <summary>
      /// Return the value for this param.
      /// </summary>
      /// <returns> The long value for this param </returns>
      public virtual long GetValue()
      {
        return _value;
      }
    }

    /// <summary>
    /// A class to store the key and value of an individual parameter for
    /// iteration in a parameter set iterator.
    /// </summary>
    public class DoubleParameter : Selvato.Parameter
    {
      private Selvato.DoubleParam _key;
      private double _value;

      /// <summary>
      /// Constructor
      /// </summary>
      public DoubleParameter(Selvato.DoubleParam key, double value)
      {
        _key = key;
        _value = value;
      }

      /// <summary>
      /// Return the type of this param. Implementation for base Class method.
      /// </summary>
      public override int GetType()
      {
        return DoubleType;
      }

      /// <summary>
      /// What is the key, from any IloSelvato Param type hierarchy, for this parameter?
      /// </summary>
      /// <returns> The specific param, e.g., <see cref="CPX_PARAM_TILIM"/> </returns>
      public virtual Selvato.DoubleParam GetKey()
      {
        return _key;
      }

      /// <summary>
      /// Return the value for this param.
      /// </summary>
      /// <returns> The double value for this param </returns>
      public virtual double GetValue()
      {
        return _value;
      }
    }

    /// <summary>
    /// A class to store the key and value of an individual parameter for
    /// iteration in a parameter set iterator.
    /// </summary>
    public class BooleanParameter : Selvato.Parameter
    {
      private Selvato.BooleanParam _key;
      private bool _value;

      /// <summary>
      /// Constructor
      /// </summary>
      public BooleanParameter(Selvato.BooleanParam key, bool value)
      {
        _key = key;
        _value = value;
      }

      /// <summary>
      /// Return the type of this param. Implementation for base Class method.
      /// </summary>
      public override int GetType()
      {
        return BooleanType;
      }

      /// <summary>
      /// What is the key, from any IloSelvato Param type hierarchy, for this parameter?
      /// </summary>
      /// <returns> The specific param, e.g., <see cref="CPX_PARAM_ADVIND"/> </returns>
      public virtual Selvato.BooleanParam GetKey()
      {
        return _key;
      }

      /// <summary>
      /// Return the value for this param.
      /// </summary>
      /// <returns> The boolean value for this param </returns>
      public virtual bool GetValue()
      {
        return _value;
      }
    }

    /// <summary>
    /// A class to store the key and value of an individual parameter for
    /// iteration in a parameter set iterator.
    /// </summary>
    public class StringParameter : Selvato.Parameter
    {
      private Selvato.StringParam _key;
      private string _value;

      /// <summary>
      /// Constructor
      /// </summary>
      public StringParameter(Selvato.StringParam key, string value)
      {
        _key = key;
        _value = value;
      }

      /// <summary>
      /// Return the type of this param. Implementation for base Class method.
      /// </summary>
      public override int GetType()
      {
        return StringType;
      }

      /// <summary>
      /// What is the key, from any IloSelvato Param type hierarchy, for this parameter?
      /// </summary>
      /// <returns> The specific param, e.g., <see cref="CPX_PARAM_PPRIIND"/> </returns>
      public virtual Selvato.StringParam GetKey()
      {
        return _key;
      }

      /// <summary>
      /// Return the value for this param.
      /// </summary>
      /// <returns> The String value for this param </returns>
      public virtual System.String GetValue()
      {
        return _value;
      }
    }

    /// <summary>
    ///  A class defining predefined MIP emphasis parameter settings.
    /// </summary>
    /// <seealso cref="Selvato.MIPEmphasisParam"/>
    public class MIPEmphasis
    {
      /// <summary>
      /// Emphasizes general use; the MIP optimizer applies medium-level effort,
      /// speed, and continuous optimization, and tries to generate a good solution early in the
      /// solution process.
      /// </summary>
      public const int Balanced = 0;
      /// <summary>
      /// Emphasizes feasibility over optimality; the MIP optimizer applies strong
      /// emphasis on generating feasible solutions.
      /// </summary>
      public const int Feasibility = 1;
      /// <summary>
      /// Emphasizes optimality over feasibility; the MIP optimizer applies strong
      /// emphasis on moving the best bound.
      /// </summary>
      public const int Optimality = 2;
      /// <summary>
      /// Emphasizes proving optimality; the MIP optimizer focuses on pure optimizations
      /// with best bound as the highest priority.
      /// </summary>
      public const int BestBound = 3;
      /// <summary>
      /// Emphasizes finding hidden feasible solutions; the MIP optimizer applies
      /// heuristics with continuous optimization in order to find solution.
      /// </summary>
      public const int HiddenFeas = 4;
      /// <summary>
      /// Emphasizes finding good incumbents early; the MIP optimizer applies various heuristics
      /// to find quality solutions.
      /// </summary>
      public const int Heuristic = 5;
    }

    /// <summary>
    /// A class defining possible variable selection methods in a branch-and-cut
    /// procedure, that is, a procedure applied to MIP models.
    /// </summary>
    /// <seealso cref="Selvato.IntParam(Selvato.IntParam, int)"/>
    public class VariableSelect
    {
      /// <summary>
      /// A value indicating selecting by infeasibility regardless of estimate if objective
      /// function is zero. This is useful if you set all objective coefficients to zero
      /// in order to instruct SELVATO to satisfy the constraints without considering an
      /// optimal objective value.
      /// </summary>
      public const int MinInfeas = -1;
      /// <summary>
      /// A value indicating selecting by default variable selection method.
      /// </summary>
      public const int DefaultVarSel = 0;
      /// <summary>
      /// A value indicating selecting by maximum integer infeasibility.
      /// </summary>
      public const int MaxInfeas = 1;
      /// <summary>
      /// A value indicating selecting by pseudo costs.
      /// </summary>
      public const int Pseudo = 2;
      /// <summary>
      /// A value indicating selecting by strong branching.
      /// </summary>
      public const int Strong = 3;
      /// <summary>
      /// A value indicating selecting by reduced pseudo cost.
      /// </summary>
      public const int PseudoReduced = 4;
    }

    /// <summary>
    ///  A class defining node selection method.
    /// </summary>
    /// <seealso cref="Selvato.IntParam(Selvato.IntParam, int)"/>
    public class NodeSelect
    {
      /// <summary>
      /// A value indicating selecting according to depth first search.
      /// </summary>
      public const int DFS = 0;
      /// <summary>
      /// A value indicating selecting according to best bound first search.
      /// </summary>
      public const int BestBound = 1;
      /// <summary>
      /// A value indicating selecting according to best estimate, that is, a search according
      /// to estimate obtained from pseudo costs.
      /// </summary>
      public const int BestEst = 2;
      /// <summary>
      /// A value indicating selecting according to estimate and infeasibility information.
      /// </summary>
      public const int BestEstAlt = 3;
    }

    /// <summary>
    ///  A class defining pricing method.
    /// </summary>
    /// <seealso cref="Selvato.IntParam(Selvato.IntParam, int)"/>
    public class PrimalPricing
    {
      /// <summary>
      /// A value indicating selecting partial pricing.
      /// </summary>
      public const int Partial = -1;
      /// <summary>
      /// A value to let SELVATO decide which algorithm to use.
      /// </summary>
      public const int Auto = 0;
      /// <summary>
      /// A value indicating selecting Devex pricing.
      /// </summary>
      public const int Devex = 1;
      /// <summary>
      /// A value indicating selecting steepest pricing.
      /// </summary>
      public const int Steep = 2;
      /// <summary>
      /// A value indicating steepest pricing with slack initial basis.
      /// </summary>
      public const int SteepQStart = 3;
      /// <summary>
      /// A value indicating selecting full pricing.
      /// </summary>
      public const int Full = 4;
    }

    /// <summary>
    ///  A class defining conflict refiner method parameter values.
    /// </summary>
    /// <seealso cref="Selvato.IntParam(Selvato.IntParam, int)"/>
    public class ConflictAlgorithm
    {
      /// <summary>
      /// A value to let SELVATO choose the algorithm.
      /// </summary>
      public const int Auto = 0;
      /// <summary>
      /// A value indicating to use the quickest method available.
      /// </summary>
      public const int Fast = 1;
      /// <summary>
      /// A value indicating to use only propagation.
      /// </summary>
      public const int Propagate = 2;
      /// <summary>
      /// A value indicating to use presolve to find the conflict.
      /// </summary>
      public const int Presolve = 3;
      /// <summary>
      /// A value indicating to iteratively refine to the best possible conflict.
      /// </summary>
      public const int IIS = 4;

      /// <summary>
      /// Try to find a conflict using a limited number of simplex iterations.
      /// </summary>
      public const int LimitedSolve = 5;

      /// <summary>
      /// Find a conflict using simplex iterations with no iteration limit.
      /// </summary>
      public const int Solve = 6;
    }

    /// <summary>
    ///  A class defining Benders decomposition strategy values.
    /// </summary>
    /// <seealso cref="Selvato.IntParam(Selvato.IntParam, int)"/>
    public class BendersStrategy
    {
      /// <summary>
      /// A value indicating no Benders.
      /// </summary>
      public const int Off = -1;
      /// <summary>
      /// A value to let SELVATO choose the algorithm.
      /// </summary>
      public const int Auto = 0;
      /// <summary>
      /// A value indicating to use the user defined annotations.
      /// </summary>
      public const int User = 1;
      /// <summary>
      /// A value indicating to use decomposition with worker variables selected by SELVATO.
      /// </summary>
      public const int Workers = 2;
      /// <summary>
      /// A value indicating to use full decomposition for all variables.
      /// </summary>
      public const int Full = 3;
    }

    /// <summary>
    ///  A class defining Data Check method.
    /// </summary>
    /// <seealso cref="Selvato.IntParam(Selvato.IntParam, int)"/>
    public class DataCheck
    {
      /// <summary>
      /// A value indicating "no checking".
      /// </summary>
      public const int Off = 0;
      /// <summary>
      /// A value indicating "check and warn".
      /// </summary>
      public const int Warn = 1;
      /// <summary>
      /// A value indicating "check and assist".
      /// </summary>
      public const int Assist = 2;
    }

    /// <summary>
    ///  A class defining dual pricing method.
    /// </summary>
    /// <seealso cref="Selvato.IntParam(Selvato.IntParam, int)"/>
    public class DualPricing
    {
      /// <summary>
      /// A value indicating to let SELVATO choose.
      /// </summary>
      public const int Auto = 0;
      /// <summary>
      /// A value indicating to use Full pricing.
      /// </summary>
      public const int Full = 1;
      /// <summary>
      /// A value indicating to use Steep pricing.
      /// </summary>
      public const int Steep = 2;
      /// <summary>
      /// A value indicating to use both Steep and Full pricing.
      /// </summary>
      public const int FullSteep = 3;
      /// <summary>
      /// A value indicating Steep pricing with slack initial basis.
      /// </summary>
      public const int SteepQStart = 4;
      /// <summary>
      /// A value indicating to use Devex pricing.
      /// </summary>
      public const int Devex = 5;
    }

    /// <summary>
    ///  A class defining the parallel mode.
    /// </summary>
    /// <seealso cref="Selvato.IntParam(Selvato.IntParam, int)"/>
    public class ParallelMode
    {
      /// <summary>
      /// For automatic.
      /// </summary>
      public const int Auto = 0;

      /// <summary>
      /// For deterministic.
      /// </summary>
      public const int Deterministic = 1;

      ///<summary>
      /// For opportunistic.
      /// </summary>
      public const int Opportunistic = -1;
    }

    /// <summary>
    ///  A class defining the mixed integer programming search method.
    /// </summary>
    /// <seealso cref="Selvato.IntParam(Selvato.IntParam, int)"/>
    public class MIPSearch
    {
      /// <summary>
      /// Automatic determines search strategy automatically.
      /// </summary>
      public const int Auto = 0;
      /// <summary>
      /// Traditional traditional branch and cut search.
      /// </summary>
      public const int Traditional = 1;
      /// <summary>
      /// Dynamic dynamic search.
      /// </summary>
      public const int Dynamic = 2;
    }

    /// <summary>
    ///  A class defining the optimality target.
    /// </summary>
    /// <seealso cref="Selvato.IntParam(Selvato.IntParam, int)"/>
    public class OptimalityTarget
    {
      /// <summary>
      /// A value indicating to let SELVATO apply the default method.
      /// </summary>
      public const int Auto = 0;

      /// <summary>
      /// A value indicating to apply convex optimality.
      /// </summary>
      public const int OptimalConvex = 1;

      /// <summary>
      /// A value indicating to find a first-order optimal solution.
      /// </summary>
      public const int FirstOrder = 2;

      /// <summary>
      /// A value indicating to find globally optimal solution.
      /// </summary>
      public const int OptimalGlobal = 3;
    }

    /// <summary>
    ///  A class defining the CalcQCPDuals values.
    /// </summary>
    /// <seealso cref="Selvato.IntParam(Selvato.IntParam, int )"/>
    public class CalcQCPDuals
    {
      /// <summary>
      /// The SELVATO Optimizer will not attempt to solve the quadratic part of the dual problem.
      /// </summary>
      public const int No = 0;
      /// <summary>
      /// The SELVATO Optimizer will attempt to solve the dual of the quadratic models. This is not guaranteed to work, but will be tried.
      /// </summary>
      public const int IfPossible = 1;
      /// <summary>
      /// Some algorithms might not calculate the duals at all. <code>Force</code> means that the algorithm will determine whether they can (based upon some heuristics), and then try to determine duals. If all heuristics fail, we just fall back to the original algorithm.
      /// </summary>
      public const int Force = 2;
    }


    /// <summary>
    /// Deletion options for
    /// Selvato.DelSets(Selvato.ConstraintSet, Selvato.DeleteMode).
    /// </summary>
    public class DeleteMode
    {
      /// <summary>
      /// The private constructor keeps the two static instances as the only DeleteMode values, so
      /// callers compare them by reference.
      /// </summary>
      private DeleteMode() {}

      /// <summary>
      /// Deletes the given sets from the model but preserves the basis.
      /// </summary>
      public static readonly Selvato.DeleteMode LeaveBasis = new Selvato.DeleteMode();

      /// <summary>
      /// Like LeaveBasis, but forces SELVATO to attempt to
      /// fix the basis after deleting the sets.
      /// </summary>
      public static readonly Selvato.DeleteMode FixBasis = new Selvato.DeleteMode();
    }

    /// <summary>
    /// Indicates the cause of termination from the solution process.
    /// </summary>
    [Serializable()]
    public partial class SelvatoStatus
    {
      /// <summary>
      /// Holds the raw solver status code; the constants below name the known codes. They are
      /// grouped by theme and are not contiguous, so code must match the named constants and not
      /// test ranges.
      /// </summary>
      internal int    _status;
      internal string _name;

      internal const int Unknown_Status             = 0;
      internal const int Optimal_Status             = 1;
      internal const int Unbounded_Status           = 2;
      internal const int Infeasible_Status          = 3;
      internal const int InfOrUnbd_Status           = 4;
      internal const int OptimalInfeas_Status       = 5;
      internal const int NumBest_Status             = 6;

      internal const int FeasibleRelaxedSum_Status  = 14;
      internal const int OptimalRelaxedSum_Status   = 15;
      internal const int FeasibleRelaxedInf_Status  = 16;
      internal const int OptimalRelaxedInf_Status   = 17;
      internal const int FeasibleRelaxedQuad_Status = 18;
      internal const int OptimalRelaxedQuad_Status  = 19;
      internal const int AbortRelaxed_Status        = 126;

      internal const int AbortObjLim_Status         = 12;
      internal const int AbortPrimObjLim_Status     = 21;
      internal const int AbortDualObjLim_Status     = 22;
      internal const int AbortItLim_Status          = 10;
      internal const int AbortTimeLim_Status        = 11;
      internal const int AbortDetTimeLim_Status     = 25;
      internal const int AbortUser_Status           = 13;

      internal const int OptimalFaceUnbounded_Status= 20;

      internal const int OptimalTol_Status          = 102;
      internal const int SolLim_Status              = 104;
      internal const int PopulateSolLim_Status      = 128;
      internal const int NodeLimFeas_Status         = 105;
      internal const int NodeLimInfeas_Status       = 106;
      internal const int FailFeas_Status            = 109;
      internal const int FailInfeas_Status          = 110;
      internal const int MemLimFeas_Status          = 111;
      internal const int MemLimInfeas_Status        = 112;
      internal const int FailFeasNoTree_Status      = 116;
      internal const int FailInfeasNoTree_Status    = 117;

      internal const int ConflictFeasible_Status    = 30;
      internal const int ConflictMinimal_Status     = 31;
      internal const int ConflictAbortContradiction_Status = 32;
      internal const int ConflictAbortTimeLim_Status       = 33;
      internal const int ConflictAbortDetTimeLim_Status    = 39;
      internal const int ConflictAbortItLim_Status         = 34;
      internal const int ConflictAbortNodeLim_Status       = 35;
      internal const int ConflictAbortObjLim_Status        = 36;
      internal const int ConflictAbortMemLim_Status        = 37;
      internal const int ConflictAbortUser_Status          = 38;

      internal const int Feasible_Status                   = 23;

      internal const int OptimalPopulated_Status           = 129;
      internal const int OptimalPopulatedTol_Status        = 130;
      internal const int RelaxationUnbounded_Status        = 133;

      internal const int FirstOrder_Status                 = 24;

      internal const int MultiObjOptimal_Status            = 301;
      internal const int MultiObjNonOptimal_Status         = 305;
      internal const int MultiObjInfeasible_Status         = 302;
      internal const int MultiObjUnbounded_Status          = 304;
      internal const int MultiObjInfOrUnbd_Status          = 303;
      internal const int MultiObjStopped_Status            = 306;

      /// <summary>
      /// Neither argument is checked against the constants above.
      /// </summary>
      internal SelvatoStatus(int status, string name)
      {
        _status = status;
        _name = name;
      }

      internal int GetValue()
      {
        return _status;
      }
    } // end SelvatoStatus
  }
}
