/*
 * Defines a fixed set of integer-valued parameter handles as static readonly IntParam fields on
 * the nested IntParam class. Each handle pairs an integer code with a name string and is marked
 * Obsolete, so every use draws a compiler warning. Most handles are plain IntParam instances built
 * through the (code, name) constructor. The last 22 fields hold instances of private nested
 * subclasses whose only change is to override AlsoLong to return true, and each of their obsolete
 * messages points to a LongParam counterpart. A LongParam class is also declared, and its (code,
 * name) constructor forwards to Param with the LONG parameter type.
 */
using ILOG.Concert;
using System;


namespace ILOG.SELVATO {
    public partial class Selvato : SelvatoModeler, IDisposable {
        /// <summary>
        ///  Concert Technology class for C# for defining int based parameters.
        /// </summary>
        public partial class IntParam : Selvato.Param {

            /// <summary>
            /// Each field below is created once, when IntParam's static fields are first
            /// initialized, and C# runs these initializers in the order they are written. Each
            /// handle is readonly, so the field cannot be pointed at a new instance afterwards and
            /// every caller shares the same object. The Obsolete attribute has no error flag, so a
            /// reference to the field still compiles and only raises a warning with this message.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam AdvInd = new IntParam(1001, "AdvInd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam RootAlg = new IntParam(1062, "RootAlg");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam NodeAlg = new IntParam(2026, "NodeAlg");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam MIPEmphasis = new IntParam(2058, "MIPEmphasis");

            /// <summary>
            /// A blank line in the source sets this group apart, but its fields are built the same
            /// way as those above: a plain IntParam with a code and a matching name, and the same
            /// obsolete message.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam AggInd = new IntParam(1003, "AggInd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam ClockType = new IntParam(1006, "ClockType");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam CraInd = new IntParam(1007, "CraInd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam DataCheck = new IntParam(1056, "DataCheck");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam DepInd = new IntParam(1008, "DepInd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam PreDual = new IntParam(1044, "PreDual");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam PrePass = new IntParam(1052, "PrePass");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam PreLinear = new IntParam(1058, "PreLinear");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam RelaxPreInd = new IntParam(2034, "RelaxPreInd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam RepeatPresolve = new IntParam(2064, "RepeatPresolve");
            /// <summary>
            /// Folding and Symmetry use the same pattern. Their codes are not in numeric order with
            /// their neighbours, and no code here relies on the order of the codes.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam Folding = new IntParam(1164, "Folding");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam Symmetry = new IntParam(2059, "Symmetry");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam DPriInd = new IntParam(1009, "DPriInd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam PriceLim = new IntParam(1010, "PriceLim");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SimDisplay = new IntParam(1019, "SimDisplay");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam NetFind = new IntParam(1022, "NetFind");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam PerLim = new IntParam(1028, "PerLim");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam PPriInd = new IntParam(1029, "PPriInd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam ReInv = new IntParam(1031, "ReInv");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam ScaInd = new IntParam(1034, "ScaInd");
            /// <summary>
            /// Threads, AuxRootThreads and ParallelMode are ordinary int handles like the rest. The
            /// type alone does not limit the values that can be set through them.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam Threads = new IntParam(1067, "Threads");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam AuxRootThreads = new IntParam(2139, "AuxRootThreads");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam ParallelMode = new IntParam(1109, "ParallelMode");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SingLim = new IntParam(1037, "SingLim");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam Reduce = new IntParam(1057, "Reduce");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam Reformulations = new IntParam(1167, "Reformulations");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SOS1Reform = new IntParam(2230, "SOS1Reform");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SOS2Reform = new IntParam(2231, "SOS2Reform");
            /// <summary>
            /// CalcQCPDuals, ColReadLim and RowReadLim stay plain IntParam instances. The row and
            /// column read limits are not wrapped in subclasses, unlike NzReadLim and QPNzReadLim
            /// further down, so they do not report true from AlsoLong through the overrides in this
            /// file.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam CalcQCPDuals = new IntParam(4003, "CalcQCPDuals");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam ColReadLim = new IntParam(1023, "ColReadLim");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam RowReadLim = new IntParam(1021, "RowReadLim");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam WriteLevel = new IntParam(1114, "WriteLevel");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam RandomSeed = new IntParam(1124, "RandomSeed");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam MultiObjDisplay = new IntParam(1600, "MultiObjDisplay");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SiftDisplay = new IntParam(1076, "SiftDisplay");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SiftAlg = new IntParam(1077, "SiftAlg");

