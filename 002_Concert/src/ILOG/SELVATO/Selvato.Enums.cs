using System;
using ILOG.Concert;

namespace ILOG.SELVATO
{
    public partial class Selvato : SelvatoModeler, System.IDisposable
    {
        public partial class SelvatoStatus
        {
            internal static readonly long serialVersionUID = -7367834674783924158L;

            //  Unknown: Solution status is not available.
            /// <summary>
            /// Solution is not available.
            /// </summary>
            public static readonly SelvatoStatus Unknown = new SelvatoStatus(0, "Unknown");

            //  Optimal: Solution is optimal.
            /// <summary>Solution is optimal.</summary>
            public static readonly SelvatoStatus Optimal = new SelvatoStatus(1, "Optimal");

            //  Unbounded: Problem has unbounded solution.
            /// <summary>Problem has unbounded solution.</summary>
            public static readonly SelvatoStatus Unbounded = new SelvatoStatus(2, "Unbounded");

            //  Infeasible: Problem is infeasible.
            /// <summary>Problem is infeasible.</summary>
            public static readonly SelvatoStatus Infeasible = new SelvatoStatus(3, "Infeasible");

            //  InfOrUnbd: Problem has either infeasible or unbounded solution.
            /// <summary>
            /// Problem has either infeasible or unbounded solution.
            /// </summary>
            public static readonly SelvatoStatus InfOrUnbd = new SelvatoStatus(4, "InfOrUnbd");

            //  OptimalInfeas: Solution is optimal but has infeasibilities.
            /// <summary>
            /// Solution is optimal but has infeasibilities.
            /// </summary>
            public static readonly SelvatoStatus OptimalInfeas = new SelvatoStatus(5, "OptimalInfeas");

            //  NumBest: Solution is the best one found so far.
            /// <summary>
            /// Solution is the best one found so far.
            /// </summary>
            public static readonly SelvatoStatus NumBest = new SelvatoStatus(6, "NumBest");

            //  FeasibleRelaxedSum: Relaxation is feasible (summed infeasibility).
            /// <summary>
            /// Relaxation is feasible (summed infeasibility).
            /// </summary>
            public static readonly SelvatoStatus FeasibleRelaxedSum = new SelvatoStatus(14, "FeasibleRelaxedSum");

            //  OptimalRelaxedSum: Relaxation is optimal (summed infeasibility).
            /// <summary>
            /// Relaxation is optimal (summed infeasibility).
            /// </summary>
            public static readonly SelvatoStatus OptimalRelaxedSum = new SelvatoStatus(15, "OptimalRelaxedSum");

            //  FeasibleRelaxedInf: Relaxation is feasible (largest infeas).
            /// <summary>
            /// Relaxation is feasible (largest infeas).
            /// </summary>
            public static readonly SelvatoStatus FeasibleRelaxedInf = new SelvatoStatus(16, "FeasibleRelaxedInf");

            //  OptimalRelaxedInf: Relaxation is optimal (largest infeas).
            /// <summary>
            /// Relaxation is optimal (largest infeas).
            /// </summary>
            public static readonly SelvatoStatus OptimalRelaxedInf = new SelvatoStatus(17, "OptimalRelaxedInf");

            //  FeasibleRelaxedQuad: Relaxation is feasible (weighted infeas).
            /// <summary>
            /// Relaxation is feasible (weighted infeas).
            /// </summary>
            public static readonly SelvatoStatus FeasibleRelaxedQuad = new SelvatoStatus(18, "FeasibleRelaxedQuad");

            //  OptimalRelaxedQuad: Relaxation is optimal (weighted infeas).
            /// <summary>
            /// Relaxation is optimal (weighted infeas).
            /// </summary>
            public static readonly SelvatoStatus OptimalRelaxedQuad = new SelvatoStatus(19, "OptimalRelaxedQuad");

            //  AbortRelaxed: Relaxation: Optimization was terminated.
            /// <summary>
            /// Relaxation: Optimization was terminated.
            /// </summary>
            public static readonly SelvatoStatus AbortRelaxed = new SelvatoStatus(126, "AbortRelaxed");

            //  AbortObjLim: Optimization terminated because an objective limit was exceeded.
            /// <summary>
            /// Optimization terminated because an objective limit was exceeded.
            /// </summary>
            public static readonly SelvatoStatus AbortObjLim = new SelvatoStatus(12, "AbortObjLim");

            //  AbortPrimObjLim: Optimization terminated because an objective limit was exceeded; but a feasible primal only solution is available.
            /// <summary>
            /// Optimization terminated because an objective limit was exceeded; but a feasible primal only solution is available.
            /// </summary>
            public static readonly SelvatoStatus AbortPrimObjLim = new SelvatoStatus(21, "AbortPrimObjLim");

            //  AbortDualObjLim: Optimization terminated because an objective limit was exceeded; but a feasible dual only solution is available.
            /// <summary>
            /// Optimization terminated because an objective limit was exceeded; but a feasible dual only solution is available.
            /// </summary>
            public static readonly SelvatoStatus AbortDualObjLim = new SelvatoStatus(22, "AbortDualObjLim");

            //  AbortItLim: Optimization terminated because an iteration limit was exceeded.
            /// <summary>
            /// Optimization terminated because an iteration limit was exceeded.
            /// </summary>
            public static readonly SelvatoStatus AbortItLim = new SelvatoStatus(10, "AbortItLim");

            //  AbortTimeLim: Optimization terminated because a time limit was exceeded.
            /// <summary>
            /// Optimization terminated because a time limit was exceeded.
            /// </summary>
            public static readonly SelvatoStatus AbortTimeLim = new SelvatoStatus(11, "AbortTimeLim");

            //  AbortDetTimeLim: Optimization terminated because a deterministic time limit was exceeded.
            /// <summary>
            /// Optimization terminated because a deterministic time limit was exceeded.
            /// </summary>
            public static readonly SelvatoStatus AbortDetTimeLim = new SelvatoStatus(25, "AbortDetTimeLim");

