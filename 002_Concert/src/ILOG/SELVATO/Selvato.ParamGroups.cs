/*
 * Defines the solver's parameter catalogue as static holder classes nested under Selvato.Param,
 * grouped by solver area. Each field is a typed descriptor built from a number and a dotted name
 * by MakeIntParam, MakeLongParam, MakeDoubleParam, MakeBooleanParam or MakeStringParam. In each
 * hierarchical field the name follows the nesting, so Param.MIP.Cuts.Gomory is built from 2049 and
 * "Selvato.Param.MIP.Cuts.Gomory". Some numbers are shared: lowercase Obsolete aliases and the
 * flat legacy BooleanParam fields reuse numbers held by hierarchical fields. BooleanParam and
 * IntParam derive from Param and pass their ParamType tag to its constructor.
 */
using System;
using System.IO;

using ILOG.Concert;


namespace ILOG.SELVATO {

  public partial class Selvato : SelvatoModeler, IDisposable {

      public partial class Param {

        public sealed partial class Barrier {

          /// <summary>
          /// Field names repeat across groups with different numbers; Algorithm is 3007 here, 1073
          /// in Conflict and 1077 in Sifting. Always qualify by group, because the bare name alone
          /// does not pick one descriptor.
          /// </summary>
          public static readonly IntParam Algorithm = MakeIntParam(3007, "Selvato.Param.Barrier.Algorithm");

          public static readonly IntParam ColNonzeros = MakeIntParam(3009, "Selvato.Param.Barrier.ColNonzeros");

          public static readonly DoubleParam ConvergeTol = MakeDoubleParam(3002, "Selvato.Param.Barrier.ConvergeTol");

          public static readonly IntParam Crossover = MakeIntParam(3018, "Selvato.Param.Barrier.Crossover");

          public static readonly IntParam Display = MakeIntParam(3010, "Selvato.Param.Barrier.Display");

          public static readonly IntParam Ordering = MakeIntParam(3014, "Selvato.Param.Barrier.Ordering");

          public static readonly DoubleParam QCPConvergeTol = MakeDoubleParam(3020, "Selvato.Param.Barrier.QCPConvergeTol");

          public static readonly IntParam StartAlg = MakeIntParam(3017, "Selvato.Param.Barrier.StartAlg");
          /// <summary>
          /// Barrier.Limits is a distinct type from MIP.Limits and Simplex.Limits; inside Barrier
          /// the bare name Limits means this one. The private constructor prevents instances, so
          /// the class serves only as a container for its static fields.
          /// </summary>
          public sealed class Limits {
            private Limits() { }

            /// <summary>
            /// The declared field type, not the name, tells which value kind a descriptor takes:
            /// Corrections and Iteration are LongParam, while Growth and ObjRange are DoubleParam.
            /// </summary>
            public static readonly LongParam Corrections = MakeLongParam(3013, "Selvato.Param.Barrier.Limits.Corrections");

            public static readonly DoubleParam Growth = MakeDoubleParam(3003, "Selvato.Param.Barrier.Limits.Growth");

            public static readonly LongParam Iteration = MakeLongParam(3012, "Selvato.Param.Barrier.Limits.Iteration");

            public static readonly DoubleParam ObjRange = MakeDoubleParam(3004, "Selvato.Param.Barrier.Limits.ObjRange");
          }
        }

        /// <summary>
        /// Strategy here is an IntParam field, while MIP.Strategy is a nested class, so
        /// Selvato.Param.Benders.Strategy and Selvato.Param.MIP.Strategy are different kinds of
        /// member.
        /// </summary>
        public sealed class Benders {
          private Benders() { }

          public static readonly IntParam Strategy = MakeIntParam(1501, "Selvato.Param.Benders.Strategy");


          public static readonly IntParam WorkerAlgorithm = MakeIntParam(1500, "Selvato.Param.Benders.WorkerAlgorithm");
          public sealed class Tolerances {
            private Tolerances() { }

            /// <summary>
            /// feasibilitycut and FeasibilityCut are built from the same number, 1509, and their
            /// names differ only in casing. The Obsolete attribute makes the compiler warn at every
            /// use of the lowercase field, so new code should refer to FeasibilityCut.
            /// </summary>
            [Obsolete("Since V20.1.0")]
            public static readonly DoubleParam feasibilitycut = MakeDoubleParam(1509, "Selvato.Param.Benders.Tolerances.feasibilitycut");