            /// <summary>
            /// This block, set apart by a blank line, uses the same construction and obsolete
            /// message. Adding a new handle here only needs another readonly field with its own
            /// code and matching name.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam BrDir = new IntParam(2001, "BrDir");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam Cliques = new IntParam(2003, "Cliques");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam CoeRedInd = new IntParam(2004, "CoeRedInd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam Covers = new IntParam(2005, "Covers");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam MIPDisplay = new IntParam(2012, "MIPDisplay");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam NodeFileInd = new IntParam(2016, "NodeFileInd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam NodeSel = new IntParam(2018, "NodeSel");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam VarSel = new IntParam(2028, "VarSel");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam BndStrenInd = new IntParam(2029, "BndStrenInd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam FPHeur = new IntParam(2098, "FPHeur");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam MIPOrdType = new IntParam(2032, "MIPOrdType");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam FlowCovers = new IntParam(2040, "FlowCovers");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam ImplBd = new IntParam(2041, "ImplBd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam Probe = new IntParam(2042, "Probe");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam GUBCovers = new IntParam(2044, "GUBCovers");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam StrongCandLim = new IntParam(2045, "StrongCandLim");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam FracCand = new IntParam(2048, "FracCand");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam FracCuts = new IntParam(2049, "FracCuts");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam PreslvNd = new IntParam(2037, "PreslvNd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam FlowPaths = new IntParam(2051, "FlowPaths");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam MIRCuts = new IntParam(2052, "MIRCuts");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam DisjCuts = new IntParam(2053, "DisjCuts");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam ZeroHalfCuts = new IntParam(2111, "ZeroHalfCuts");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam MCFCuts = new IntParam(2134, "MCFCuts");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam LiftProjCuts = new IntParam(2152, "LiftProjCuts");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam Nodecuts = new IntParam(2157, "Nodecuts");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam BQPCuts = new IntParam(2195, "BQPCuts");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam RLTCuts = new IntParam(2196, "RLTCuts");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam AggCutLim = new IntParam(2054, "AggCutLim");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam EachCutLim = new IntParam(2102, "EachCutLim");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam DiveType = new IntParam(2060, "DiveType");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam MIPSearch = new IntParam(2109, "MIPSearch");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam MIQCPStrat = new IntParam(2110, "MIQCPStrat");
            /// <summary>
            /// The four SolnPool and Populate handles are plain int parameters with the same
            /// obsolete message. Only the field type and the code tell them apart from their
            /// neighbours.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SolnPoolCapacity = new IntParam(2103, "SolnPoolCapacity");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SolnPoolReplace = new IntParam(2104, "SolnPoolReplace");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SolnPoolIntensity = new IntParam(2107, "SolnPoolIntensity");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam PopulateLim = new IntParam(2108, "PopulateLim");

            /// <summary>
            /// A separate block of plain handles. BarCrossAlg is declared before BarStartAlg even
            /// though its code is larger, which again shows that declaration order and code order
            /// are independent.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam BarAlg = new IntParam(3007, "BarAlg");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam BarColNz = new IntParam(3009, "BarColNz");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam BarDisplay = new IntParam(3010, "BarDisplay");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam BarOrder = new IntParam(3014, "BarOrder");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam BarCrossAlg = new IntParam(3018, "BarCrossAlg");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam BarStartAlg = new IntParam(3017, "BarStartAlg");

            /// <summary>
            /// A two-field block built the same way. The obsolete message still points callers to
            /// the parameter hierarchy under Selvato.Param.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam NetPPriInd = new IntParam(5004, "NetPPriInd");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam NetDisplay = new IntParam(5005, "NetDisplay");

            /// <summary>
            /// A single-field block. ConflictDisplay is declared here and ConflictAlg in its own
            /// block next, even though ConflictAlg has the smaller code.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam ConflictDisplay = new IntParam(1074, "ConflictDisplay");

            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam ConflictAlg = new IntParam(1073, "ConflictAlg");

