/*
 * Floating-point view of the shared linear expression, exposing the stored constant and
 * coefficients directly as doubles. Cloning either copies the live terms directly or rebuilds them
 * through a CloneManager's modeler that maps each variable to its clone. LinNumEnumerator wraps a
 * LinEnumerator instead of deriving from it and forwards every cursor operation to it, so reads,
 * writes and removals act on this expression's arrays.
 */
using System;
using ILOG.Concert;

namespace ILOG
{
    namespace SELVATO
    {
        [Serializable]
        class CpxLinearNumExpr : CpxLinearExpr, ILinearNumExpr
        {
            public virtual double GetConstant()
            {
                return _const;
            }

            public virtual void SetConstant(double val)
            {
                _const = val;
            }

            public double Constant
            {
                get { return GetConstant(); }
                set { SetConstant(value); }
            }

            public virtual ILinearNumExprEnumerator GetLinearEnumerator()
            {
                return new LinNumEnumerator(this);
            }

            internal CpxLinearNumExpr() { }

            protected internal CpxLinearNumExpr(double[] vals, CpxNumVar[] vars, int start, int num, double val)
                : base(vals, vars, start, num, val) { }

            /// <summary>
            /// Copies only the first _num terms and the constant into freshly allocated arrays, so
            /// later edits to either expression do not affect the other.
            /// </summary>
            public override CpxLinearExpr MakeClone()
            {
                return new CpxLinearNumExpr(_vals, _vars, 0, _num, _const);
            }

            /// <summary>
            /// Variables are mapped through the clone manager into an array sized to the live
            /// count. The backing coefficient array can be longer, but AddTerms reads only the
            /// first _num entries.
            /// </summary>
            public override ICopyable MakeClone(CloneManager copy)
            {
                ILinearNumExpr clone;
                clone = copy.Modeler.LinearNumExpr(_const);
                INumVar[] vars = new INumVar[_num];
                for (int i = 0; i < _num; i++)
                    vars[i] = (INumVar)copy.GetClone(_vars[i]);
                clone.AddTerms(_vals, vars, 0, _num);
                return clone;
            }

            /// <summary>
            /// Holds a base cursor and delegates to it, so the -1 start position, the exceptions,
            /// and Remove's swap-with-last behavior all come from LinEnumerator.
            /// </summary>
            internal class LinNumEnumerator : ILinearNumExprEnumerator
            {
                internal LinEnumerator it;
                internal LinNumEnumerator(CpxLinearNumExpr sp)
                {
                    it = new LinEnumerator(sp);
                }
                public bool MoveNext()
                {
                    return it.MoveNext();
                }
                public void Reset()
                {
                    it.Reset();
                }
                public object Current
                {
                    get
                    {
                        return it.Current;
                    }
                }
                public INumVar NextNumVar()
                {
                    return it.NextCpxVar();
                }
                public Object Next()
                {
                    return it.NextCpxVar();
                }
                public double GetValue()
                {
                    return it.GetCpxValue();
                }
                public void SetValue(double coef)
                {
                    it.SetCpxValue(coef);
                }
                public double Value
                {
                    get { return GetValue(); }
                    set { SetValue(value); }
                }
                /// <summary>
                /// The getter casts Current and yields null past the last term; the setter replaces
                /// the variable at the cursor and throws when no term is current.
                /// </summary>
                public INumVar NumVar
                {
                    get { return (INumVar)Current; }
                    set { SetNumVar(value); }
                }
                public bool HasNext()
                {
                    return it.HasNext();
                }
                public void Remove()
                {
                    it.Remove();
                }
                public void SetNumVar(INumVar var)
                {
                    it.SetNumVar(var);
                }
            }
        }
    }
}