            public static readonly DoubleParam FeasibilityCut = MakeDoubleParam(1509, "Selvato.Param.Benders.Tolerances.FeasibilityCut");

            /// <summary>
            /// This is the same alias pattern with number 1510: optimalitycut triggers the compiler
            /// warning, and OptimalityCut is the field to use.
            /// </summary>
            [Obsolete("Since V20.1.0")]
            public static readonly DoubleParam optimalitycut = MakeDoubleParam(1510, "Selvato.Param.Benders.Tolerances.optimalitycut");

            public static readonly DoubleParam OptimalityCut = MakeDoubleParam(1510, "Selvato.Param.Benders.Tolerances.OptimalityCut");
          }
        }

        /// <summary>
        /// Display appears in several groups, each time with its own number; it is 1074 here, 1019
        /// in Simplex and 1113 in Tune. Picking the wrong group sets an unrelated parameter.
        /// </summary>
        public sealed class Conflict {
          private Conflict() { }

          public static readonly IntParam Algorithm = MakeIntParam(1073, "Selvato.Param.Conflict.Algorithm");


          public static readonly IntParam Display = MakeIntParam(1074, "Selvato.Param.Conflict.Display");
        }
        /// <summary>
        /// Emphasis mixes types: Memory and Numerical are BooleanParam, and MIP is an IntParam.
        /// Inside this class the simple name MIP means the field and hides the sibling class
        /// Param.MIP, so code added here would need Param.MIP to reach the class.
        /// </summary>
        public sealed class Emphasis {
          private Emphasis() { }

          public static readonly BooleanParam Memory = MakeBooleanParam(1082, "Selvato.Param.Emphasis.Memory");


          public static readonly IntParam MIP = MakeIntParam(2058, "Selvato.Param.Emphasis.MIP");


          public static readonly BooleanParam Numerical = MakeBooleanParam(1083, "Selvato.Param.Emphasis.Numerical");
        }
        /// <summary>
        /// Mode is an IntParam and Tolerance a DoubleParam; passing a value of the wrong kind is
        /// caught at compile time only when the setter used is typed.
        /// </summary>
        public sealed class Feasopt {
          private Feasopt() { }

          public static readonly IntParam Mode = MakeIntParam(1084, "Selvato.Param.Feasopt.Mode");


          public static readonly DoubleParam Tolerance = MakeDoubleParam(2073, "Selvato.Param.Feasopt.Tolerance");
        }
        /// <summary>
        /// MIP is the largest group. It holds three direct fields and the subgroups Cuts, Limits,
        /// PolishAfter, Pool, Strategy, SubMIP and Tolerances, each with a private constructor.
        /// </summary>
        public sealed class MIP {
          private MIP() { }

          public static readonly IntParam Display = MakeIntParam(2012, "Selvato.Param.MIP.Display");


          /// <summary>
          /// Interval is a LongParam, while its siblings Display and OrderType are IntParam.
          /// </summary>
          public static readonly LongParam Interval = MakeLongParam(2013, "Selvato.Param.MIP.Interval");


          public static readonly IntParam OrderType = MakeIntParam(2032, "Selvato.Param.MIP.OrderType");
          /// <summary>
          /// All sixteen fields in Cuts are IntParam and appear in alphabetical order. Static field
          /// initializers run in textual order, but each field depends on no other, so reordering
          /// them or inserting a new field changes nothing.
          /// </summary>
          public sealed class Cuts {
            private Cuts() { }

            public static readonly IntParam BQP = MakeIntParam(2195, "Selvato.Param.MIP.Cuts.BQP");


            public static readonly IntParam Cliques = MakeIntParam(2003, "Selvato.Param.MIP.Cuts.Cliques");


            public static readonly IntParam Covers = MakeIntParam(2005, "Selvato.Param.MIP.Cuts.Covers");


            public static readonly IntParam Disjunctive = MakeIntParam(2053, "Selvato.Param.MIP.Cuts.Disjunctive");


            public static readonly IntParam FlowCovers = MakeIntParam(2040, "Selvato.Param.MIP.Cuts.FlowCovers");


            public static readonly IntParam Gomory = MakeIntParam(2049, "Selvato.Param.MIP.Cuts.Gomory");


            public static readonly IntParam GUBCovers = MakeIntParam(2044, "Selvato.Param.MIP.Cuts.GUBCovers");


