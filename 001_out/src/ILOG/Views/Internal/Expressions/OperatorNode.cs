/*
 * Builds and evaluates binary and unary operator nodes of an expression tree, each one pairing a
 * left and a right operand with a shared, stateless OperatorFunction. Every OperatorFunction
 * registers itself in a static list when it is constructed, and Find looks names up in that list,
 * so building an operator by name depends on the static fields further down having been
 * initialized. A parser fills nodes through SetLeft, SetRight and SetUnaryLeft. Eval then hands
 * both operands to the function, which evaluates them and coerces the values through Convert,
 * InternalComparer or the evaluation context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Text;

namespace ILOG.Views.Internal.Expressions
{
    /// <summary>
    /// Class that implements calculable nodes that have operators.
    /// </summary>
    internal class OperatorNode : IEvaluationNode
    {
        #region Private fields

        /// <summary>
        /// Shared operator implementation that decides how this node combines its operands and
        /// which priority it reports.
        /// </summary>
        private OperatorNode.OperatorFunction _function;
        /// <summary>
        /// Left operand; for unary operators it holds the shared placeholder node set by
        /// SetUnaryLeft.
        /// </summary>
        private IEvaluationNode _left;
        private IEvaluationNode _right;

        private static ResourceManager res = new ResourceManager(typeof (Expression));
        /// <summary>
        /// Must stay declared before every operator field: static initializers run in textual
        /// order, and each OperatorFunction constructor adds itself to this list, which would still
        /// be null if it came later.
        /// </summary>
        private static readonly List<OperatorFunction> operatorFunctions = new List<OperatorFunction>();

        // Comparison operators
        private static readonly OperatorFunction lowerOrEqual = new LowerOrEqualOperator(8);

        // Logical operators
        private static readonly OperatorFunction orOperator = new OrOperator("||", 14);
        private static readonly OperatorFunction andOperator = new AndOperator(13);
        private static readonly OperatorFunction equalOperator = new EqualOperator(9);
        private static readonly OperatorFunction unEqualOperator = new UnEqualOperator("!=", 9);
        private static readonly OperatorFunction greaterOrEqual = new GreaterOrEqualOperator(">=", 8);
        private static readonly OperatorFunction greater = new GreaterThanOperator(8);
        private static readonly OperatorFunction lowerThan = new LowerThanOperator("<", 8);

        // Arithmetic operators
        private static readonly OperatorFunction plusOperator = new PlusOperator("+", 6);
        private static readonly OperatorFunction minusOperator = new MinusOperator("-", 6);
        private static readonly OperatorFunction multiply = new MultiplyOperator("*", 5);
        private static readonly OperatorFunction divide = new DivideOperator(5);
        private static readonly OperatorFunction modulus = new ModulusOperator(5);
        private static readonly OperatorFunction pow = new PowOperator("^", 3);

        // Other operators
        private static readonly OperatorFunction not = new NotOperator("!", 3);

        // Variables
        private static readonly NumberNode leftNode = new NumberNode(0);

        #endregion

        #region Internal methods

        /// <summary>
        /// Linear scan by exact, case-sensitive name that returns the first registered match, or
        /// null when no operator has that name; for example "&amp;&amp;" yields the AndOperator
        /// instance.
        /// </summary>
        internal static OperatorFunction Find(string fun)
        {
            for (int i = 0, n = operatorFunctions.Count; i < n; i++)
            {
                OperatorFunction op = operatorFunctions[i];
                if (op.name.Equals(fun))
                {
                    return op;
                }
            }
            return null;
        }

        internal OperatorNode(OperatorFunction f)
        {
            _function = f;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Sets the right node of the operator recursively.
        /// </summary>
        /// <param name="b">Node to set</param>
        public void SetRight(IEvaluationNode b)
        {
            // An empty right slot is filled directly; otherwise the call walks down the chain of
            // right-hand operator nodes until it finds the first empty slot, so with "+" whose
            // right is an unfilled "*", the new node becomes the right of "*".
            if (_right == null)
            {
                _right = b;
            }
            else
            {
                if (_right is OperatorNode)
                {
                    ((OperatorNode) _right).SetRight(b);
                }
                else
                {
                    // A right slot already holding a non-operator operand cannot take another
                    // node, so the expression is rejected as malformed.
                    throw new FormatException("Error while parsing operator...");
                }
            }
        }

        /// <summary>
        /// Sets the left node of the operator.
        /// </summary>
        /// <param name="b">Node to set</param>
        public void SetLeft(IEvaluationNode b)
        {
            _left = b;
        }

        /// <summary>
        /// Returns True if the node is filled.
        /// </summary>
        public bool IsFilled
        {
            // Unary nodes count as filled only after SetUnaryLeft, because their left slot is
            // otherwise null.
            get { return _left != null && _right != null; }
        }

        /// <summary>
        /// The priority of the function is used to resolve the order of operation.
        /// </summary>
        public int Priority
        {
            get
            {
                // A unary minus or not whose placeholder is set reports priority 1, below every
                // registered priority (the lowest is 3), so it is distinguished from the binary
                // "-" at 6.
                if (!IsUnarySet)
                {
                    return _function.priority;
                }
                return 1;
            }
        }

        /// <summary>
        /// Evaluates the operation.
        /// </summary>
        /// <param name="context">Evaluation context</param>
        /// <param name="resultNode">The result tree node</param>
        /// <returns>Operation result</returns>
        public object Eval(IEvaluationContext context, out IEvaluationNode resultNode)
        {
            // Both slots must be set, including the placeholder for unary operators, even though
            // NotOperator reads only the right operand.
            if (_left == null || _right == null)
            {
                throw new FormatException("Cannot evaluate operator " + _function.name + " : an operand has a null value");
            }
            // The node reports itself as the result node; the computed value comes only from the
            // return value.
            resultNode = this;
            return _function.Eval(_left, _right, context);
        }

        public override string ToString()
        {
            // Renders in prefix form, such as "+(a, b)", with "null" standing in for an unset
            // operand so that partly built trees can still be printed.
            StringBuilder s = new StringBuilder(_function.name);
            s.Append("(");
            if (_left == null)
            {
                s.Append("null");
            }
            else
            {
                s.Append(_left.ToString());
            }
            s.Append(", ");
            if (_right == null)
            {
                s.Append("null");
            }
            else
            {
                s.Append(_right.ToString());
            }
            s.Append(")");
            return s.ToString();			
        }

        /// <summary>
        /// Is the operator unary ?
        /// </summary>
        public bool IsUnary 
        {
            // Unary status is decided purely by name, so "-" is both binary subtraction and unary
            // negation, depending on whether SetUnaryLeft was called.
            get { return _function.name == "-" || _function.name == "!"; }
        }

        /// <summary>
        /// Is unary set?
        /// </summary>
        public bool IsUnarySet
        {
            get
            {
                // Reference comparison with the single static placeholder, so an ordinary operand
                // that evaluates to zero is not taken for a unary marker.
                return IsUnary && _left == leftNode;
            }
        }

        /// <summary>
        /// Sets unary left.
        /// </summary>
        public void SetUnaryLeft()
        {
            // Every unary node shares the same static placeholder instance, which is what makes
            // the reference check in IsUnarySet work.
            _left = leftNode;
        }

        /// <summary>
        /// Gets the node type. A number.
        /// </summary>
        public Type NodeType
        {
            get { return typeof (double); }
        }

        /// <summary>
        /// Is the node constant.
        /// </summary>
        public bool IsConstant
        {
            get { return _left.IsConstant && (_right == null || _right.IsConstant); }
        }

        #endregion

		#region Internal comparer

		/// <summary>
		/// Compares two values of possibly different runtime types by converting both to a common
		/// type first; values of the same type, or a pair containing null, go straight to
		/// Comparer.Default, where null ranks below any value.
		/// </summary>
		internal class InternalComparer : IComparer
		{
			public static readonly InternalComparer Instance = new InternalComparer();
			
			public int Compare(object a, object b)
			{
				// if objects are not of the same type, converts them
				if (a != null && b != null && a.GetType() != b.GetType())
				{
					// Any string operand forces a text comparison of invariant renderings, so 10
					// against "9" compares "10" with "9" and ranks lower.
					if (a is string || b is string)
					{
						a = Convert.ToString(a, CultureInfo.InvariantCulture);
						b = Convert.ToString(b, CultureInfo.InvariantCulture);
					}
					else if (a is float || a is decimal || a is double || 
						b is float || b is decimal || b is double)
					{
						// With a float, double or decimal on either side both sides become
						// doubles, so int 3 and double 3.0 compare as equal.
						a = Convert.ToDouble(a, CultureInfo.InvariantCulture);
						b = Convert.ToDouble(b, CultureInfo.InvariantCulture);						
					}
					else
					{
						// All other mixed pairs, such as int with long or bool with int, are
						// compared as Int64, with true counting as 1.
						a = Convert.ToInt64(a, CultureInfo.InvariantCulture);
						b = Convert.ToInt64(b, CultureInfo.InvariantCulture);											
					}
				}
				return Comparer.Default.Compare(a, b);
			}
		}

		#endregion
		
		#region OperatorFunction

		/// <summary>
		/// Function representing an evaluable operator and that is able to execute itself.
		/// </summary>
		public abstract class OperatorFunction
		{
			/// <summary>
			/// Symbol used for lookup by Find, for the unary check and in ToString.
			/// </summary>
			public string name;
			public int numparams = 2;
			public int priority;

			/// <summary>
			/// Registration happens as a side effect of construction, so each new instance adds
			/// another entry, and for a duplicated name Find returns the one constructed first.
			/// </summary>
			public OperatorFunction(string n, int p)
			{
				priority = p;
				name = n;
				operatorFunctions.Add(this);
			}

			public abstract object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context);

			/// <summary>
			/// Evaluates an operand subtree and discards the result node it reports, keeping only
			/// the value.
			/// </summary>
			public object GetOperandValue(IEvaluationNode node, IEvaluationContext context)
			{
				IEvaluationNode newNode;
				return node.Eval(context, out newNode);
			}
		}

		#endregion

		#region Logical operators

		private sealed class OrOperator : OperatorFunction
		{
			public OrOperator(string n, int p) : base(n, p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				// Short-circuits: the right operand is not evaluated when the left converts to
				// true, and operands are coerced with Convert.ToBoolean, so a null operand counts
				// as false.
				object o1 = GetOperandValue(left, context);
				if (Convert.ToBoolean(o1, CultureInfo.InvariantCulture))
					return true;
				object o2 = GetOperandValue(right, context);
				return Convert.ToBoolean(o2, CultureInfo.InvariantCulture);
			}
		}


		private sealed class AndOperator : OperatorFunction
		{
			public AndOperator(int p) : base("&&", p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				// Short-circuits the other way: a left operand that converts to false returns
				// false without evaluating the right.
				object o1 = GetOperandValue(left, context);
				if (!Convert.ToBoolean(o1, CultureInfo.InvariantCulture))
					return false;
				object o2 = GetOperandValue(right, context);
				return Convert.ToBoolean(o2, CultureInfo.InvariantCulture);
			}
		}


		private sealed class EqualOperator : OperatorFunction
		{
			public EqualOperator(int p) : base("==", p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object a = GetOperandValue(left, context);
				object b = GetOperandValue(right, context);
				// Equality goes through InternalComparer, so it follows the same type coercion as
				// the ordering operators and 1 == 1.0 is true.
				return InternalComparer.Instance.Compare(a, b) == 0;
			}
		}


		private sealed class UnEqualOperator : OperatorFunction
		{
			public UnEqualOperator(string n, int p) : base(n, p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object a = GetOperandValue(left, context);
				object b = GetOperandValue(right, context);
				return InternalComparer.Instance.Compare(a, b) != 0;
			}
		}

		private sealed class GreaterOrEqualOperator : OperatorFunction
		{
			public GreaterOrEqualOperator(string n, int p) : base(n, p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				// Implemented as the negation of "<" through the shared lowerThan instance, so
				// both operators always agree on mixed-type coercion.
				bool lower = (bool) lowerThan.Eval(left, right, context);
				return !lower;
			}
		}

		private sealed class LowerOrEqualOperator : OperatorFunction
		{
			public LowerOrEqualOperator(int p) : base("<=", p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				// Implemented as the negation of ">" through the shared greater instance.
				bool greater = (bool) OperatorNode.greater.Eval(left, right, context);
				return !greater;
			}
		}


		private sealed class GreaterThanOperator : OperatorFunction
		{
			public GreaterThanOperator(int p) : base(">", p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object a = GetOperandValue(left, context);
				object b = GetOperandValue(right, context);
				return InternalComparer.Instance.Compare(a, b) > 0;
			}
		}

		private sealed class LowerThanOperator : OperatorFunction
		{
			public LowerThanOperator(string n, int p) : base(n, p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object a = GetOperandValue(left, context);
				object b = GetOperandValue(right, context);
				return InternalComparer.Instance.Compare(a, b) < 0;
			}
		}

		#endregion

		#region Arithmetic operators

		private sealed class PlusOperator : OperatorFunction
		{
			public PlusOperator(string n, int p) : base(n, p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object a = GetOperandValue(left, context);
				object b = GetOperandValue(right, context);
				// When either side is a string, the other side is converted through the context
				// using the string's type and the operand node, and the two are concatenated, so
				// "a" + 1 becomes text.
				if (a is string)
				{
					if (!(b is string))
						return (string) a + ((string) context.ConvertTo(b, a.GetType(), right));
					return (string) a + ((string) b);
				}
				if (b is string)
				{
					if (!(a is string))
						return ((string) context.ConvertTo(a, b.GetType(), left)) + (string) b;
					return (string) a + ((string) b);
				}
				// DateTime plus TimeSpan is accepted in either order and gives a DateTime; two
				// TimeSpans give a TimeSpan.
				if (a is DateTime && b is TimeSpan)
				{
					DateTime d1 = (DateTime) a;
					TimeSpan t2 = (TimeSpan) b;
					return d1.Add(t2);
				}
				if (a is TimeSpan && b is DateTime)
				{
					TimeSpan t1 = (TimeSpan) a;
					DateTime d2 = (DateTime) b;
					return d2.Add(t1);
				}
				if (a is TimeSpan && b is TimeSpan)
				{
					TimeSpan t1 = (TimeSpan) a;
					TimeSpan t2 = (TimeSpan) b;
					return t1.Add(t2);
				}
				// Any other pair is added as doubles, so 2 + 3 yields 5.0 boxed as a double, not
				// an int.
				return Convert.ToDouble(a, CultureInfo.InvariantCulture) + Convert.ToDouble(b, CultureInfo.InvariantCulture);
			}
		}


		private sealed class MinusOperator : OperatorFunction
		{
			public MinusOperator(string n, int p) : base(n, p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object a = GetOperandValue(left, context);
				object b = GetOperandValue(right, context);
				if (a is DateTime && b is DateTime)
				{
					DateTime d1 = (DateTime) a;
					DateTime d2 = (DateTime) b;
					return d1.Subtract(d2);
				}
				if (a is TimeSpan && b is TimeSpan)
				{
					TimeSpan t1 = (TimeSpan) a;
					TimeSpan t2 = (TimeSpan) b;
					return t1.Subtract(t2);
				}
				if (a is DateTime && b is TimeSpan)
				{
					DateTime d1 = (DateTime) a;
					TimeSpan t = (TimeSpan) b;
					return d1.Subtract(t);
				}
				return Convert.ToDouble(a, CultureInfo.InvariantCulture) - Convert.ToDouble(b, CultureInfo.InvariantCulture);
			}
		}


		private sealed class MultiplyOperator : OperatorFunction
		{
			public MultiplyOperator(string n, int p) : base(n, p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object a = GetOperandValue(left, context);
				object b = GetOperandValue(right, context);
				// Both operands are coerced to double, so integer operands still produce a double
				// product.
				return Convert.ToDouble(a, CultureInfo.InvariantCulture)*Convert.ToDouble(b, CultureInfo.InvariantCulture);
			}
		}
		
		private sealed class DivideOperator : OperatorFunction
		{
			public DivideOperator(int p) : base("/", p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object a = GetOperandValue(left, context);
				object b = GetOperandValue(right, context);
				// Floating-point division, so 7 / 2 gives 3.5 and a zero divisor gives infinity or
				// NaN rather than an exception.
				return Convert.ToDouble(a, CultureInfo.InvariantCulture)/Convert.ToDouble(b, CultureInfo.InvariantCulture);
			}
		}
		
		private sealed class ModulusOperator : OperatorFunction
		{
			public ModulusOperator(int p) : base("%", p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object a = GetOperandValue(left, context);
				object b = GetOperandValue(right, context);
				// Operands are rounded to Int64 before the remainder is taken, so 7.9 % 2 becomes
				// 8 % 2 = 0; a zero divisor throws DivideByZeroException and the result is a long.
				return Convert.ToInt64(a, CultureInfo.InvariantCulture) % Convert.ToInt64(b, CultureInfo.InvariantCulture);
			}
		}



		private sealed class PowOperator : OperatorFunction
		{
			public PowOperator(string n, int p) : base(n, p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object a = GetOperandValue(left, context);
				object b = GetOperandValue(right, context);
				// Both operands are raised as doubles through Math.Pow, so 2 ^ 10 yields 1024.0.
				return Math.Pow(Convert.ToDouble(a, CultureInfo.InvariantCulture), Convert.ToDouble(b, CultureInfo.InvariantCulture));
			}
		}

		#endregion

		#region Other operators

		private sealed class NotOperator : OperatorFunction
		{
			public NotOperator(string n, int p) : base(n, p)
			{
			}

			public override object Eval(IEvaluationNode left, IEvaluationNode right, IEvaluationContext context)
			{
				object a = GetOperandValue(right, context);
				if (a is bool)
					return !(bool) a;
				if (a is string)
					return ((string) a).Length == 0;
				return Convert.ToDouble(a, CultureInfo.InvariantCulture) == 0;
			}
		}

		#endregion

	}
}
