/*
 * Gives expression evaluation type conversion, format providers, and function and variable lookup;
 * both lookups return a bool and pass the value out.
 */
namespace ILOG.Views.Internal.Expressions
{
    using System;

    internal interface IEvaluationContext
    {
        object ConvertTo(object value, System.Type type, IEvaluationNode node);
        bool GetFunctionValue(string function, object[] args, out object value);
        IFormatProvider GetFormatProvider(object value);
        bool GetVariableValue(string variable, out object value);
    }
}
