/*
 * Keeps a registry of named built-in functions for an expression evaluator, each an instance of a
 * nested subclass that takes an object array and returns a value. The base constructor adds every
 * instance to a shared static list, and the static fields create one instance per name when the
 * type is initialized, so Find can look a function up by its name. Callers use Eval for the raw
 * result, EvalDouble for a double, and GetNodeType for the declared result type. The numeric
 * functions route Eval through EvalDouble, while the others compute in Eval and let the base
 * EvalDouble convert that result.
 */
using System;
using System.Collections.Generic;
namespace ILOG.Views.Internal.Expressions
{
    /// <summary>
    /// Functions
    /// </summary>
    /// **$VISIBILITY:INTERNAL$
    internal abstract class Function
    {
        /// <summary>
        /// Shared registry filled by the base constructor. Static field initializers run in the
        /// order they are written, so this list must stay declared above the function fields;
        /// placed below them, it would still be null when their constructors call Add.
        /// </summary>
        private static List<Function> functionNodes = new List<Function>();
        /// <summary>
        /// Key that Find compares against; set once by the constructor and returned by GetName.
        /// </summary>
        private string name;

        /// <summary>
        /// Returns the result of the evaluation in a Object
        /// </summary>
        public abstract object Eval(Object[] args);

        /// <summary>
        /// Returns the corresponding function.
        /// Returns null if not found
        /// </summary>
        public static Function Find(string fun)
        {
            // Linear scan in registration order with string.Equals, which is ordinal and
            // case-sensitive: "MIN" matches but "min" does not. If two instances share a name, the
            // first one registered wins. A null argument matches nothing, so the method returns
            // null.
            int size = functionNodes.Count;
            for(int i=0;i<size;i++)
            {
                if(functionNodes[i].name.Equals(fun))
                {
                    return functionNodes[i];
                }
            }
            return null;
        }

        // Date functions
        private static Function dayOfWeek = new DayOfWeek("WEEKDAY");
        /// <summary>
        /// These fields are never read; each exists only so that its constructor runs during type
        /// initialization and registers the instance under the given name. Adding a new function
        /// means adding a field like these, and the string passed is the exact name Find will
        /// match.
        /// </summary>
        private static Function minute = new Minute("MINUTE");
        private static Function second = new Second("SECOND");
        private static Function millisecond = new MilliSecond("MILLISECOND");
        private static Function hour = new Hour("HOUR");
        private static Function day = new Day("DAY");
        private static Function month = new Month("MONTH");
        private static Function year = new Year("YEAR");

        // string functions
        private static Function find = new FindString("FIND");
        private static Function mid = new Mid("MID");
        private static Function upper = new Upper("UPPER");
        private static Function lower = new Lower("LOWER");
        private static Function trim = new Trim("TRIM");
        private static Function len = new Len("LEN");

        // polymorphic functions
        private static Function concatenate = new Concat("CONCATENATE");
        private static Function max = new Max("MAX");
        private static Function type = new TypeFunction("TYPE");
        private static Function min = new Min("MIN");
        private static Function date = new DateFunction("DATE");

        // numeric functions
        private static Function atan2 = new Atan2("ATAN2");
        private static Function sqrt = new Sqrt("SQRT");
        private static Function random = new Random("RANDOM");
        private static Function abs = new Abs("ABS");
        private static Function acos = new Acos("ACOS");
        private static Function asin = new Asin("ASIN");
        private static Function atan = new Atan("ATAN");
        private static Function ceiling = new Ceil("CEILING");
        private static Function cos = new Cos("COS");
        private static Function exp = new Exp("EXP");
        private static Function floor = new Floor("FLOOR");
        private static Function log = new Log("LOG");
        private static Function rint = new Rint("RINT");
        private static Function round = new Round("ROUND");
        private static Function sin = new Sin("SIN");
        private static Function tan = new Tan("TAN");
        
        /// <summary>
        /// Each date-part function follows the same pattern: exactly one argument, a part read from
        /// the current culture's calendar when that argument is a DateTime, and 0 for any other
        /// value.
        /// </summary>
        private class DayOfWeek : Function
        {
            public DayOfWeek(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(Double);
            }