            /// <summary>
            /// FeasOptMode stands alone in its block and is built like the others.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam FeasOptMode = new IntParam(1084, "FeasOptMode");

            /// <summary>
            /// A three-field block of Tuning handles. Their codes are close together but not all
            /// consecutive.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam TuningMeasure = new IntParam(1110, "TuningMeasure");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam TuningRepeat = new IntParam(1111, "TuningRepeat");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam TuningDisplay = new IntParam(1113, "TuningDisplay");

            /// <summary>
            /// The last block of plain IntParam handles. Every field from MIPKappaStats through
            /// CardLS uses the same obsolete message as all earlier plain fields.
            /// </summary>
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam MIPKappaStats = new IntParam(2137, "MIPKappaStats");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam OptimalityTarget = new IntParam(1131, "OptimalityTarget");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam BendersStrategy = new IntParam(1501, "BendersStrategy");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam BendersWorkerAlg = new IntParam(1500, "BendersWorkerAlg");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam DynamicRows = new IntParam(1161, "DynamicRows");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam LocalImplied = new IntParam(2181, "LocalImplied");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam QToLin = new IntParam(4012, "QToLin");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SolutionType = new IntParam(1147, "SolutionType");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SubMIPScale = new IntParam(2207, "SubMIPScale");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SubMIPStartAlg = new IntParam(2205, "SubMIPStartAlg");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam SubMIPSubAlg = new IntParam(2206, "SubMIPSubAlg");
            [Obsolete("Use hierarchy of parameters under Selvato.Param instead.")]
            public static readonly IntParam CardLS = new IntParam(2235, "CardLS");
            /// <summary>
            /// From here on each field is declared as IntParam but holds an instance of a private
            /// subclass. The obsolete message names a LongParam member with the same name instead
            /// of the general hierarchy. Because the field's static type is IntParam, the subclass
            /// is visible only through overridden members such as AlsoLong.
            /// </summary>
            [Obsolete("Use IloSelvato.LongParam.AggFill instead.")]
            public static readonly IntParam AggFill = new _AggFill();
            /// <summary>
            /// NzReadLim and QPNzReadLim follow the AggFill pattern. Their codes live in the
            /// subclass constructors below and not at this call site, so changing a code means
            /// editing the matching private class.
            /// </summary>
            [Obsolete("Use IloSelvato.LongParam.NzReadLim instead.")]
            public static readonly IntParam NzReadLim = new _NzReadLim();
            [Obsolete("Use IloSelvato.LongParam.QPNzReadLim instead.")]
            public static readonly IntParam QPNzReadLim = new _QPNzReadLim();
            /// <summary>
            /// The iteration-limit fields ItLim, SiftItLim and BarItLim each take their code and
            /// name from a private subclass constructor. Each obsolete message names the same-named
            /// member of IloSelvato.LongParam.
            /// </summary>
            [Obsolete("Use IloSelvato.LongParam.ItLim instead.")]
            public static readonly IntParam ItLim = new _ItLim();
            [Obsolete("Use IloSelvato.LongParam.SiftItLim instead.")]
            public static readonly IntParam SiftItLim = new _SiftItLim();
            [Obsolete("Use IloSelvato.LongParam.BarItLim instead.")]
            public static readonly IntParam BarItLim = new _BarItLim();
            [Obsolete("Use IloSelvato.LongParam.BarMaxCor instead.")]
            public static readonly IntParam BarMaxCor = new _BarMaxCor();
            /// <summary>
            /// BBInterval, CutPass and FracPass use the same subclass pattern. Their parameterless
            /// construction hides the code, which is set by the subclass's base call.
            /// </summary>
            [Obsolete("Use IloSelvato.LongParam.BBInterval instead.")]
            public static readonly IntParam BBInterval = new _BBInterval();
            [Obsolete("Use IloSelvato.LongParam.CutPass instead.")]
            public static readonly IntParam CutPass = new _CutPass();
            [Obsolete("Use IloSelvato.LongParam.FracPass instead.")]
            public static readonly IntParam FracPass = new _FracPass();
            [Obsolete("Use IloSelvato.LongParam.HeurFreq instead.")]
            public static readonly IntParam HeurFreq = new _HeurFreq();
            /// <summary>
            /// MIPInterval, NodeLim and IntSolLim are subclass-backed handles as well. Their
            /// declaration order does not follow their codes, and nothing depends on it.
            /// </summary>
            [Obsolete("Use IloSelvato.LongParam.MIPInterval instead.")]
            public static readonly IntParam MIPInterval = new _MIPInterval();
            [Obsolete("Use IloSelvato.LongParam.NodeLim instead.")]
            public static readonly IntParam NodeLim = new _NodeLim();
            [Obsolete("Use IloSelvato.LongParam.IntSolLim instead.")]
            public static readonly IntParam IntSolLim = new _IntSolLim();
            /// <summary>
            /// StrongItLim, RINSHeur and RepairTries come next. Each is the only instance of its
            /// private class, because those classes are private to IntParam and are created nowhere
            /// else in this file.
            /// </summary>
            [Obsolete("Use IloSelvato.LongParam.StrongItLim instead.")]
            public static readonly IntParam StrongItLim = new _StrongItLim();
            [Obsolete("Use IloSelvato.LongParam.RINSHeur instead.")]
            public static readonly IntParam RINSHeur = new _RINSHeur();
            [Obsolete("Use IloSelvato.LongParam.RepairTries instead.")]
            public static readonly IntParam RepairTries = new _RepairTries();
            /// <summary>
            /// The two Polish handles use separate private classes even though the classes differ
            /// only in code and name. Each field needs its own class to carry the AlsoLong override
            /// together with its own constructor arguments.
            /// </summary>
            [Obsolete("Use IloSelvato.LongParam.PolishAfterNode instead.")]
            public static readonly IntParam PolishAfterNode = new _PolishAfterNode();
            [Obsolete("Use IloSelvato.LongParam.PolishAfterIntSol instead.")]
            public static readonly IntParam PolishAfterIntSol = new _PolishAfterIntSol();
            /// <summary>
            /// NetItLim, SubMIPNodeLimit and WarningLimit close the list of subclass-backed
            /// handles, which holds 22 fields from AggFill to here, one for each private class
            /// below.
            /// </summary>
            [Obsolete("Use IloSelvato.LongParam.NetItLim instead.")]
            public static readonly IntParam NetItLim = new _NetItLim();
            [Obsolete("Use IloSelvato.LongParam.SubMIPNodeLimit instead.")]
            public static readonly IntParam SubMIPNodeLimit = new _SubMIPNodeLimit();
            [Obsolete("Use IloSelvato.LongParam.WarningLimit instead.")]
            public static readonly IntParam WarningLimit = new _WarningLimit();
            /// <summary>
            /// Each private class below has the same shape: a parameterless constructor that fixes
            /// one code and name through IntParam's (int, string) constructor, and an AlsoLong
            /// override that always returns true. The classes are private, so only IntParam's own
            /// members can create them. A handle that should report true from AlsoLong needs both a
            /// class here and a field above.
            /// </summary>
            private class _AggFill : IntParam {
                public _AggFill() : base(1002, "AggFill") { }
                /// <summary>
                /// The override takes no input and holds no state. It returns the same constant
                /// every time, whatever value is later set through the handle.
                /// </summary>
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs the NzReadLim field with code 1024. Apart from the code and name, it matches
            /// _AggFill line for line.
            /// </summary>
            private class _NzReadLim : IntParam {
                public _NzReadLim() : base(1024, "NzReadLim") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs QPNzReadLim with code 4001 and the name "QPNzReadLim". Its AlsoLong override
            /// is the same constant true.
            /// </summary>
            private class _QPNzReadLim : IntParam {
                public _QPNzReadLim() : base(4001, "QPNzReadLim") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs ItLim. The constructor passes 1020 and "ItLim" to the base, and the override
            /// reports true.
            /// </summary>
            private class _ItLim : IntParam {
                public _ItLim() : base(1020, "ItLim") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs SiftItLim with code 1078. Because the field above is typed IntParam, callers
            /// reach this override only through virtual dispatch.
            /// </summary>
            private class _SiftItLim : IntParam {
                public _SiftItLim() : base(1078, "SiftItLim") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs BarItLim with code 3012, following the same construct-then-override shape.
            /// </summary>
            private class _BarItLim : IntParam {
                public _BarItLim() : base(3012, "BarItLim") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs BarMaxCor with code 3013. The name string matches the field name, as in every
            /// other class here.
            /// </summary>
            private class _BarMaxCor : IntParam {
                public _BarMaxCor() : base(3013, "BarMaxCor") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs BBInterval with code 2039. It is created once, by the BBInterval field
            /// initializer.
            /// </summary>
            private class _BBInterval : IntParam {
                public _BBInterval() : base(2039, "BBInterval") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs CutPass with code 2056. The override adds no condition, so any CutPass handle
            /// reports true.
            /// </summary>
            private class _CutPass : IntParam {
                public _CutPass() : base(2056, "CutPass") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs FracPass with code 2050, built the same way as the other subclasses.
            /// </summary>
            private class _FracPass : IntParam {
                public _FracPass() : base(2050, "FracPass") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs HeurFreq with code 2031. Changing this constructor's arguments changes the
            /// code and name every user of the HeurFreq field sees.
            /// </summary>
            private class _HeurFreq : IntParam {
                public _HeurFreq() : base(2031, "HeurFreq") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs MIPInterval with code 2013 and the name "MIPInterval".
            /// </summary>
            private class _MIPInterval : IntParam {
                public _MIPInterval() : base(2013, "MIPInterval") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs NodeLim with code 2017. The blank line after this class has no effect on
            /// behaviour.
            /// </summary>
            private class _NodeLim : IntParam {
                public _NodeLim() : base(2017, "NodeLim") { }
                public override bool AlsoLong() {
                    return true;
                }
            }