            public static readonly IntParam Implied = MakeIntParam(2041, "Selvato.Param.MIP.Cuts.Implied");


            public static readonly IntParam LiftProj = MakeIntParam(2152, "Selvato.Param.MIP.Cuts.LiftProj");


            public static readonly IntParam LocalImplied = MakeIntParam(2181, "Selvato.Param.MIP.Cuts.LocalImplied");


            public static readonly IntParam MCFCut = MakeIntParam(2134, "Selvato.Param.MIP.Cuts.MCFCut");


            public static readonly IntParam MIRCut = MakeIntParam(2052, "Selvato.Param.MIP.Cuts.MIRCut");


            public static readonly IntParam Nodecuts = MakeIntParam(2157, "Selvato.Param.MIP.Cuts.Nodecuts");


            public static readonly IntParam PathCut = MakeIntParam(2051, "Selvato.Param.MIP.Cuts.PathCut");


            public static readonly IntParam RLT = MakeIntParam(2196, "Selvato.Param.MIP.Cuts.RLT");


            public static readonly IntParam ZeroHalfCut = MakeIntParam(2111, "Selvato.Param.MIP.Cuts.ZeroHalfCut");
          }
          /// <summary>
          /// MIP.Limits mixes all three numeric kinds. For example, StrongCand is IntParam but
          /// StrongIt is LongParam, and Nodes is LongParam but TreeMemory is DoubleParam, so check
          /// each field's declared type before passing a value.
          /// </summary>
          public sealed class Limits {
            private Limits() { }

            public static readonly IntParam AggForCut = MakeIntParam(2054, "Selvato.Param.MIP.Limits.AggForCut");


            public static readonly IntParam AuxRootThreads = MakeIntParam(2139, "Selvato.Param.MIP.Limits.AuxRootThreads");


            public static readonly LongParam CutPasses = MakeLongParam(2056, "Selvato.Param.MIP.Limits.CutPasses");


            public static readonly DoubleParam CutsFactor = MakeDoubleParam(2033, "Selvato.Param.MIP.Limits.CutsFactor");


            public static readonly IntParam EachCutLimit = MakeIntParam(2102, "Selvato.Param.MIP.Limits.EachCutLimit");


            public static readonly IntParam GomoryCand = MakeIntParam(2048, "Selvato.Param.MIP.Limits.GomoryCand");


            public static readonly LongParam GomoryPass = MakeLongParam(2050, "Selvato.Param.MIP.Limits.GomoryPass");


            /// <summary>
            /// LowerObjStop (2233) and UpperObjStop (2234) are separate DoubleParam descriptors;
            /// setting one has no link to the other in this code.
            /// </summary>
            public static readonly DoubleParam LowerObjStop = MakeDoubleParam(2233, "Selvato.Param.MIP.Limits.LowerObjStop");


            public static readonly LongParam Nodes = MakeLongParam(2017, "Selvato.Param.MIP.Limits.Nodes");


            public static readonly IntParam Populate = MakeIntParam(2108, "Selvato.Param.MIP.Limits.Populate");


            public static readonly DoubleParam ProbeDetTime = MakeDoubleParam(2150, "Selvato.Param.MIP.Limits.ProbeDetTime");


            public static readonly DoubleParam ProbeTime = MakeDoubleParam(2065, "Selvato.Param.MIP.Limits.ProbeTime");


            public static readonly LongParam RepairTries = MakeLongParam(2067, "Selvato.Param.MIP.Limits.RepairTries");


            public static readonly LongParam Solutions = MakeLongParam(2015, "Selvato.Param.MIP.Limits.Solutions");


            public static readonly IntParam StrongCand = MakeIntParam(2045, "Selvato.Param.MIP.Limits.StrongCand");


            public static readonly LongParam StrongIt = MakeLongParam(2046, "Selvato.Param.MIP.Limits.StrongIt");


            public static readonly DoubleParam TreeMemory = MakeDoubleParam(2027, "Selvato.Param.MIP.Limits.TreeMemory");


            public static readonly DoubleParam UpperObjStop = MakeDoubleParam(2234, "Selvato.Param.MIP.Limits.UpperObjStop");
          }
          /// <summary>
          /// Nodes and Solutions repeat names from MIP.Limits but use different numbers (2128 vs
          /// 2017 and 2129 vs 2015), so the two pairs are distinct descriptors.
          /// </summary>
          public sealed class PolishAfter {
            private PolishAfter() { }

