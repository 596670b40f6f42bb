/*
 * Wraps one double as an expression-tree leaf; evaluation ignores the context and returns the
 * stored value.
 */
using System;

namespace ILOG.Views.Internal.Expressions
{
	/// real constant in expression tree
	internal class NumberNode : ILOG.Views.Internal.Expressions.IEvaluationNode
	{
		private double value;

		public NumberNode(double v)
		{
			value = v;
		}

		public Type NodeType { get { return typeof(double); } }

		public object Eval(ILOG.Views.Internal.Expressions.IEvaluationContext ctx,
			out ILOG.Views.Internal.Expressions.IEvaluationNode resultNode)
		{
			// A constant cannot simplify further, so the node stands as its own result.
			resultNode = this;
			return value;
		}
		public override string ToString()
		{
			return value.ToString();
		}

		public bool IsConstant { get { return true; } }
	}
}