            public override object Eval(object[] args)
            {
                // A null array or any count other than one throws before the argument is
                // inspected.
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                // The calendar returns a System.DayOfWeek enum value, not a number, so the boxed
                // result is that enum. EvalDouble can still convert it to a double through
                // Convert.
                if (args[0] is DateTime)
                    return System.Globalization.CultureInfo.CurrentCulture.
                        DateTimeFormat.Calendar.GetDayOfWeek((DateTime)args[0]);
                // Arguments that are not DateTime values, including strings that look like dates,
                // yield the boxed int 0 rather than an error.
                return 0;
            }
        }

        private class Minute : Function
        {
            public Minute(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(Double);
            }

            public override object Eval(object[] args)
            {
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                // The calendar method returns an int, so the boxed result is an int even though
                // GetNodeType reports Double. For a DateTime at 14:07:09.250 this returns 7.
                if (args[0] is DateTime)
                    return System.Globalization.CultureInfo.CurrentCulture.
                        DateTimeFormat.Calendar.GetMinute((DateTime)args[0]);
                return 0;
            }
        }

        private class Second : Function
        {
            public Second(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(Double);
            }

            public override object Eval(object[] args)
            {
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                // For a DateTime at 14:07:09.250 this returns 9.
                if (args[0] is DateTime)
                    return System.Globalization.CultureInfo.CurrentCulture.
                        DateTimeFormat.Calendar.GetSecond((DateTime)args[0]);
                return 0;
            }
        }

        private class MilliSecond : Function
        {
            public MilliSecond(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(Double);
            }

            public override object Eval(object[] args)
            {
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                // GetMilliseconds returns a double, so this is the one date part here whose boxed
                // result is already a double; at 14:07:09.250 it is 250.
                if (args[0] is DateTime)
                    return System.Globalization.CultureInfo.CurrentCulture.
                        DateTimeFormat.Calendar.GetMilliseconds((DateTime)args[0]);
                return 0;
            }
        }

        private class Hour : Function
        {
            public Hour(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(Double);
            }

            public override object Eval(object[] args)
            {
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                // The hour uses the 24-hour clock, so 14:07 gives 14.
                if (args[0] is DateTime)
                    return System.Globalization.CultureInfo.CurrentCulture.
                        DateTimeFormat.Calendar.GetHour((DateTime)args[0]);
                return 0;
            }
        }

        private class Day : Function
        {
            public Day(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(Double);
            }

            public override object Eval(object[] args)
            {
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                // Returns the day of the month, counting from 1, not the day of the year.
                if (args[0] is DateTime)
                    return System.Globalization.CultureInfo.CurrentCulture.
                        DateTimeFormat.Calendar.GetDayOfMonth((DateTime)args[0]);
                return 0;
            }
        }

        private class Month : Function
        {
            public Month(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(Double);
            }

            public override object Eval(object[] args)
            {
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                if (args[0] is DateTime)
                    return System.Globalization.CultureInfo.CurrentCulture.
                        DateTimeFormat.Calendar.GetMonth((DateTime)args[0]);
                return 0;
            }
        }

        private class Year : Function
        {
            public Year(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(Double);
            }

            public override object Eval(object[] args)
            {
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                if (args[0] is DateTime)
                    return System.Globalization.CultureInfo.CurrentCulture.
                        DateTimeFormat.Calendar.GetYear((DateTime)args[0]);
                return 0;
            }
        }

        /// <summary>
        /// Returns the zero-based position of one string inside another, with -1 when it is absent,
        /// as a boxed double.
        /// </summary>
        private class FindString : Function
        {
            public FindString(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(Double);
            }