            public static readonly DoubleParam AbsMIPGap = MakeDoubleParam(2126, "Selvato.Param.MIP.PolishAfter.AbsMIPGap");


            public static readonly DoubleParam DetTime = MakeDoubleParam(2151, "Selvato.Param.MIP.PolishAfter.DetTime");


            public static readonly DoubleParam MIPGap = MakeDoubleParam(2127, "Selvato.Param.MIP.PolishAfter.MIPGap");


            public static readonly LongParam Nodes = MakeLongParam(2128, "Selvato.Param.MIP.PolishAfter.Nodes");


            public static readonly LongParam Solutions = MakeLongParam(2129, "Selvato.Param.MIP.PolishAfter.Solutions");


            public static readonly DoubleParam Time = MakeDoubleParam(2130, "Selvato.Param.MIP.PolishAfter.Time");
          }
          /// <summary>
          /// AbsGap and RelGap are DoubleParam; Capacity, Intensity and Replace are IntParam.
          /// </summary>
          public sealed class Pool {
            private Pool() { }

            public static readonly DoubleParam AbsGap = MakeDoubleParam(2106, "Selvato.Param.MIP.Pool.AbsGap");


            public static readonly IntParam Capacity = MakeIntParam(2103, "Selvato.Param.MIP.Pool.Capacity");


            public static readonly IntParam Intensity = MakeIntParam(2107, "Selvato.Param.MIP.Pool.Intensity");


            public static readonly DoubleParam RelGap = MakeDoubleParam(2105, "Selvato.Param.MIP.Pool.RelGap");


            public static readonly IntParam Replace = MakeIntParam(2104, "Selvato.Param.MIP.Pool.Replace");
          }
          /// <summary>
          /// The field File is an IntParam. Inside Strategy the simple name File means this field
          /// and hides System.IO.File from the using directive, so code added to this class must
          /// write System.IO.File to reach the type.
          /// </summary>
          public sealed class Strategy {
            private Strategy() { }

            public static readonly DoubleParam Backtrack = MakeDoubleParam(2002, "Selvato.Param.MIP.Strategy.Backtrack");


            public static readonly LongParam BBInterval = MakeLongParam(2039, "Selvato.Param.MIP.Strategy.BBInterval");


            public static readonly IntParam Branch = MakeIntParam(2001, "Selvato.Param.MIP.Strategy.Branch");


            public static readonly IntParam CardLs = MakeIntParam(2235, "Selvato.Param.MIP.Strategy.CardLs");


            public static readonly IntParam Dive = MakeIntParam(2060, "Selvato.Param.MIP.Strategy.Dive");


            public static readonly IntParam File = MakeIntParam(2016, "Selvato.Param.MIP.Strategy.File");


            public static readonly IntParam FPHeur = MakeIntParam(2098, "Selvato.Param.MIP.Strategy.FPHeur");


            public static readonly DoubleParam HeuristicEffort = MakeDoubleParam(2120, "Selvato.Param.MIP.Strategy.HeuristicEffort");


            public static readonly LongParam HeuristicFreq = MakeLongParam(2031, "Selvato.Param.MIP.Strategy.HeuristicFreq");


            public static readonly IntParam KappaStats = MakeIntParam(2137, "Selvato.Param.MIP.Strategy.KappaStats");


            /// <summary>
            /// LBHeur (2063) shares its number with the legacy BooleanParam.LBHeur field declared
            /// further down.
            /// </summary>
            public static readonly BooleanParam LBHeur = MakeBooleanParam(2063, "Selvato.Param.MIP.Strategy.LBHeur");


            public static readonly IntParam MIQCPStrat = MakeIntParam(2110, "Selvato.Param.MIP.Strategy.MIQCPStrat");


            public static readonly IntParam NodeSelect = MakeIntParam(2018, "Selvato.Param.MIP.Strategy.NodeSelect");


            /// <summary>
            /// Order is a BooleanParam built from 2020, the same number as the legacy
            /// BooleanParam.MIPOrdInd.
            /// </summary>
            public static readonly BooleanParam Order = MakeBooleanParam(2020, "Selvato.Param.MIP.Strategy.Order");


            public static readonly IntParam PresolveNode = MakeIntParam(2037, "Selvato.Param.MIP.Strategy.PresolveNode");


            public static readonly IntParam Probe = MakeIntParam(2042, "Selvato.Param.MIP.Strategy.Probe");


