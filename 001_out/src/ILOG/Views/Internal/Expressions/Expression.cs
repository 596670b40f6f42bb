using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Text;

namespace ILOG.Views.Internal.Expressions
{
    /// <summary>
    /// A formula evaluated against an object, as used by bar texts,
    /// tool tips and style filters.
    /// </summary>
    /// <remarks>
    /// <para>A formula is made of numbers, strings in double or single
    /// quotes, properties of the evaluated object (<c>Name</c>,
    /// <c>FromActivity.Name</c>), global variables (<c>$name</c>),
    /// function calls (<c>MAX(a, b)</c>, <c>Resource(0)</c>), formatted
    /// values (<c>{StartTime:d}</c>), the operators of
    /// <see cref="OperatorNode"/> and the conditional <c>c ? a : b</c>.</para>
    /// <para><see cref="Parse"/> never throws: a malformed formula is
    /// reported by a <see cref="FormatException"/> when it is evaluated.</para>
    /// </remarks>
    internal class Expression
    {
        #region Private fields

        private static ResourceManager res = new ResourceManager(typeof(Expression));

        private string _value;
        private IEvaluationNode _root;
        private FormatException _error;

        // parser state
        private string _text;
        private int _pos;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty expression.
        /// </summary>
        public Expression() : this("")
        {
        }

        /// <summary>
        /// Creates an expression for the specified formula.
        /// </summary>
        /// <param name="value">The formula.</param>
        public Expression(string value)
        {
            _value = value;
            Parse();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets or sets the formula. Call <see cref="Parse"/> after setting it.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Parses the formula. A malformed formula is kept as an error
        /// that the evaluation methods report.
        /// </summary>
        public void Parse()
        {
            _root = null;
            _error = null;
            _text = _value == null ? "" : _value;
            _pos = 0;
            try
            {
                SkipBlanks();
                if (_pos < _text.Length)
                {
                    _root = ParseConditional();
                    SkipBlanks();
                    if (_pos < _text.Length)
                    {
                        throw Error("UnexpectedCharacter", _text[_pos], _pos);
                    }
                }
            }
            catch (FormatException e)
            {
                _root = null;
                _error = e;
            }
        }

        /// <summary>
        /// Evaluates the formula.
        /// </summary>
        /// <param name="context">The evaluation context.</param>
        /// <param name="resultNode">The node that gave the result.</param>
        /// <returns>The value of the formula, null for an empty formula.</returns>
        public object Eval(IEvaluationContext context, out IEvaluationNode resultNode)
        {
            if (_error != null)
            {
                throw _error;
            }
            resultNode = _root;
            if (_root == null)
            {
                return null;
            }
            return _root.Eval(context, out resultNode);
        }

        /// <summary>
        /// Evaluates the formula and converts the result to a string.
        /// </summary>
        public string EvalString(IEvaluationContext context)
        {
            IEvaluationNode node;
            object result = Eval(context, out node);
            if (result == null)
            {
                return "";
            }
            if (result is string)
            {
                return (string) result;
            }
            return (string) context.ConvertTo(result, typeof(string), node);
        }

        /// <summary>
        /// Evaluates the formula as a condition.
        /// </summary>
        public bool EvalBoolean(IEvaluationContext context)
        {
            IEvaluationNode node;
            object result = Eval(context, out node);
            if (result == null)
            {
                return false;
            }
            if (result is bool)
            {
                return (bool) result;
            }
            if (result is string)
            {
                return ((string) result).Length != 0;
            }
            return Convert.ToDouble(result, CultureInfo.InvariantCulture) != 0;
        }

        public override string ToString()
        {
            return _root == null ? "" : _root.ToString();
        }

        #endregion

        #region Parser

        private static FormatException Error(string key, params object[] args)
        {
            string text = res.GetString(key, CultureInfo.CurrentUICulture);
            return new FormatException(string.Format(CultureInfo.CurrentCulture, text, args));
        }

        private void SkipBlanks()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
            {
                _pos++;
            }
        }

        private bool Accept(string token)
        {
            SkipBlanks();
            if (string.CompareOrdinal(_text, _pos, token, 0, token.Length) == 0)
            {
                _pos += token.Length;
                return true;
            }
            return false;
        }

        private void Expect(char c)
        {
            if (!Accept(c.ToString()))
            {
                throw Error("Expected", c, _pos);
            }
        }

        // conditional := binary [ '?' conditional ':' conditional ]
        private IEvaluationNode ParseConditional()
        {
            IEvaluationNode condition = ParseBinary();
            if (!Accept("?"))
            {
                return condition;
            }
            IEvaluationNode whenTrue = ParseConditional();
            Expect(':');
            IEvaluationNode whenFalse = ParseConditional();
            return new ConditionalNode(condition, whenTrue, whenFalse);
        }