            public override object Eval(object[] args)
            {
                // Both operands go through ToString, so numbers and dates are searched by their
                // text form; a null element throws when ToString is called.
                if (args == null || (args.Length != 2 && args.Length != 3))
                    throw new FormatException("Error: function " + GetName() + " expects two or three arguments.");
                else
                {
                    // Two arguments search from the start: FIND("banana", "an") gives 1.0.
                    // String.IndexOf with a string argument compares by the current culture.
                    if (args.Length == 2)
                        return (Double)args[0].ToString().IndexOf(args[1].ToString());
                    else
                        return (Double)args[0].ToString().IndexOf(args[1].ToString(),
                                            (Int32)Convert.ToDouble(args[2],System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Extracts a substring from a zero-based start and length, clamping the length to the text
        /// that remains.
        /// </summary>
        private class Mid : Function
        {
            public Mid(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(String);
            }

            public override object Eval(object[] args)
            {
                if (args == null || args.Length != 3)
                    throw new FormatException("Error: function " + GetName() + " expects three arguments.");
                else
                {
                    // The start and length are read as doubles with the invariant culture and
                    // later truncated by the int casts, so 2.9 acts as 2.
                    string s = args[0].ToString();
                    double startPosD = Convert.ToDouble(args[1],System.Globalization.CultureInfo.InvariantCulture);
                    double lengthD = Convert.ToDouble(args[2],System.Globalization.CultureInfo.InvariantCulture);
                    // Negative values do not throw; they return the boxed int -1 instead of a
                    // string.
                    if (startPosD < 0 || lengthD < 0)
                        return -1;

                    // A start at or beyond the end also returns -1, so for an empty string every
                    // call returns -1.
                    if (startPosD >= s.Length)
                        return -1;

                    // Clamping keeps Substring within bounds. MID("abcdef", 2, 10): 2 is below 6,
                    // the length becomes min(10, 6 - 2) = 4, and Substring(2, 4) gives "cdef".
                    lengthD = Math.Min(lengthD, s.Length - startPosD);

                    return s.Substring((int)startPosD, (int)lengthD);
                }
            }
        }

        private class Upper : Function
        {
            public Upper(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(String);
            }

            public override object Eval(object[] args)
            {
                // Case mapping uses the current culture, so results can differ between machines
                // for letters with culture-specific rules.
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                else
                    return args[0].ToString().ToUpper(System.Globalization.CultureInfo.CurrentCulture);
            }
        }


        private class Lower : Function
        {
            public Lower(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(String);
            }

            public override object Eval(object[] args)
            {
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                else
                    return args[0].ToString().ToLower(System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        private class Trim : Function
        {
            public Trim(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(String);
            }

            public override object Eval(object[] args)
            {
                // String.Trim with no arguments removes leading and trailing white space only.
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                else
                    return args[0].ToString().Trim();
            }
        }

        private class Len : Function
        {
            public Len(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(Double);
            }

            public override object Eval(object[] args)
            {
                // The boxed result is an int count of UTF-16 characters in the ToString text, so
                // LEN(12.5) counts the characters of "12.5" in the current culture.
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");
                else
                    return args[0].ToString().Length;
            }
        }

        /// <summary>
        /// Base for numeric functions. Its Eval calls EvalDouble, and the base class EvalDouble
        /// calls Eval, so every subclass must override EvalDouble or the two calls recurse without
        /// end.
        /// </summary>
        private class DoubleFunction : Function
        {
            public DoubleFunction(string n)
                : base(n)
            { }

            public override Type GetNodeType()
            {
                return typeof(Double);
            }

            public override Object Eval(Object[] args)
            {
                return EvalDouble(args);
            }
        }

        /// <summary>
        /// Handles argument checking and conversion once for single-argument math functions;
        /// subclasses override only the Eval(double) overload, not the object-array Eval.
        /// </summary>
        private class UnaryDoubleFunction : DoubleFunction
        {
            public UnaryDoubleFunction(string n)
                : base(n)
            { }

            /// <summary>
            /// Method that returns the double corresponding to the result of the evaluation
            /// </summary>
            public override double EvalDouble(object[] args)
            {
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");

                // The argument is converted with the invariant culture, so a string argument must
                // use a period as decimal separator, as in "2.5".
                double v = Convert.ToDouble(args[0],System.Globalization.CultureInfo.InvariantCulture);

                return Eval(v);
            }

            /// <summary>
            /// Overload taking the converted value; the default returns it unchanged, and each
            /// subclass replaces it with its Math call.
            /// </summary>
            public virtual double Eval(double v)
            {
                return v;
            }
        }

        // Polymorphic functions
        private class Concat : Function
        {
            public Concat(string n) :
                base(n)
            {
            }

            public override object Eval(object[] args)
            {
                // A null or empty argument list gives an empty string instead of throwing.
                if (args == null || args.Length == 0)
                    return "";
                string s = args[0].ToString();
                // Each argument is appended by its ToString text: CONCATENATE("a", 1, "b") gives
                // "a1b". A null element throws when ToString is called.
                for (int i = 1; i < args.Length; i++)
                    s += args[i].ToString();
                return s;
            }
        }

        /// <summary>
        /// Returns the largest argument as the original object, with null for no arguments.
        /// </summary>
        private class Max : Function
        {
            public Max(string n) : base(n)
            { }

            public override object Eval(object[] args)
            {
                if (args == null || args.Length == 0)
                    return null;
                object maximum = args[0];
                // Comparison goes through IComparable, so mixing types such as a boxed double and
                // a boxed int makes CompareTo throw ArgumentException. Only a strictly greater
                // value replaces the current one, so ties keep the earlier argument. MAX(3.0, 7.0,
                // 5.0) goes 3 to 7 and stays 7.
                for (int i = 1; i < args.Length; i++)
                    if (((IComparable)maximum).CompareTo((IComparable)args[i]) < 0)
                        maximum = args[i];

                return maximum;
            }
        }

        private class Min : Function
        {
            public Min(string n) : base(n)
            { }

            public override object Eval(object[] args)
            {
                if (args == null || args.Length == 0)
                    return null;
                object minimum = args[0];
                // Mirrors Max with the comparison reversed; ties keep the earliest argument, and
                // MIN(4.0, 1.0, 1.0) returns the first 1.0.
                for (int i = 1; i < args.Length; i++)
                    if (((IComparable)minimum).CompareTo((IComparable)args[i]) > 0)
                        minimum = args[i];

                return minimum;
            }
        }

        private class TypeFunction : Function
        {
            public TypeFunction(string n) : base(n) { }

            public override object Eval(object[] args)
            {
                // Returns the runtime type name of the argument, for example "System.Double" for a
                // boxed double; a null argument throws on GetType.
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one argument.");
                else
                    return args[0].GetType().FullName;
            }
        }

        // Date functions
        private class DateFunction : Function
        {
            public DateFunction(string n)
                : base(n)
            { }

            public override object Eval(object[] args)
            {
                // This throws only when all three tests hold. A null array or a single argument
                // whose text is empty passes and yields the current time; three to seven arguments
                // pass and build a date. An empty array, two arguments, or one non-empty argument
                // throws.
                if ((args != null) &&
                    (args.Length != 1 || !(args[0].ToString().Equals(""))) &&
                    (args.Length < 3 || args.Length > 7))
                    throw new FormatException("Error: function " + GetName() + " expects no argument or three to seven arguments.");

                DateTime result;

                // The single empty-argument case has length 1 and so falls through to
                // DateTime.Now.
                if (args != null && args.Length > 1)
                {
                    // Each part is read by parsing its ToString text as an int, so a double such
                    // as 5.0 whose text is "5" parses, but one whose text is "2.5" throws
                    // FormatException.
                    int year = int.Parse(args[0].ToString());
                    int month = int.Parse(args[1].ToString());
                    int day = int.Parse(args[2].ToString());

                    int length = args.Length;

                    // Time parts absent from the list default to 0, so three arguments give
                    // midnight of that day and five give a time with zero seconds and
                    // milliseconds.
                    int hour = length > 3 ? int.Parse(args[3].ToString()) : 0;
                    int min = length > 4 ? int.Parse(args[4].ToString()) : 0;
                    int sec = length > 5 ? int.Parse(args[5].ToString()) : 0;
                    int mil = length > 6 ? int.Parse(args[6].ToString()) : 0;

                    // The DateTime constructor throws ArgumentOutOfRangeException for impossible
                    // values, such as month 13.
                    result = new DateTime(year, month, day, hour, min, sec, mil);
                }
                else
                {
                    // Local time of the machine at the moment of evaluation, so results change on
                    // every call.
                    result = DateTime.Now;
                }

                return result;
            }
        }

        // numeric functions
        private class Atan2 : DoubleFunction
        {
            public Atan2(string n)
                : base(n)
            { }

            public override double EvalDouble(object[] args)
            {
                if (args == null || args.Length != 2)
                    throw new FormatException("Error: function " + GetName() + " expects two and only two arguments.");

                // The first argument is the y term and the second the x term of Math.Atan2, and
                // the result is an angle in radians.
                double v1 = Convert.ToDouble(args[0],System.Globalization.CultureInfo.InvariantCulture);
                double v2 = Convert.ToDouble(args[1],System.Globalization.CultureInfo.InvariantCulture);
                return Math.Atan2(v1, v2);
            }
        }

        private class Sqrt : DoubleFunction
        {
            public Sqrt(string n)
                : base(n)
            { }

            public override double EvalDouble(object[] args)
            {
                if (args == null || args.Length != 1)
                    throw new FormatException("Error: function " + GetName() + " expects one and only one argument.");

                // Negative input yields NaN from Math.Sqrt rather than an exception.
                double v1 = Convert.ToDouble(args[0],System.Globalization.CultureInfo.InvariantCulture);
                return Math.Sqrt(v1);
            }
        }

        private class Random : DoubleFunction
        {
            public Random(string n)
                : base(n)
            { }

            public override double EvalDouble(object[] args)
            {
                // The nested class name hides System.Random, so the full name is needed here.
                // Arguments are ignored, and each call creates a new generator and returns a
                // non-negative int below Int32.MaxValue, widened to double.
                return new System.Random().Next();
            }
        }

        private class Abs : UnaryDoubleFunction
        {
            public Abs(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                return Math.Abs(v);
            }
        }

        private class Acos : UnaryDoubleFunction
        {
            public Acos(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                // Inputs outside -1 to 1 give NaN; the result is in radians.
                return Math.Acos(v);
            }
        }

        private class Asin : UnaryDoubleFunction
        {
            public Asin(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                return Math.Asin(v);
            }
        }

        private class Atan : UnaryDoubleFunction
        {
            public Atan(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                return Math.Atan(v);
            }
        }

        private class Ceil : UnaryDoubleFunction
        {
            public Ceil(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                return Math.Ceiling(v);
            }
        }

        private class Cos : UnaryDoubleFunction
        {
            public Cos(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                return Math.Cos(v);
            }
        }

        private class Exp : UnaryDoubleFunction
        {
            public Exp(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                return Math.Exp(v);
            }
        }

        private class Floor : UnaryDoubleFunction
        {
            public Floor(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                return Math.Floor(v);
            }
        }

        private class Log : UnaryDoubleFunction
        {
            public Log(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                // Natural logarithm: 0 gives negative infinity and negative input gives NaN.
                return Math.Log(v);
            }
        }

        private class Rint : UnaryDoubleFunction
        {
            public Rint(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                // Math.Round without a mode rounds midpoints to the nearest even number, so 2.5
                // gives 2 and 3.5 gives 4; ROUND behaves the same way.
                return Math.Round(v);
            }
        }

        private class Round : UnaryDoubleFunction
        {
            public Round(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                return Math.Round(v);
            }
        }

        private class Sin : UnaryDoubleFunction
        {
            public Sin(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                return Math.Sin(v);
            }
        }

        private class Tan : UnaryDoubleFunction
        {
            public Tan(string n)
                : base(n)
            { }

            public override Double Eval(Double v)
            {
                return Math.Tan(v);
            }
        }

        /// <summary>
        /// Every construction registers the new instance in the shared list, so any instance
        /// created beyond the static fields would also become findable, behind an earlier one of
        /// the same name.
        /// </summary>
        protected Function(string n)
        {
            this.name = n;
            functionNodes.Add(this);
        }

        /// <summary>
        /// Returns the name of the function in a String
        /// </summary>
        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// Returns the "type" of an ExpressionNode in a String:
        /// Double, Date, String, polymorphic
        /// or Error if the expression is incorrect
        /// </summary>
        public virtual System.Type GetNodeType()
        {
            // Default declared result type, used by every function that does not override it, such
            // as CONCATENATE, MAX, MIN, TYPE and DATE.
            return typeof(String);
        }

        /// <summary>
        /// Returns the double corresponding to the result of the evaluation
        /// </summary>
        public virtual double EvalDouble(Object[] args)
        {
            // Converts whatever Eval returned with the invariant culture: a boxed int becomes a
            // double, and a string such as "3.5" is parsed. A null from MAX with no arguments
            // gives 0, and a result that cannot be converted, such as a DateTime, throws
            // InvalidCastException.
            return System.Convert.ToDouble(Eval(args),System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