            //  AbortUser: Optimization terminated because the user requested it.
            /// <summary>
            /// Optimization terminated because the user requested it.
            /// </summary>
            public static readonly SelvatoStatus AbortUser = new SelvatoStatus(13, "AbortUser");

            //  OptimalFaceUnbounded: Linear optimization problem is Optimal and its optimal face is unbounded.
            /// <summary>
            /// Linear optimization problem is Optimal and its optimal face is unbounded.
            /// </summary>
            public static readonly SelvatoStatus OptimalFaceUnbounded = new SelvatoStatus(20, "OptimalFaceUnbounded");

            //  OptimalTol: Solution is optimal within tolerance.
            /// <summary>
            /// Solution is optimal within tolerance.
            /// </summary>
            public static readonly SelvatoStatus OptimalTol = new SelvatoStatus(102, "OptimalTol");

            /// <summary>
            /// Optimization stopped because the solution limit was reached.
            /// </summary>
            public static readonly SelvatoStatus SolLim = new SelvatoStatus(104, "SolLim");

            /// <summary>
            /// Populating the solution pool stopped because the solution limit was reached.
            /// </summary>
            public static readonly SelvatoStatus PopulateSolLim = new SelvatoStatus(128, "PopulateSolLim");

            /// <summary>
            /// Node limit has been exceeded, but an integer solution exists.
            /// </summary>
            public static readonly SelvatoStatus NodeLimFeas = new SelvatoStatus(105, "NodeLimFeas");

            /// <summary>
            /// Node limit has been exceeded and no integer solution exists.
            /// </summary>
            public static readonly SelvatoStatus NodeLimInfeas = new SelvatoStatus(106, "NodeLimInfeas");

            /// <summary>
            /// The conflict is feasible.
            /// </summary>
            public static readonly SelvatoStatus ConflictFeasible = new SelvatoStatus(30, "ConflictFeasible");

            /// <summary>
            /// The conflict is minimal.
            /// </summary>
            public static readonly SelvatoStatus ConflictMinimal = new SelvatoStatus(31, "ConflictMinimal");

            /// <summary>
            /// The conflict was aborted (contradiction presolving).
            /// </summary>
            public static readonly SelvatoStatus ConflictAbortContradiction = new SelvatoStatus(32, "ConflictAbortContradiction");

            /// <summary>
            /// The conflict was aborted due to time limit.
            /// </summary>
            public static readonly SelvatoStatus ConflictAbortTimeLim = new SelvatoStatus(33, "ConflictAbortTimeLim");

            /// <summary>
            /// The conflict was aborted due to deterministic time limit.
            /// </summary>
            public static readonly SelvatoStatus ConflictAbortDetTimeLim = new SelvatoStatus(39, "ConflictAbortDetTimeLim");

            /// <summary>
            /// The conflict was aborted due to iteration limit.
            /// </summary>
            public static readonly SelvatoStatus ConflictAbortItLim = new SelvatoStatus(34, "ConflictAbortItLim");

            /// <summary>
            /// The conflict was aborted due to nodelimit.
            /// </summary>
            public static readonly SelvatoStatus ConflictAbortNodeLim = new SelvatoStatus(35, "ConflictAbortNodeLim");

            /// <summary>
            /// The conflict was aborted due to objective limit.
            /// </summary>
            public static readonly SelvatoStatus ConflictAbortObjLim = new SelvatoStatus(36, "ConflictAbortObjLim");

            /// <summary>
            /// The conflict was aborted due to memory limit.
            /// </summary>
            public static readonly SelvatoStatus ConflictAbortMemLim = new SelvatoStatus(37, "ConflictAbortMemLim");

            /// <summary>
            /// The conflict was aborted at the user's request.
            /// </summary>
            public static readonly SelvatoStatus ConflictAbortUser = new SelvatoStatus(38, "ConflictAbortUser");

            /// <summary>
            /// This solution is a feasible but not optimal solution.
            /// </summary>
            public static readonly SelvatoStatus Feasible = new SelvatoStatus(23, "Feasible");

            /// <summary>
            /// One or more solutions were found within specified pool gap.
            /// </summary>
            public static readonly SelvatoStatus OptimalPopulated = new SelvatoStatus(129, "OptimalPopulated");

            /// <summary>
            /// Solutions were found within the specified pool gap, within tolerance.
            /// </summary>
            public static readonly SelvatoStatus OptimalPopulatedTol = new SelvatoStatus(130, "OptimalPopulatedTol");

            /// <summary>
            /// The relaxation is unbounded.
            /// </summary>
            public static readonly SelvatoStatus RelaxationUnbounded = new SelvatoStatus(133, "RelaxationUnbounded");

            /// <summary>
            /// Code 24. GetStatus maps only 24 to this instance.
            /// </summary>
            public static readonly SelvatoStatus FirstOrder = new SelvatoStatus(24, "FirstOrder");

            /// <summary>
            /// Multiple objectives (multi-objective optimization):
            ///  All objectives solved to completion (and valid).
            /// </summary>
            // @brief Multiple objectives (multi-objective optimization): All objectives solved to completion (and valid).
            public static readonly SelvatoStatus MultiObjOptimal = new SelvatoStatus(301, "MultiObjOptimal");

            /// <summary>
            /// Multiple objectives (multi-objective optimization): Some objectives still at default tolerances.
            /// </summary>
            // @brief Multiple objectives (multi-objective optimization): Some objectives still at default tolerances.
            public static readonly SelvatoStatus MultiObjNonOptimal = new SelvatoStatus(305, "MultiObjNonOptimal");

            /// <summary>
            /// Multiple objectives (multi-objective optimization):
            ///  All objectives are infeasible.
            /// </summary>
            // @brief Multiple objectives (multi-objective optimization): All objectives are infeasible.
            public static readonly SelvatoStatus MultiObjInfeasible = new SelvatoStatus(302, "MultiObjInfeasible");

            /// <summary>
            /// Multiple objectives (multi-objective optimization):
            ///  All objectives are unbounded.
            /// </summary>
            // @brief Multiple objectives (multi-objective optimization): All objectives are unbounded.
            public static readonly SelvatoStatus MultiObjUnbounded = new SelvatoStatus(304, "MultiObjUnbounded");