        // binary := unary { operator unary }, by operator priority
        private IEvaluationNode ParseBinary()
        {
            ExpressionStack operands = new ExpressionStack();
            ExpressionStack operators = new ExpressionStack();
            ParseUnary(operands, operators);
            OperatorNode.OperatorFunction f;
            while ((f = ReadBinaryOperator()) != null)
            {
                OperatorNode op = new OperatorNode(f);
                Reduce(operands, operators, op.Priority, f.name == "^");
                operators.Push(op);
                ParseUnary(operands, operators);
            }
            Reduce(operands, operators, int.MaxValue, false);
            return operands.Pop();
        }

        // Builds the operator nodes of higher priority (lower number) than
        // the incoming one; the right-associative '^' stops at equal priority.
        private static void Reduce(ExpressionStack operands, ExpressionStack operators,
                                   int priority, bool rightAssociative)
        {
            while (!operators.Empty())
            {
                OperatorNode top = (OperatorNode) operators.top();
                if (top.Priority > priority || (rightAssociative && top.Priority == priority))
                {
                    return;
                }
                operators.Pop();
                IEvaluationNode right = operands.Pop();
                if (!top.IsUnarySet)
                {
                    top.SetLeft(operands.Pop());
                }
                top.SetRight(right);
                operands.Push(top);
            }
        }

        private OperatorNode.OperatorFunction ReadBinaryOperator()
        {
            string[] names = { "||", "&&", "==", "!=", ">=", "<=", ">", "<", "+", "-", "*", "/", "%", "^" };
            foreach (string name in names)
            {
                if (Accept(name))
                {
                    return OperatorNode.Find(name);
                }
            }
            return null;
        }

        // unary := { '-' | '!' } postfix
        private void ParseUnary(ExpressionStack operands, ExpressionStack operators)
        {
            while (true)
            {
                SkipBlanks();
                string name = null;
                if (Accept("!"))
                {
                    name = "!";
                }
                else if (Accept("-"))
                {
                    name = "-";
                }
                if (name == null)
                {
                    break;
                }
                OperatorNode op = new OperatorNode(OperatorNode.Find(name));
                op.SetUnaryLeft();
                operators.Push(op);
            }
            operands.Push(ParsePostfix());
        }

        // postfix := primary { '.' identifier }
        private IEvaluationNode ParsePostfix()
        {
            IEvaluationNode node = ParsePrimary();
            while (Accept("."))
            {
                SkipBlanks();
                node = new MemberNode(node, ReadIdentifier());
            }
            return node;
        }

        private IEvaluationNode ParsePrimary()
        {
            SkipBlanks();
            if (_pos >= _text.Length)
            {
                throw Error("UnexpectedEnd", _pos);
            }
            char c = _text[_pos];
            if (c == '(')
            {
                _pos++;
                IEvaluationNode inner = ParseConditional();
                Expect(')');
                return new Parenthesis(inner);
            }
            if (c == '{')
            {
                _pos++;
                IEvaluationNode inner = ParseBinary();
                string format = null;
                SkipBlanks();
                if (_pos < _text.Length && _text[_pos] == ':')
                {
                    int end = _text.IndexOf('}', _pos);
                    if (end < 0)
                    {
                        throw Error("Expected", '}', _text.Length);
                    }
                    format = _text.Substring(_pos + 1, end - _pos - 1);
                    _pos = end;
                }
                Expect('}');
                return new StringFormatNode(inner, format);
            }
            if (c == '"' || c == '\'')
            {
                return new ConstantNode(ReadString(c));
            }
            if (char.IsDigit(c) || (c == '.' && _pos + 1 < _text.Length && char.IsDigit(_text[_pos + 1])))
            {
                int start = _pos;
                while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.'))
                {
                    _pos++;
                }
                double number;
                if (!double.TryParse(_text.Substring(start, _pos - start), NumberStyles.AllowDecimalPoint,
                                     CultureInfo.InvariantCulture, out number))
                {
                    throw Error("BadNumber", _text.Substring(start, _pos - start), start);
                }
                return new NumberNode(number);
            }
            string name = ReadIdentifier();
            if (name == "true" || name == "false")
            {
                return new ConstantNode(name == "true");
            }
            if (Accept("("))
            {
                ArrayList args = new ArrayList();
                if (!Accept(")"))
                {
                    do
                    {
                        args.Add(ParseConditional());
                    }
                    while (Accept(","));
                    Expect(')');
                }
                return new FunctionNode(name, (IEvaluationNode[]) args.ToArray(typeof(IEvaluationNode)));
            }
            return new VariableNode(name);
        }

        private string ReadIdentifier()
        {
            int start = _pos;
            if (_pos < _text.Length && _text[_pos] == '$')
            {
                _pos++;
            }
            while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_'))
            {
                _pos++;
            }
            if (_pos == start || (_pos == start + 1 && _text[start] == '$'))
            {
                if (_pos >= _text.Length)
                {
                    throw Error("UnexpectedEnd", _pos);
                }
                throw Error("UnexpectedCharacter", _text[_pos], _pos);
            }
            return _text.Substring(start, _pos - start);
        }