            public static readonly LongParam RINSHeur = MakeLongParam(2061, "Selvato.Param.MIP.Strategy.RINSHeur");


            public static readonly IntParam Search = MakeIntParam(2109, "Selvato.Param.MIP.Strategy.Search");


            public static readonly IntParam VariableSelect = MakeIntParam(2028, "Selvato.Param.MIP.Strategy.VariableSelect");
          }
          /// <summary>
          /// StartAlg reuses a field name from Barrier, but uses 2205 here against 3017 there.
          /// </summary>
          public sealed class SubMIP {
            private SubMIP() { }

            public static readonly IntParam StartAlg = MakeIntParam(2205, "Selvato.Param.MIP.SubMIP.StartAlg");


            public static readonly IntParam SubAlg = MakeIntParam(2206, "Selvato.Param.MIP.SubMIP.SubAlg");


            public static readonly LongParam NodeLimit = MakeLongParam(2212, "Selvato.Param.MIP.SubMIP.NodeLimit");


            public static readonly IntParam Scale = MakeIntParam(2207, "Selvato.Param.MIP.SubMIP.Scale");
          }
          /// <summary>
          /// All eight fields here are DoubleParam. AbsMIPGap (2008) and MIPGap (2009) are distinct
          /// from the same-named PolishAfter fields (2126 and 2127).
          /// </summary>
          public sealed class Tolerances {
            private Tolerances() { }

            public static readonly DoubleParam AbsMIPGap = MakeDoubleParam(2008, "Selvato.Param.MIP.Tolerances.AbsMIPGap");


            public static readonly DoubleParam Linearization = MakeDoubleParam(2068, "Selvato.Param.MIP.Tolerances.Linearization");
            public static readonly DoubleParam Integrality = MakeDoubleParam(2010, "Selvato.Param.MIP.Tolerances.Integrality");


            public static readonly DoubleParam LowerCutoff = MakeDoubleParam(2006, "Selvato.Param.MIP.Tolerances.LowerCutoff");


            public static readonly DoubleParam MIPGap = MakeDoubleParam(2009, "Selvato.Param.MIP.Tolerances.MIPGap");


            public static readonly DoubleParam ObjDifference = MakeDoubleParam(2019, "Selvato.Param.MIP.Tolerances.ObjDifference");


            public static readonly DoubleParam RelObjDifference = MakeDoubleParam(2022, "Selvato.Param.MIP.Tolerances.RelObjDifference");


            public static readonly DoubleParam UpperCutoff = MakeDoubleParam(2007, "Selvato.Param.MIP.Tolerances.UpperCutoff");
          }
        }
        public sealed class MultiObjective {
          private MultiObjective() { }

          public static readonly IntParam Display = MakeIntParam(1600, "Selvato.Param.MultiObjective.Display");
        }
        /// <summary>
        /// NetFind uses 1022, while its siblings in Network use numbers in the 5000s. Group
        /// membership comes from the nesting, not from the number.
        /// </summary>
        public sealed class Network {
          private Network() { }

          public static readonly IntParam Display = MakeIntParam(5005, "Selvato.Param.Network.Display");


          public static readonly LongParam Iterations = MakeLongParam(5001, "Selvato.Param.Network.Iterations");


          public static readonly IntParam NetFind = MakeIntParam(1022, "Selvato.Param.Network.NetFind");


          public static readonly IntParam Pricing = MakeIntParam(5004, "Selvato.Param.Network.Pricing");
          /// <summary>
          /// Feasibility and Optimality repeat the field names of Simplex.Tolerances, but use 5003
          /// and 5002 against 1016 and 1014.
          /// </summary>
          public sealed class Tolerances {
            private Tolerances() { }

            public static readonly DoubleParam Feasibility = MakeDoubleParam(5003, "Selvato.Param.Network.Tolerances.Feasibility");


            public static readonly DoubleParam Optimality = MakeDoubleParam(5002, "Selvato.Param.Network.Tolerances.Optimality");
          }
        }
        /// <summary>
        /// IntSolFilePrefix is a StringParam, one of the two string descriptors in this catalogue
        /// alongside Read.FileEncoding. CloneLog (1132) and MPSLong (1081) share numbers with the
        /// legacy BooleanParam fields CloneLog and MPSLongNum.
        /// </summary>
        public sealed class Output {
          private Output() { }