            /// <summary>
            /// Multiple objectives (multi-objective optimization):
            ///  All objectives are infeasible or unbounded.
            /// </summary>
            // @brief Multiple objectives (multi-objective optimization): All objectives are infeasible or unbounded.
            public static readonly SelvatoStatus MultiObjInfOrUnbd = new SelvatoStatus(303, "MultiObjInfOrUnbd");

            /// <summary>
            /// Multiple objectives (multi-objective optimization):
            ///  Optimization was stopped prematurely.
            /// </summary>
            // @brief Multiple objectives (multi-objective optimization): Optimization was stopped prematurely.
            public static readonly SelvatoStatus MultiObjStopped = new SelvatoStatus(306, "MultiObjStopped");

            /// <summary>
            /// Optimization terminated because the tree memory limit was exceeded, however, at least one integer solution exists.
            /// </summary>
            public static readonly SelvatoStatus MemLimFeas = new SelvatoStatus(111, "MemLimFeas");

            /// <summary>
            /// Optimization terminated because the tree memory limit was exceeded and no integer solution exists.
            /// </summary>
            public static readonly SelvatoStatus MemLimInfeas = new SelvatoStatus(112, "MemLimInfeas");

            /// <summary>
            /// Optimization failed, but an integer feasible solution exists.
            /// </summary>
            public static readonly SelvatoStatus FailFeas = new SelvatoStatus(109, "FailFeas");

            /// <summary>
            /// Optimization failed and no integer feasible solution exists.
            /// </summary>
            public static readonly SelvatoStatus FailInfeas = new SelvatoStatus(110, "FailInfeas");

            /// <summary>
            /// Optimization failed without a tree, but an integer feasible solution exists.
            /// </summary>
            public static readonly SelvatoStatus FailFeasNoTree = new SelvatoStatus(116, "FailFeasNoTree");

            /// <summary>
            /// Optimization failed without a tree and no integer feasible solution exists.
            /// </summary>
            public static readonly SelvatoStatus FailInfeasNoTree = new SelvatoStatus(117, "FailInfeasNoTree");

            /// <summary>
            /// Returns the status that corresponds to a numeric status code.
            /// </summary>
            internal static SelvatoStatus GetStatus(int status)
            {
                // Several raw codes fold into one status, so this mapping is many-to-one and does
                // not round-trip. For example, GetStatus(101) returns Optimal, whose own code is
                // 1, and GetStatus(107) and GetStatus(108) both return AbortTimeLim, whose code is
                // 11. Every branch returns one of the shared static instances above, never a new
                // object. A raw code listed in two cases will not compile, so each code can appear
                // at most once here.
                switch (status)
                {
                    case 1:
                    case 101:
                        return Optimal;
                    case 2:
                    case 118:
                        return Unbounded;
                    case 3:
                    case 103:
                        return Infeasible;
                    case 4:
                    case 119:
                        return InfOrUnbd;
                    case 5:
                    case 115:
                        return OptimalInfeas;
                    case 6:
                    case 41:
                        return NumBest;
                    case 14:
                    case 120:
                        return FeasibleRelaxedSum;
                    case 15:
                    case 121:
                        return OptimalRelaxedSum;
                    case 16:
                    case 122:
                        return FeasibleRelaxedInf;
                    case 17:
                    case 123:
                        return OptimalRelaxedInf;
                    case 18:
                    case 124:
                        return FeasibleRelaxedQuad;
                    case 19:
                    case 125:
                        return OptimalRelaxedQuad;
                    case 126:
                        return AbortRelaxed;
                    case 12:
                        return AbortObjLim;
                    case 21:
                        return AbortPrimObjLim;
                    case 22:
                        return AbortDualObjLim;
                    case 10:
                        return AbortItLim;
                    case 11:
                    case 107:
                    case 108:
                        return AbortTimeLim;
                    case 25:
                    case 131:
                    case 132:
                        return AbortDetTimeLim;
                    case 13:
                    case 113:
                    case 114:
                        return AbortUser;
                    case 20:
                        return OptimalFaceUnbounded;
                    case 102:
                        return OptimalTol;
                    case 104:
                        return SolLim;
                    case 128:
                        return PopulateSolLim;
                    case 105:
                        return NodeLimFeas;
                    case 106:
                        return NodeLimInfeas;
                    case 109:
                        return FailFeas;
                    case 110:
                        return FailInfeas;
                    case 111:
                        return MemLimFeas;
                    case 112:
                        return MemLimInfeas;
                    case 116:
                        return FailFeasNoTree;
                    case 117:
                        return FailInfeasNoTree;
                    case 30:
                        return ConflictFeasible;
                    case 31:
                        return ConflictMinimal;
                    case 32:
                        return ConflictAbortContradiction;
                    case 33:
                        return ConflictAbortTimeLim;
                    case 39:
                        return ConflictAbortDetTimeLim;
                    case 34:
                        return ConflictAbortItLim;
                    case 35:
                        return ConflictAbortNodeLim;
                    case 36:
                        return ConflictAbortObjLim;
                    case 37:
                        return ConflictAbortMemLim;
                    case 38:
                        return ConflictAbortUser;
                    case 23:
                    case 127:
                        return Feasible;
                    case 129:
                        return OptimalPopulated;
                    case 130:
                        return OptimalPopulatedTol;
                    case 133:
                        return RelaxationUnbounded;
                    case 24:
                        return FirstOrder;
                    case 301:
                        return MultiObjOptimal;
                    case 305:
                        return MultiObjNonOptimal;
                    case 302:
                        return MultiObjInfeasible;
                    case 304:
                        return MultiObjUnbounded;
                    case 303:
                        return MultiObjInfOrUnbd;
                    case 306:
                        return MultiObjStopped;
                }
                // Every code without a case lands here, including 0, negative codes and gaps such
                // as 7 to 9 or 26 to 29. No exception is thrown. Unknown's own code is 0, yet it
                // is reached only through this fallback.
                return Unknown;
            }

