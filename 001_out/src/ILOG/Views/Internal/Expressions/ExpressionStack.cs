using System.Collections.Generic;
using System;

namespace ILOG.Views.Internal.Expressions {
	internal class ExpressionStack {

		public IEvaluationNode top() {
			if (!Empty()) {
				return l[l.Count - 1];
			}
			return null;
		}

		public void Push(IEvaluationNode n) {
			l.Add(n);
		}

		public IEvaluationNode Pop() {
			IEvaluationNode result = top();
			if (Empty()) {
				throw new FormatException("parse error: empty stack");
			}
			l.RemoveAt(l.Count - 1);
			return result;
		}
		public OperatorNode TopOp() {
			for (int i = l.Count - 1; i >= 0; i--) {
				IEvaluationNode n = l[i];
				if (n is OperatorNode) {
					return (OperatorNode)n;
				}
			}
			return null;
		}
		public bool Empty() {
			return l.Count == 0;
		}
		List<IEvaluationNode> l = new List<IEvaluationNode>();
	}
}