          public static readonly BooleanParam CloneLog = MakeBooleanParam(1132, "Selvato.Param.Output.CloneLog");


          public static readonly StringParam IntSolFilePrefix = MakeStringParam(2143, "Selvato.Param.Output.IntSolFilePrefix");


          public static readonly BooleanParam MPSLong = MakeBooleanParam(1081, "Selvato.Param.Output.MPSLong");


          public static readonly IntParam WriteLevel = MakeIntParam(1114, "Selvato.Param.Output.WriteLevel");
        }
        /// <summary>
        /// Presolve (1030) and QPMakePSD (4010) share numbers with the legacy BooleanParam fields
        /// PreInd and QPmakePSDInd; the rest of this group is IntParam apart from Fill, which is
        /// LongParam.
        /// </summary>
        public sealed class Preprocessing {
          private Preprocessing() { }

          public static readonly IntParam Aggregator = MakeIntParam(1003, "Selvato.Param.Preprocessing.Aggregator");


          public static readonly IntParam BoundStrength = MakeIntParam(2029, "Selvato.Param.Preprocessing.BoundStrength");


          public static readonly IntParam CoeffReduce = MakeIntParam(2004, "Selvato.Param.Preprocessing.CoeffReduce");


          public static readonly IntParam Dependency = MakeIntParam(1008, "Selvato.Param.Preprocessing.Dependency");


          public static readonly IntParam Dual = MakeIntParam(1044, "Selvato.Param.Preprocessing.Dual");


          public static readonly LongParam Fill = MakeLongParam(1002, "Selvato.Param.Preprocessing.Fill");


          public static readonly IntParam Folding = MakeIntParam(1164, "Selvato.Param.Preprocessing.Folding");


          /// <summary>
          /// Linear carries Obsolete with no message, and no other field in this catalogue is built
          /// from 1058, so uses only produce a compiler warning with no named alternative.
          /// </summary>
          [Obsolete("Since V20.1.0")]
          public static readonly IntParam Linear = MakeIntParam(1058, "Selvato.Param.Preprocessing.Linear");

          public static readonly IntParam NumPass = MakeIntParam(1052, "Selvato.Param.Preprocessing.NumPass");


          public static readonly BooleanParam Presolve = MakeBooleanParam(1030, "Selvato.Param.Preprocessing.Presolve");


          public static readonly IntParam QCPDuals = MakeIntParam(4003, "Selvato.Param.Preprocessing.QCPDuals");


          public static readonly BooleanParam QPMakePSD = MakeBooleanParam(4010, "Selvato.Param.Preprocessing.QPMakePSD");


          public static readonly IntParam QToLin = MakeIntParam(4012, "Selvato.Param.Preprocessing.QToLin");


          public static readonly IntParam Reduce = MakeIntParam(1057, "Selvato.Param.Preprocessing.Reduce");


          public static readonly IntParam Reformulations = MakeIntParam(1167, "Selvato.Param.Preprocessing.Reformulations");


          public static readonly IntParam Relax = MakeIntParam(2034, "Selvato.Param.Preprocessing.Relax");


          public static readonly IntParam RepeatPresolve = MakeIntParam(2064, "Selvato.Param.Preprocessing.RepeatPresolve");


          public static readonly IntParam SOS1Reform = MakeIntParam(2230, "Selvato.Param.Preprocessing.SOS1Reform");


          public static readonly IntParam SOS2Reform = MakeIntParam(2231, "Selvato.Param.Preprocessing.SOS2Reform");


          public static readonly IntParam Symmetry = MakeIntParam(2059, "Selvato.Param.Preprocessing.Symmetry");
        }
        /// <summary>
        /// Four of Read's eight fields are marked Obsolete: Constraints, Nonzeros, QPNonzeros and
        /// Variables. DataCheck, FileEncoding, Scale and WarningLimit are unmarked. Read.Scale
        /// (1034) is not SubMIP.Scale (2207).
        /// </summary>
        public sealed class Read {
          private Read() { }

          [Obsolete("Since V20.1.0")]
          public static readonly IntParam Constraints = MakeIntParam(1021, "Selvato.Param.Read.Constraints");

          public static readonly IntParam DataCheck = MakeIntParam(1056, "Selvato.Param.Read.DataCheck");


          public static readonly StringParam FileEncoding = MakeStringParam(1129, "Selvato.Param.Read.FileEncoding");