            /// <summary>
            /// Default ToString() method.
            /// </summary>
            public override System.String ToString()
            {
                // Returns the name passed as the second constructor argument, for example
                // "InfOrUnbd" for code 4, not the longer description.
                return _name;
            }

            /// <summary>
            /// Tests if two SelvatoStatus instances are the same.
            /// </summary>
            /// <param name="obj">
            /// Instance to test if it is equals to this SelvatoStatus instance.
            /// </param>
            public override bool Equals(System.Object obj)
            {
                // Equality goes by GetValue(), not by reference, so two distinct instances with
                // the same code compare equal. A null or non-SelvatoStatus argument fails the is
                // test and yields false.
                return (obj is SelvatoStatus) && ((SelvatoStatus)obj).GetValue() == this.GetValue();
            }

            /// <summary>
            /// Return a hash code for this instance.
            /// </summary>
            public override int GetHashCode()
            {
                // The hash uses _status while Equals uses GetValue(). Keep the two yielding the
                // same number, or equal statuses could fall into different hash buckets.
                return _status;
            }
        }

        /// <summary>
        /// Basis status of a variable or constraint.
        /// </summary>
        public class BasisStatus
        {
            public static readonly BasisStatus NotABasicStatus = new BasisStatus(-1);

            public static readonly BasisStatus AtLower = new BasisStatus(0);

            public static readonly BasisStatus Basic = new BasisStatus(1);

            public static readonly BasisStatus AtUpper = new BasisStatus(2);

            public static readonly BasisStatus FreeOrSuperbasic = new BasisStatus(3);

            internal int _stat;

            /// <summary>
            /// The code is stored without a range check. Any value other than 0 to 3 prints as
            /// "NotABasicStatus", yet it still equals only instances that hold the same code.
            /// </summary>
            internal BasisStatus(int stat)
            {
                _stat = stat;
            }

            public override System.String ToString()
            {
                // Names are chosen by code rather than stored, so keep each case in step with the
                // static field of the same code.
                switch (_stat)
                {
                    case 0:
                        return "AtLower";

                    case 1:
                        return "Basic";

                    case 2:
                        return "AtUpper";

                    case 3:
                        return "FreeOrSuperbasic";
                }
                // Reached for NotABasicStatus's -1 and for any other code outside 0 to 3.
                return "NotABasicStatus";
            }

            public override bool Equals(System.Object obj)
            {
                // Compares codes, so two instances built with the same code are equal. Null yields
                // false, and GetHashCode returns the same code, so hashing agrees with this.
                return (obj is BasisStatus) && ((BasisStatus)obj)._stat == _stat;
            }

            public override int GetHashCode()
            {
                return _stat;
            }
        }

        /// <summary>
        /// An enumerated type that describes conflicts for members involved in methods Refine.
        /// </summary>
        [Serializable]
        public class ConflictStatus
        {
            /// <summary>Member was excluded</summary>
            public static readonly ConflictStatus Excluded = new ConflictStatus(- 1);

            /// <summary>Member may participate in a conflict.</summary>
            public static readonly ConflictStatus PossibleMember = new ConflictStatus(0);

            /// <summary>Member participated in a conflict</summary>
            public static readonly ConflictStatus Member = new ConflictStatus(3);

            private int _stat;

            /// <summary>
            /// The constructor is private, so no code outside this class can construct one. Make
            /// always hands back one of the three static instances.
            /// </summary>
            private ConflictStatus(int stat)
            {
                _stat = stat;
            }

            /// <summary>
            /// Folds raw codes into three buckets: 0 to 2 become PossibleMember, 3 to 5 become
            /// Member, and everything else becomes Excluded, including negatives and codes of 6 or
            /// more. For example, Make(4) returns Member, whose stored code is 3, so the raw code
            /// is lost.
            /// </summary>
            internal static ConflictStatus Make(int stat)
            {
                if (stat >= 0 && stat <= 2)
                {
                    return PossibleMember;
                }
                if (stat >= 3 && stat <= 5)
                {
                    return Member;
                }
                return Excluded;
            }

            /// <summary>
            /// Only codes 0 and 3 have their own names. Excluded's code -1 falls through to
            /// "Excluded", the only other code the static fields use.
            /// </summary>
            public override System.String ToString()
            {
                switch (_stat)
                {
                    case 0:
                        return "PossibleMember";

                    case 3:
                        return "Member";
                }
                return "Excluded";
            }

            /// <summary>
            /// Tests if two ConflictStatus instances are the same.
            /// </summary>
            /// <param name="obj">
            /// Instance to test if it is equals to this ConflictStatus Instance.
            /// </param>
            public override bool Equals(System.Object obj)
            {
                // Compares stored codes, so Make(1) and Make(2) are equal, since both return
                // PossibleMember. Null yields false, and the hash below is the same stored code.
                return (obj is ConflictStatus) && _stat == ((ConflictStatus)obj)._stat;
            }

            /// <summary>
            /// Return a hash code for this instance.
            /// </summary>
            public override int GetHashCode()
            {
                return _stat;
            }
        }

        /// <summary>
        /// Constants describing which variables are written.
        /// </summary>
        public class WriteLevel
        {
            /// <summary>
            /// Automatic choice of the write level.
            /// </summary>
            public const int Auto = 0;

            /// <summary>Write all variables</summary>
            public const int AllVars = 1;

            /// <summary>Write all variables with nonzero values</summary>
            public const int NonzeroVars = 3;

            /// <summary>Write discrete variables</summary>
            public const int DiscreteVars = 2;

            /// <summary>Write discrete variables with nonzero values</summary>
            public const int NonzeroDiscreteVars = 4;
        }

        /// <summary>
        /// Effort levels for MIP starts.
        /// </summary>
        public class MIPStartEffort
        {
            internal int _value;

            /// <summary>
            /// Internal, so only this assembly creates instances, and callers outside it pick one
            /// of the six static fields. No Equals override exists here, so two instances compare
            /// by reference even when their codes match.
            /// </summary>
            internal MIPStartEffort(int value)
            {
                _value = value;
            }

