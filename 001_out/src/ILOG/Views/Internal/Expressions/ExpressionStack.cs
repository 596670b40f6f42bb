/*
 * Keeps evaluation nodes in a list used as a stack, with the last element as top; TopOp searches
 * from the top down and returns the nearest operator node, skipping any operands above it.
 */
using System.Collections.Generic;
using System;

namespace ILOG.Views.Internal.Expressions {
	internal class ExpressionStack {

		public IEvaluationNode top() {
			if (!Empty()) {
				return _nodes[_nodes.Count - 1];
			}
			return null;
		}

		public void Push(IEvaluationNode n) {
			_nodes.Add(n);
		}

		public IEvaluationNode Pop() {
			IEvaluationNode result = top();
			// Popping an empty stack throws FormatException, unlike top(), which returns null.
			if (Empty()) {
				throw new FormatException("parse error: empty stack");
			}
			_nodes.RemoveAt(_nodes.Count - 1);
			return result;
		}
		public OperatorNode TopOp() {
			for (int i = _nodes.Count - 1; i >= 0; i--) {
				IEvaluationNode n = _nodes[i];
				if (n is OperatorNode) {
					return (OperatorNode)n;
				}
			}
			return null;
		}
		public bool Empty() {
			return _nodes.Count == 0;
		}
		List<IEvaluationNode> _nodes = new List<IEvaluationNode>();
	}
}