          [Obsolete("Since V20.1.0")]
          public static readonly LongParam Nonzeros = MakeLongParam(1024, "Selvato.Param.Read.Nonzeros");

          [Obsolete("Since V20.1.0")]
          public static readonly LongParam QPNonzeros = MakeLongParam(4001, "Selvato.Param.Read.QPNonzeros");

          public static readonly IntParam Scale = MakeIntParam(1034, "Selvato.Param.Read.Scale");


          [Obsolete("Since V20.1.0")]
          public static readonly IntParam Variables = MakeIntParam(1023, "Selvato.Param.Read.Variables");

          public static readonly LongParam WarningLimit = MakeLongParam(1157, "Selvato.Param.Read.WarningLimit");
        }
        /// <summary>
        /// The field Simplex is a BooleanParam built from 1158, the same number as the legacy
        /// SiftingSimplex. Inside Sifting, the simple name Simplex means this field and hides the
        /// sibling class Param.Simplex.
        /// </summary>
        public sealed class Sifting {
          private Sifting() { }

          public static readonly IntParam Algorithm = MakeIntParam(1077, "Selvato.Param.Sifting.Algorithm");


          public static readonly BooleanParam Simplex = MakeBooleanParam(1158, "Selvato.Param.Sifting.Simplex");


          public static readonly IntParam Display = MakeIntParam(1076, "Selvato.Param.Sifting.Display");


          public static readonly LongParam Iterations = MakeLongParam(1078, "Selvato.Param.Sifting.Iterations");
        }
        public sealed class Simplex {
          private Simplex() { }

          public static readonly IntParam Crash = MakeIntParam(1007, "Selvato.Param.Simplex.Crash");


          public static readonly IntParam DGradient = MakeIntParam(1009, "Selvato.Param.Simplex.DGradient");


          public static readonly IntParam Display = MakeIntParam(1019, "Selvato.Param.Simplex.Display");


          public static readonly IntParam DynamicRows = MakeIntParam(1161, "Selvato.Param.Simplex.DynamicRows");


          public static readonly IntParam PGradient = MakeIntParam(1029, "Selvato.Param.Simplex.PGradient");


          public static readonly IntParam Pricing = MakeIntParam(1010, "Selvato.Param.Simplex.Pricing");


          public static readonly IntParam Refactor = MakeIntParam(1031, "Selvato.Param.Simplex.Refactor");
          /// <summary>
          /// The field Perturbation (IntParam, 1028) has the same name as the sibling class
          /// Simplex.Perturbation. Inside Limits the name means the field; elsewhere in Simplex it
          /// means the class.
          /// </summary>
          public sealed class Limits {
            private Limits() { }

            public static readonly LongParam Iterations = MakeLongParam(1020, "Selvato.Param.Simplex.Limits.Iterations");


            public static readonly DoubleParam LowerObj = MakeDoubleParam(1025, "Selvato.Param.Simplex.Limits.LowerObj");


            public static readonly IntParam Perturbation = MakeIntParam(1028, "Selvato.Param.Simplex.Limits.Perturbation");


            public static readonly IntParam Singularity = MakeIntParam(1037, "Selvato.Param.Simplex.Limits.Singularity");


            public static readonly DoubleParam UpperObj = MakeDoubleParam(1026, "Selvato.Param.Simplex.Limits.UpperObj");
          }
          /// <summary>
          /// Indicator (1027) shares its number with the legacy BooleanParam.PerInd; Constant is a
          /// separate DoubleParam.
          /// </summary>
          public sealed class Perturbation {
            private Perturbation() { }

            public static readonly DoubleParam Constant = MakeDoubleParam(1015, "Selvato.Param.Simplex.Perturbation.Constant");


            public static readonly BooleanParam Indicator = MakeBooleanParam(1027, "Selvato.Param.Simplex.Perturbation.Indicator");
          }
          public sealed class Tolerances {
            private Tolerances() { }

            public static readonly DoubleParam Feasibility = MakeDoubleParam(1016, "Selvato.Param.Simplex.Tolerances.Feasibility");


            public static readonly DoubleParam Markowitz = MakeDoubleParam(1013, "Selvato.Param.Simplex.Tolerances.Markowitz");


            public static readonly DoubleParam Optimality = MakeDoubleParam(1014, "Selvato.Param.Simplex.Tolerances.Optimality");
          }
        }
        /// <summary>
        /// DetTimeLimit and TimeLimit are DoubleParam; Display, Measure and Repeat are IntParam.
        /// </summary>
        public sealed class Tune {
          private Tune() { }