            /// <summary>
            /// Automatic effort level.
            /// </summary>
            public static readonly MIPStartEffort Auto = new MIPStartEffort(0);

            /// <summary>
            /// Check the feasibility of the start.
            /// </summary>
            public static readonly MIPStartEffort CheckFeas = new MIPStartEffort(1);

            /// <summary>
            /// Solve the fixed problem given by the start.
            /// </summary>
            public static readonly MIPStartEffort SolveFixed = new MIPStartEffort(2);

            /// <summary>
            /// Solve a MIP to complete the start.
            /// </summary>
            public static readonly MIPStartEffort SolveMIP = new MIPStartEffort(3);

            /// <summary>
            /// Attempt to repair the start.
            /// </summary>
            public static readonly MIPStartEffort Repair = new MIPStartEffort(4);

            /// <summary>
            /// Do not check the start.
            /// </summary>
            public static readonly MIPStartEffort NoCheck = new MIPStartEffort(5);
        }

        /// <summary>
        /// Constants defining relaxation measures available in SELVATO
        /// </summary>
        public class Relaxation
        {
            /// <summary>
            /// Minimize the sum of the relaxations.
            /// </summary>
            public const int MinSum = 0;

            /// <summary>
            /// Optimize the objective among relaxations with minimal sum.
            /// </summary>
            public const int OptSum = 1;

            /// <summary>
            /// Minimize the number of relaxed constraints and bounds.
            /// </summary>
            public const int MinInf = 2;

            /// <summary>
            /// Optimize the objective among relaxations with a minimal number of relaxed constraints and bounds.
            /// </summary>
            public const int OptInf = 3;

            /// <summary>
            /// Minimize the sum of squares of the relaxations.
            /// </summary>
            public const int MinQuad = 4;

            /// <summary>
            /// Optimize the objective among relaxations with minimal sum of squares.
            /// </summary>
            public const int OptQuad = 5;
        }

        /// <summary>
        /// An enumerated type that describes the quality types that can be returned.
        /// </summary>
        /// <seealso cref="Quality">  </seealso>
        public abstract class QualityType
        {
            /// <summary>
            /// Internal and abstract, so no class outside this assembly can override it or derive
            /// from QualityType. The static fields below are therefore the full set of measures,
            /// and each one returns a fixed code.
            /// </summary>
            internal abstract int GetValue();

            /// <summary>Maximum primal infeasibility.</summary>
            public static readonly QualityType MaxPrimalInfeas = new _MaxPrimalInfeas();

            /// <summary>Maximum scaled primal infeasibility.</summary>
            public static readonly QualityType MaxScaledPrimalInfeas = new _MaxScaledPrimalInfeas();

            /// <summary>Sum of primal infeasibilities.</summary>
            public static readonly QualityType SumPrimalInfeas = new _SumPrimalInfeas();

            /// <summary>
            /// Sum of scaled primal infeasibilities.
            /// </summary>
            public static readonly QualityType SumScaledPrimalInfeas = new _SumScaledPrimalInfeas();

            /// <summary>Maximum dual infeasibility.</summary>
            public static readonly QualityType MaxDualInfeas = new _MaxDualInfeas();

            /// <summary>
            /// Maximum scaled dual infeasibility.
            /// </summary>
            public static readonly QualityType MaxScaledDualInfeas = new _MaxScaledDualInfeas();

            /// <summary>
            /// Sum of dual infeasibilities.
            /// </summary>
            public static readonly QualityType SumDualInfeas = new _SumDualInfeas();

            /// <summary>
            /// Sum of scaled dual infeasibilities.
            /// </summary>
            public static readonly QualityType SumScaledDualInfeas = new _SumScaledDualInfeas();

            /// <summary>Maximum integer infeasibility.</summary>
            public static readonly QualityType MaxIntInfeas = new _MaxIntInfeas();

            /// <summary>Sum of integer infeasibilities.</summary>
            public static readonly QualityType SumIntInfeas = new _SumIntInfeas();

            /// <summary>
            /// Maximum of row residuals.
            /// </summary>
            public static readonly QualityType MaxPrimalResidual = new _MaxPrimalResidual();

            /// <summary>
            /// Maximum of scaled row residuals.
            /// </summary>
            public static readonly QualityType MaxScaledPrimalResidual = new _MaxScaledPrimalResidual();

            /// <summary>
            /// Sum of row residuals.
            /// </summary>
            public static readonly QualityType SumPrimalResidual = new _SumPrimalResidual();

            /// <summary>
            /// Sum of scaled row residuals.
            /// </summary>
            public static readonly QualityType SumScaledPrimalResidual = new _SumScaledPrimalResidual();

            /// <summary>Maximum of column residuals.</summary>
            public static readonly QualityType MaxDualResidual = new _MaxDualResidual();

            /// <summary>
            /// Maximum of scaled column residuals.
            /// </summary>
            public static readonly QualityType MaxScaledDualResidual = new _MaxScaledDualResidual();

            /// <summary>
            /// Sum of column residuals.
            /// </summary>
            public static readonly QualityType SumDualResidual = new _SumDualResidual();

            /// <summary>
            /// Sum of scaled column residuals.
            /// </summary>
            public static readonly QualityType SumScaledDualResidual = new _SumScaledDualResidual();

            /// <summary>
            /// Maximum of complementarity slackness across pairs.
            /// </summary>
            public static readonly QualityType MaxCompSlack = new _MaxCompSlack();

            /// <summary>
            /// Sum of complementarity slackness across pairs.
            /// </summary>
            public static readonly QualityType SumCompSlack = new _SumCompSlack();

            /// <summary>Maximum of unscaled variable values.</summary>
            public static readonly QualityType MaxX = new _MaxX();

            /// <summary>Maximum of scaled variable values.</summary>
            public static readonly QualityType MaxScaledX = new _MaxScaledX();

            /// <summary>
            /// Maximum of unscaled dual estimates.
            /// </summary>
            public static readonly QualityType MaxPi = new _MaxPi();

