/*
 * Names a variable whose value evaluation looks up in the context; the node reports itself as the
 * result node.
 */
using System;

namespace ILOG.Views.Internal.Expressions {
	internal class VariableNode : IEvaluationNode {
		public VariableNode(string name) {
			_name = name;
		}

		public string Name {
			get { return _name; }
		}

		public object Eval(IEvaluationContext context, out IEvaluationNode resultNode) {
			resultNode = this;
			object result;
			// A null context, or a name the context cannot bind, throws FormatException instead of
			// yielding null.
			if (context != null && context.GetVariableValue(Name, out result)) {
				return result;
			}
			throw new FormatException("The variable '" + Name + "' cannot be bound !");
		}

		public Type NodeType {
			get { return typeof(string); }
		}

		public override string ToString() {
			return "v[" + Name + "]";
		}

		public bool IsConstant {
			get { return false; }
		}
		string _name;
	}
}