          public static readonly DoubleParam DetTimeLimit = MakeDoubleParam(1139, "Selvato.Param.Tune.DetTimeLimit");


          public static readonly IntParam Display = MakeIntParam(1113, "Selvato.Param.Tune.Display");


          public static readonly IntParam Measure = MakeIntParam(1110, "Selvato.Param.Tune.Measure");


          public static readonly IntParam Repeat = MakeIntParam(1111, "Selvato.Param.Tune.Repeat");


          public static readonly DoubleParam TimeLimit = MakeDoubleParam(1112, "Selvato.Param.Tune.TimeLimit");
        }
        /// <summary>
        /// The enum is internal, so it is visible only inside this assembly. Its members take the
        /// values 0 to 4 in declaration order (BOOLEAN = 0, STRING = 4), so inserting a member
        /// before the end would renumber every later one.
        /// </summary>
        internal enum ParamType : int {
          BOOLEAN, INT, LONG, DOUBLE, STRING
        }
    }

    /// <summary>
    /// The constructor is public, so any caller can create a BooleanParam with any number and name;
    /// the static fields below do exactly that.
    /// </summary>
    public class BooleanParam : Param {
      /// <summary>
      /// Passes val and name straight to the Param constructor together with the BOOLEAN tag, and
      /// does no checking of its own.
      /// </summary>
      public BooleanParam(int val, String name)
        : base(val, name, ParamType.BOOLEAN) {
      }

      /// <summary>
      /// These legacy fields use flat names and are built with the public constructor rather than
      /// MakeBooleanParam, and each one triggers the Obsolete warning. CloneLog here is built from
      /// 1132, the same number as Param.Output.CloneLog.
      /// </summary>
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam CloneLog = new BooleanParam(1132, "CloneLog");
      /// <summary>
      /// PreInd matches Param.Preprocessing.Presolve (1030), MIPOrdInd matches
      /// Param.MIP.Strategy.Order (2020), and MPSLongNum matches Param.Output.MPSLong (1081).
      /// </summary>
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam PreInd = new BooleanParam(1030, "PreInd");
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam MIPOrdInd = new BooleanParam(2020, "MIPOrdInd");
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam MPSLongNum = new BooleanParam(1081, "MPSLongNum");
      /// <summary>
      /// LBHeur matches Param.MIP.Strategy.LBHeur (2063), PerInd matches
      /// Param.Simplex.Perturbation.Indicator (1027), and QPmakePSDInd matches
      /// Param.Preprocessing.QPMakePSD (4010).
      /// </summary>
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam LBHeur = new BooleanParam(2063, "LBHeur");
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam PerInd = new BooleanParam(1027, "PerInd");
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam QPmakePSDInd = new BooleanParam(4010, "QPmakePSDInd");
      /// <summary>
      /// MemoryEmphasis and NumericalEmphasis match Param.Emphasis.Memory (1082) and
      /// Param.Emphasis.Numerical (1083).
      /// </summary>
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam MemoryEmphasis = new BooleanParam(1082, "MemoryEmphasis");
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam NumericalEmphasis = new BooleanParam(1083, "NumericalEmphasis");
      /// <summary>
      /// ParamDisplay (1163) and Record (1162) are built from numbers that no Selvato.Param group
      /// above uses, so these two legacy fields have no hierarchical counterpart in the catalogue.
      /// </summary>
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam ParamDisplay = new BooleanParam(1163, "ParamDisplay");
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam Record = new BooleanParam(1162, "Record");
      /// <summary>
      /// SiftingSimplex matches Param.Sifting.Simplex (1158).
      /// </summary>
      [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
      public static readonly BooleanParam SiftingSimplex = new BooleanParam(1158, "SiftingSimplex");
    }

    public partial class IntParam : Param {
      /// <summary>
      /// Passes val and name to the Param constructor together with the INT tag; every IntParam
      /// made through this constructor is tagged INT.
      /// </summary>
      public IntParam(int val, String name)
        : base(val, name, ParamType.INT) {
      }
      /// <summary>
      /// Returns false for an IntParam itself; because the method is virtual, a derived type can
      /// override it to return true.
      /// </summary>
      public virtual bool AlsoLong() {
        return false;
      }
    }
  }
}