            /// <summary>
            /// Maximum of scaled dual estimates.
            /// </summary>
            public static readonly QualityType MaxScaledPi = new _MaxScaledPi();

            /// <summary>
            /// Maximum of unscaled slack values.
            /// </summary>
            public static readonly QualityType MaxSlack = new _MaxSlack();

            /// <summary>
            /// Maximum of scaled slack values.
            /// </summary>
            public static readonly QualityType MaxScaledSlack = new _MaxScaledSlack();

            /// <summary>
            /// Maximum of unscaled reduced costs/dual slack.
            /// </summary>
            public static readonly QualityType MaxRedCost = new _MaxRedCost();

            /// <summary>
            /// Maximum of scaled reduced costs/dual slack.
            /// </summary>
            public static readonly QualityType MaxScaledRedCost = new _MaxScaledRedCost();

            /// <summary>
            /// Sum of abs value of unscaled variable values.
            /// </summary>
            public static readonly QualityType SumX = new _SumX();

            /// <summary>
            /// Sum of abs value of scaled variable values.
            /// </summary>
            public static readonly QualityType SumScaledX = new _SumScaledX();

            /// <summary>
            /// Sum of abs value of unscaled dual estimates.
            /// </summary>
            public static readonly QualityType SumPi = new _SumPi();

            /// <summary>
            /// Sum of abs value of scaled dual estimates.
            /// </summary>
            public static readonly QualityType SumScaledPi = new _SumScaledPi();

            /// <summary>
            /// Sum of abs value of unscaled slack values.
            /// </summary>
            public static readonly QualityType SumSlack = new _SumSlack();

            /// <summary>
            /// Sum of abs value of scaled slack values.
            /// </summary>
            public static readonly QualityType SumScaledSlack = new _SumScaledSlack();

            /// <summary>
            /// Sum of abs value of unscaled reduced costs/dual slack.
            /// </summary>
            public static readonly QualityType SumRedCost = new _SumRedCost();

            /// <summary>
            /// Sum of abs value of scaled reduced costs/dual slack.
            /// </summary>
            public static readonly QualityType SumScaledRedCost = new _SumScaledRedCost();

            /// <summary>
            /// Estimated condition number of the basis.
            /// </summary>
            public static readonly QualityType Kappa = new _Kappa();

            /// <summary>
            /// Gap between the primal and the dual objective.
            /// </summary>
            public static readonly QualityType ObjGap = new _ObjGap();

            public static readonly QualityType DualObj = new _DualObj();

            public static readonly QualityType PrimalObj = new _PrimalObj();

            /// <summary>
            /// Exact condition number of the basis.
            /// </summary>
            public static readonly QualityType ExactKappa = new _ExactKappa();

            /// <summary>
            /// Kappa estimate: Condition type is stable.
            /// </summary>
            public static readonly QualityType KappaStable = new _KappaStable();

            /// <summary>
            /// Kappa estimate: Condition type is suspicious.
            /// </summary>
            public static readonly QualityType KappaSuspicious = new _KappaSuspicious();

            /// <summary>
            /// Kappa estimate: Condition type is unstable.
            /// </summary>
            public static readonly QualityType KappaUnstable = new _KappaUnstable();

            /// <summary>
            /// Kappa estimate: Condition type is illposed.
            /// </summary>
            public static readonly QualityType KappaIllposed = new _KappaIllposed();

            /// <summary>
            /// Kappa estimate: Condition type is max.
            /// </summary>
            public static readonly QualityType KappaMax = new _KappaMax();

            /// <summary>
            /// Kappa estimate: Condition type is attention.
            /// </summary>
            public static readonly QualityType KappaAttention = new _KappaAttention();
            /// <summary>
            /// Each measure is a private sealed class, instantiated once by its static field.
            /// QualityType does not override Equals, so a measure is identified by reference, and
            /// its name comes only from ToString.
            /// </summary>
            private sealed class _MaxPrimalInfeas : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxPrimalInfeas";
                }

