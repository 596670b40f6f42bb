/*
 * Expression node whose Eval uses a context and also hands back a result node.
 */
namespace ILOG.Views.Internal.Expressions
{
    using System;

    internal interface IEvaluationNode
    {
        object Eval(IEvaluationContext context, out IEvaluationNode resultNode);

        bool IsConstant { get; }

        System.Type NodeType { get; }
    }
}