        private string ReadString(char quote)
        {
            int start = _pos++;
            StringBuilder sb = new StringBuilder();
            while (_pos < _text.Length)
            {
                char c = _text[_pos++];
                if (c == quote)
                {
                    return sb.ToString();
                }
                if (c == '\\' && _pos < _text.Length)
                {
                    c = _text[_pos++];
                    switch (c)
                    {
                        case 'n': c = '\n'; break;
                        case 't': c = '\t'; break;
                        case 'r': c = '\r'; break;
                    }
                }
                sb.Append(c);
            }
            throw Error("UnterminatedString", start);
        }

        #endregion

        #region Nodes built by the parser besides the operator, number, variable and format nodes

        /// <summary>
        /// A string or boolean constant.
        /// </summary>
        private sealed class ConstantNode : IEvaluationNode
        {
            private object _constant;

            public ConstantNode(object constant)
            {
                _constant = constant;
            }

            public object Eval(IEvaluationContext context, out IEvaluationNode resultNode)
            {
                resultNode = this;
                return _constant;
            }

            public bool IsConstant
            {
                get { return true; }
            }

            public Type NodeType
            {
                get { return _constant.GetType(); }
            }

            public override string ToString()
            {
                return "c[" + _constant + "]";
            }
        }

        /// <summary>
        /// The conditional <c>condition ? whenTrue : whenFalse</c>.
        /// </summary>
        private sealed class ConditionalNode : IEvaluationNode
        {
            private IEvaluationNode _condition;
            private IEvaluationNode _whenTrue;
            private IEvaluationNode _whenFalse;

            public ConditionalNode(IEvaluationNode condition, IEvaluationNode whenTrue, IEvaluationNode whenFalse)
            {
                _condition = condition;
                _whenTrue = whenTrue;
                _whenFalse = whenFalse;
            }

            public object Eval(IEvaluationContext context, out IEvaluationNode resultNode)
            {
                object test = _condition.Eval(context, out resultNode);
                bool value = test is bool ? (bool) test : Convert.ToBoolean(test, CultureInfo.InvariantCulture);
                return (value ? _whenTrue : _whenFalse).Eval(context, out resultNode);
            }

            public bool IsConstant
            {
                get { return _condition.IsConstant && _whenTrue.IsConstant && _whenFalse.IsConstant; }
            }

            public Type NodeType
            {
                get { return _whenTrue.NodeType; }
            }

            public override string ToString()
            {
                return "?(" + _condition + ", " + _whenTrue + ", " + _whenFalse + ")";
            }
        }

        /// <summary>
        /// A call of a function of <see cref="Function"/>, or else of the context.
        /// </summary>
        private sealed class FunctionNode : IEvaluationNode
        {
            private string _name;
            private IEvaluationNode[] _args;

            public FunctionNode(string name, IEvaluationNode[] args)
            {
                _name = name;
                _args = args;
            }

            public object Eval(IEvaluationContext context, out IEvaluationNode resultNode)
            {
                resultNode = this;
                object[] values = new object[_args.Length];
                for (int i = 0; i < _args.Length; i++)
                {
                    IEvaluationNode node;
                    values[i] = _args[i].Eval(context, out node);
                }
                Function function = Function.Find(_name.ToUpperInvariant());
                if (function != null)
                {
                    return function.Eval(values.Length == 0 ? null : values);
                }
                object result;
                if (context != null && context.GetFunctionValue(_name, values, out result))
                {
                    return result;
                }
                throw Error("UnknownFunction", _name);
            }

            public bool IsConstant
            {
                get { return false; }
            }

            public Type NodeType
            {
                get
                {
                    Function function = Function.Find(_name.ToUpperInvariant());
                    return function != null ? function.GetNodeType() : typeof(object);
                }
            }

            public override string ToString()
            {
                return "f[" + _name + "](" + string.Join(", ", Array.ConvertAll(_args, delegate(IEvaluationNode n) { return n.ToString(); })) + ")";
            }
        }

        /// <summary>
        /// A property of the value of another node: <c>node.Member</c>.
        /// </summary>
        private sealed class MemberNode : IEvaluationNode
        {
            private IEvaluationNode _target;
            private string _member;

            public MemberNode(IEvaluationNode target, string member)
            {
                _target = target;
                _member = member;
            }

            public object Eval(IEvaluationContext context, out IEvaluationNode resultNode)
            {
                object target = _target.Eval(context, out resultNode);
                resultNode = this;
                if (target == null)
                {
                    return null;
                }
                PropertyDescriptor pd = TypeDescriptor.GetProperties(target)[_member];
                if (pd == null)
                {
                    throw Error("UnknownMember", _member, target.GetType().Name);
                }
                return pd.GetValue(target);
            }

            public bool IsConstant
            {
                get { return false; }
            }

            public Type NodeType
            {
                get { return typeof(object); }
            }

            public override string ToString()
            {
                return _target + "." + _member;
            }
        }

        #endregion
    }
}