            /// <summary>
            /// Backs IntSolLim with code 2015. Its override is the same constant true as in every
            /// sibling class.
            /// </summary>
            private class _IntSolLim : IntParam {
                public _IntSolLim() : base(2015, "IntSolLim") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs StrongItLim with code 2046, following the shared pattern.
            /// </summary>
            private class _StrongItLim : IntParam {
                public _StrongItLim() : base(2046, "StrongItLim") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs RINSHeur with code 2061. It is created only by the RINSHeur field.
            /// </summary>
            private class _RINSHeur : IntParam {
                public _RINSHeur() : base(2061, "RINSHeur") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs RepairTries with code 2067 and the name "RepairTries".
            /// </summary>
            private class _RepairTries : IntParam {
                public _RepairTries() : base(2067, "RepairTries") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs PolishAfterNode with code 2128. It sits next to _PolishAfterIntSol, whose code
            /// is one higher.
            /// </summary>
            private class _PolishAfterNode : IntParam {
                public _PolishAfterNode() : base(2128, "PolishAfterNode") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs PolishAfterIntSol with code 2129, again overriding AlsoLong to return true.
            /// </summary>
            private class _PolishAfterIntSol : IntParam {
                public _PolishAfterIntSol() : base(2129, "PolishAfterIntSol") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs NetItLim with code 5001. This is the only subclass whose code starts with the
            /// digit 5.
            /// </summary>
            private class _NetItLim : IntParam {
                public _NetItLim() : base(5001, "NetItLim") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs SubMIPNodeLimit with code 2212, built the same way as the other subclasses.
            /// </summary>
            private class _SubMIPNodeLimit : IntParam {
                public _SubMIPNodeLimit() : base(2212, "SubMIPNodeLimit") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
            /// <summary>
            /// Backs WarningLimit with code 1157. It is the last of the 22 private subclasses, each
            /// paired with exactly one field above.
            /// </summary>
            private class _WarningLimit : IntParam {
                public _WarningLimit() : base(1157, "WarningLimit") { }
                public override bool AlsoLong() {
                    return true;
                }
            }
        } 
        /// <summary>
        ///  Concert Technology class for C# for defining long based parameters
        /// </summary>
        public partial class LongParam : Param {

            /// <summary>
            /// Create a long parameter
            /// </summary>
            /// <param name="val">The CPX_PARAM value</param>
            /// <param name="name">The name of the parameter</param>
            public LongParam(int val, string name) : base(val, name, Param.ParamType.LONG) {
            }
        }

    } // End of partial class Selvato
} // End of namespace ILOG.SELVATO
