/*
 * Wraps a node so that evaluation yields its value as a string, formatted with the context's
 * format provider for that value and an optional format specifier.
 */
using System;

namespace ILOG.Views.Internal.Expressions {
	internal class StringFormatNode : IEvaluationNode {
		public StringFormatNode(IEvaluationNode node, string format) {
			_node = node;
			// A format "N2" becomes "{0:N2}"; a null or empty format gives plain "{0}".
			_format = string.IsNullOrEmpty(format) ? "{0}" : "{0:" + format + "}";
		}

		public Type NodeType {
			get { return typeof(string); }
		}

		public object Eval(IEvaluationContext ctx, out IEvaluationNode resultNode) {
			object obj = _node.Eval(ctx, out resultNode);
			IFormatProvider provider = ctx.GetFormatProvider(obj);
			return string.Format(provider, _format, obj);
		}

		public override string ToString() {
			try {
				return string.Format(_format, _node.ToString());
			} catch (FormatException) {
				return "";
			}
		}

		public bool IsConstant {
			get { return _node.IsConstant; }
		}
		IEvaluationNode _node;
		string _format;
	}
}