                internal override int GetValue()
                {
                    return 1;
                }
            }
            private sealed class _MaxScaledPrimalInfeas : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxScaledPrimalInfeas";
                }

                internal override int GetValue()
                {
                    return 2;
                }
            }
            private sealed class _SumPrimalInfeas : QualityType
            {
                public override System.String ToString()
                {
                    return "SumPrimalInfeas";
                }

                internal override int GetValue()
                {
                    return 3;
                }
            }
            private sealed class _SumScaledPrimalInfeas : QualityType
            {
                public override System.String ToString()
                {
                    return "SumScaledPrimalInfeas";
                }

                internal override int GetValue()
                {
                    return 4;
                }
            }
            private sealed class _MaxDualInfeas : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxDualInfeas";
                }

                internal override int GetValue()
                {
                    return 5;
                }
            }
            private sealed class _MaxScaledDualInfeas : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxScaledDualInfeas";
                }

                internal override int GetValue()
                {
                    return 6;
                }
            }
            private sealed class _SumDualInfeas : QualityType
            {
                public override System.String ToString()
                {
                    return "SumDualInfeas";
                }

                internal override int GetValue()
                {
                    return 7;
                }
            }
            private sealed class _SumScaledDualInfeas : QualityType
            {
                public override System.String ToString()
                {
                    return "SumScaledDualInfeas";
                }

                internal override int GetValue()
                {
                    return 8;
                }
            }
            private sealed class _MaxIntInfeas : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxIntInfeas";
                }

                internal override int GetValue()
                {
                    return 9;
                }
            }
            private sealed class _SumIntInfeas : QualityType
            {
                public override System.String ToString()
                {
                    return "SumIntInfeas";
                }

                internal override int GetValue()
                {
                    return 10;
                }
            }
            private sealed class _MaxPrimalResidual : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxPrimalResidual";
                }

                internal override int GetValue()
                {
                    return 11;
                }
            }
            private sealed class _MaxScaledPrimalResidual : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxScaledPrimalResidual";
                }

                internal override int GetValue()
                {
                    return 12;
                }
            }
            private sealed class _SumPrimalResidual : QualityType
            {
                public override System.String ToString()
                {
                    return "SumPrimalResidual";
                }

                internal override int GetValue()
                {
                    return 13;
                }
            }
            private sealed class _SumScaledPrimalResidual : QualityType
            {
                public override System.String ToString()
                {
                    return "SumScaledPrimalResidual";
                }

                internal override int GetValue()
                {
                    return 14;
                }
            }
            private sealed class _MaxDualResidual : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxDualResidual";
                }

                internal override int GetValue()
                {
                    return 15;
                }
            }
            private sealed class _MaxScaledDualResidual : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxScaledDualResidual";
                }

                internal override int GetValue()
                {
                    return 16;
                }
            }
            private sealed class _SumDualResidual : QualityType
            {
                public override System.String ToString()
                {
                    return "SumDualResidual";
                }

                internal override int GetValue()
                {
                    return 17;
                }
            }
            private sealed class _SumScaledDualResidual : QualityType
            {
                public override System.String ToString()
                {
                    return "SumScaledDualResidual";
                }

                internal override int GetValue()
                {
                    return 18;
                }
            }
            private sealed class _MaxCompSlack : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxCompSlack";
                }

                internal override int GetValue()
                {
                    return 19;
                }
            }
            private sealed class _SumCompSlack : QualityType
            {
                public override System.String ToString()
                {
                    return "SumCompSlack";
                }

                /// <summary>
                /// Code 21 follows 19 directly; no measure here uses 20.
                /// </summary>
                internal override int GetValue()
                {
                    return 21;
                }
            }
            private sealed class _MaxX : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxX";
                }

                /// <summary>
                /// Code 23 follows 21 directly; no measure here uses 22.
                /// </summary>
                internal override int GetValue()
                {
                    return 23;
                }
            }
            private sealed class _MaxScaledX : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxScaledX";
                }

                internal override int GetValue()
                {
                    return 24;
                }
            }
            private sealed class _MaxPi : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxPi";
                }

                internal override int GetValue()
                {
                    return 25;
                }
            }
            private sealed class _MaxScaledPi : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxScaledPi";
                }

                internal override int GetValue()
                {
                    return 26;
                }
            }
            private sealed class _MaxSlack : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxSlack";
                }

                internal override int GetValue()
                {
                    return 27;
                }
            }
            private sealed class _MaxScaledSlack : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxScaledSlack";
                }

                internal override int GetValue()
                {
                    return 28;
                }
            }
            private sealed class _MaxRedCost : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxRedCost";
                }

                internal override int GetValue()
                {
                    return 29;
                }
            }
            private sealed class _MaxScaledRedCost : QualityType
            {
                public override System.String ToString()
                {
                    return "MaxScaledRedCost";
                }

                internal override int GetValue()
                {
                    return 30;
                }
            }
            private sealed class _SumX : QualityType
            {
                public override System.String ToString()
                {
                    return "SumX";
                }

                internal override int GetValue()
                {
                    return 31;
                }
            }
            private sealed class _SumScaledX : QualityType
            {
                public override System.String ToString()
                {
                    return "SumScaledX";
                }

                internal override int GetValue()
                {
                    return 32;
                }
            }
            private sealed class _SumPi : QualityType
            {
                public override System.String ToString()
                {
                    return "SumPi";
                }

                internal override int GetValue()
                {
                    return 33;
                }
            }
            private sealed class _SumScaledPi : QualityType
            {
                public override System.String ToString()
                {
                    return "SumScaledPi";
                }

                internal override int GetValue()
                {
                    return 34;
                }
            }
            private sealed class _SumSlack : QualityType
            {
                public override System.String ToString()
                {
                    return "SumSlack";
                }

                internal override int GetValue()
                {
                    return 35;
                }
            }
            private sealed class _SumScaledSlack : QualityType
            {
                public override System.String ToString()
                {
                    return "SumScaledSlack";
                }

                internal override int GetValue()
                {
                    return 36;
                }
            }
            private sealed class _SumRedCost : QualityType
            {
                public override System.String ToString()
                {
                    return "SumRedCost";
                }

                internal override int GetValue()
                {
                    return 37;
                }
            }
            private sealed class _SumScaledRedCost : QualityType
            {
                public override System.String ToString()
                {
                    return "SumScaledRedCost";
                }

                internal override int GetValue()
                {
                    return 38;
                }
            }
            private sealed class _Kappa : QualityType
            {
                public override System.String ToString()
                {
                    return "Kappa";
                }

                internal override int GetValue()
                {
                    return 39;
                }
            }
            private sealed class _ObjGap : QualityType
            {
                public override System.String ToString()
                {
                    return "ObjGap";
                }

                internal override int GetValue()
                {
                    return 40;
                }
            }
            private sealed class _DualObj : QualityType
            {
                public override System.String ToString()
                {
                    return "DualObj";
                }

                internal override int GetValue()
                {
                    return 41;
                }
            }
            private sealed class _PrimalObj : QualityType
            {
                public override System.String ToString()
                {
                    return "PrimalObj";
                }

                internal override int GetValue()
                {
                    return 42;
                }
            }
            private sealed class _ExactKappa : QualityType
            {
                public override System.String ToString()
                {
                    return "ExactKappa";
                }

                internal override int GetValue()
                {
                    // Codes jump from 42 to 51 here; no measure here uses 43 to 50.
                    return 51;
                }
            }
            private sealed class _KappaStable : QualityType
            {
                public override System.String ToString()
                {
                    return "KappaStable";
                }

                internal override int GetValue()
                {
                    return 52;
                }
            }
            private sealed class _KappaSuspicious : QualityType
            {
                public override System.String ToString()
                {
                    return "KappaSuspicious";
                }

                internal override int GetValue()
                {
                    return 53;
                }
            }
            private sealed class _KappaUnstable : QualityType
            {
                public override System.String ToString()
                {
                    return "KappaUnstable";
                }

                internal override int GetValue()
                {
                    return 54;
                }
            }
            private sealed class _KappaIllposed : QualityType
            {
                public override System.String ToString()
                {
                    return "KappaIllposed";
                }

                internal override int GetValue()
                {
                    return 55;
                }
            }
            private sealed class _KappaMax : QualityType
            {
                public override System.String ToString()
                {
                    return "KappaMax";
                }

                internal override int GetValue()
                {
                    return 56;
                }
            }
            private sealed class _KappaAttention : QualityType
            {
                public override System.String ToString()
                {
                    return "KappaAttention";
                }

                internal override int GetValue()
                {
                    return 57;
                }
            }
        }

        /// <summary>
        /// Class describing a quality measure of a solution.
        /// </summary>
        public class Quality
        {
            /// <summary>
            /// These fields are internal and filled from within this assembly. A Quality made with
            /// the default constructor has a null type, var and rng and a value of 0.
            /// </summary>
            internal QualityType type;

            internal INumVar var;

            internal IConstraint rng;

            internal double value;

            /// <summary>
            /// Returns the value of this quality measure.
            /// </summary>
            public virtual double GetValue()
            {
                return value;
            }

            /// <summary>
            /// Returns the variable associated with this quality measure.
            /// </summary>
            public virtual INumVar GetNumVar()
            {
                return var;
            }

            /// <summary>
            /// Returns the constraint associated with this quality measure.
            /// </summary>
            public virtual IConstraint GetConstraint()
            {
                return rng;
            }

            /// <summary>
            /// Default toString() method.
            /// </summary>
            public override System.String ToString()
            {
                // Convert.ToString(double) formats with the current culture, so 2.5 may print as
                // "2,5". The quality type, variable and constraint are left out.
                return System.Convert.ToString(value);
            }

            /// <summary>
            /// Returns the quality type of this quality measure.
            /// </summary>
            public virtual QualityType GetQualityType()
            {
                return type;
            }
        }

        /// <summary>
        /// A class for enumerating status codes of a tuning session.
        /// </summary>
        public class TuningStatus
        {
            /// <summary>
            /// The tuning session completed.
            /// </summary>
            public const int Complete = 0;

            /// <summary>
            /// Abort was signalled.
            /// </summary>
            public const int Abort = 1;

            /// <summary>
            /// The tuning time limit was reached.
            /// </summary>
            public const int TimeLim = 2;

            /// <summary>
            /// The deterministic tuning time limit was reached.
            /// </summary>
            public const int DetTimeLim = 3;
        }

        /// <summary>
        /// A class for enumerating solution types.
        /// </summary>
        public sealed class SolutionType
        {
            /// <summary>
            /// The solution type is determined automatically.
            /// </summary>
            public const int AutoSolution = 0;

            /// <summary>
            /// Produce a basic, i.e. vertex, solution.
            /// </summary>
            public const int BasicSolution = 1;

            /// <summary>
            /// Produce a non-basic solution.
            /// </summary>
            public const int NonBasicSolution = 2;
        }

        /// <summary>
        /// A class for enumerating the various types of cuts used by SELVATO.
        /// </summary>
        public class CutType
        {
            /// <summary>
            /// Cover cuts.
            /// </summary>
            public const int Cover = 0;

            /// <summary>
            /// Cuts from the generalized upper bound (GUB) cover inequalities.
            /// </summary>
            public const int GUBCover = 1;

            /// <summary>Flow cover cuts.</summary>
            public const int FlowCover = 2;

            /// <summary>
            /// Clique cuts.
            /// </summary>
            public const int CliqueCover = 3;

            /// <summary>
            /// Fractional cuts.
            /// </summary>
            public const int Frac = 4;

            /// <summary>
            /// Cuts from the mixed integer rounding (MIR) inequalities.
            /// </summary>
            public const int MIR = 5;

            /// <summary>
            /// Cuts from the flow path inequalities.
            /// </summary>
            public const int FlowPath = 6;

            /// <summary>
            /// Cuts from the disjunctive inequalities.
            /// </summary>
            public const int Disj = 7;

            /// <summary>
            /// Implied bound cuts.
            /// </summary>
            public const int ImplBd = 8;

            /// <summary>
            /// Cuts from the zero-half inequalities.
            /// </summary>
            public const int ZeroHalf = 9;

            /// <summary>
            /// Cuts on the multi-commodity flow (MCF) inequalities.
            /// </summary>
            public const int MCF = 10;

            /// <summary>
            /// Local cover cuts.
            /// </summary>
            public const int LocalCover = 11;

            /// <summary>
            /// Bound tightening cuts.
            /// </summary>
            public const int Tighten = 12;

            /// <summary>
            /// Objective disjunctive cuts.
            /// </summary>
            public const int ObjDisj = 13;

            /// <summary>
            /// Lift-and-project cuts.
            /// </summary>
            public const int LiftProj = 14;

            /// <summary>
            /// User cuts.
            /// </summary>
            public const int User = 15;

            /// <summary>
            /// Table cuts.
            /// </summary>
            public const int Table = 16;

            /// <summary>
            /// Solution pool cuts.
            /// </summary>
            public const int SolnPool = 17;

            /// <summary>
            /// Locally valid implied bound cuts.
            /// </summary>
            public const int LocalImplBd = 18;

            /// <summary>BQP cuts.</summary>
            public const int BQP = 19;

            /// <summary>
            /// RLT cuts.
            /// </summary>
            public const int RLT = 20;

            /// <summary>Cuts added by Benders strategy.</summary>
            public const int Benders = 21;
        }

        /// <summary>
        /// An abstract class to describe different branch directions.
        /// </summary>
        public abstract partial class BranchDirection
        {
            /// <summary>
            /// Internal and abstract, so no class outside this assembly can derive from
            /// BranchDirection.
            /// </summary>
            internal abstract int GetValue();

            /// <summary>
            /// Shifts the code by one before indexing map, so i = -1 reads map[0] and i = 0 reads
            /// map[1]. A code below -1 gives a negative index.
            /// </summary>
            internal static BranchDirection GetDirection(int i)
            {
                return map[i + 1];
            }
        }
    }
}
