/*
 * Integer view of the shared linear expression: the constant and coefficients are stored as
 * doubles in the base arrays and truncated toward zero by Int32 casts on read. Cloning either
 * copies the live terms directly or rebuilds them through a CloneManager's modeler.
 * LinIntEnumerator reuses the base cursor and casts variables and coefficients to their integer
 * forms.
 */
using System;
using ILOG.Concert;

namespace ILOG
{
    namespace SELVATO
    {
        [Serializable]
        class CpxLinearIntExpr : CpxLinearExpr, ILinearIntExpr 
        {
            /// <summary>
            /// The stored double is cast to int, so a fractional constant left by base-class
            /// operations is truncated toward zero.
            /// </summary>
            public virtual Int32 GetConstant()
            {
                return (int)_const;
            }
            public virtual void SetConstant(Int32 val)
            {
                _const = (double)val;
            }
            public Int32 Constant
            {
                get { return GetConstant(); }
                set { SetConstant(value); }
            }
            public virtual ILinearIntExprEnumerator GetLinearEnumerator()
            {
                return new LinIntEnumerator(this);
            }

            internal CpxLinearIntExpr() { }

            protected internal CpxLinearIntExpr(double[] vals, CpxNumVar[] vars, int start, int num, double val)
                : base(vals, vars, start, num, val) { }

            /// <summary>
            /// Copies only the first _num terms and the constant; the constructor allocates new
            /// arrays, so the clone does not share storage with this expression.
            /// </summary>
            public override CpxLinearExpr MakeClone()
            {
                return new CpxLinearIntExpr(_vals, _vars, 0, _num, _const);
            }

            /// <summary>
            /// Builds the copy through the clone manager's modeler, maps each variable to its
            /// clone, and truncates each coefficient to Int32. Only the first _num mapped entries
            /// are passed to AddTerms.
            /// </summary>
            public override ICopyable MakeClone(CloneManager copy)
            {
                ILinearIntExpr clone;
                clone = copy.Modeler.LinearIntExpr((int)_const);
                IIntVar[] vars = new IIntVar[_vars.Length];
                Int32[] vals = new Int32[_vals.Length];
                for (Int32 i = 0; i < _vars.Length; i++)
                {
                    vars[i] = (IIntVar)copy.GetClone(_vars[i]);
                    vals[i] = (Int32)_vals[i];
                }
                clone.AddTerms(vals, vars, 0, _num);
                return clone;
            }

            /// <summary>
            /// Appends each term of the other expression without merging repeats, and adds its
            /// constant after widening it to double.
            /// </summary>
            public virtual void Add(ILinearIntExpr sc)
            {
                _const += (double)sc.Constant;
                ILinearIntExprEnumerator enu = sc.GetLinearEnumerator();
                while (enu.MoveNext())
                {
                    IIntVar var = enu.IntVar;
                    AddTerm(var, enu.Value);
                }
            }

            /// <summary>
            /// Inherits the cursor logic of LinEnumerator and only casts; IntVar reads Current, so
            /// it yields null past the last term.
            /// </summary>
            internal class LinIntEnumerator : LinEnumerator, ILinearIntExprEnumerator
            {
                internal LinIntEnumerator(CpxLinearIntExpr sp) : base(sp) { }
                public virtual IIntVar NextIntVar()
                {
                    return (IIntVar)NextCpxVar();
                }
                public virtual Object Next()
                {
                    return (IIntVar)NextCpxVar();
                }
                public virtual void SetIntVar(IIntVar var)
                {
                    SetNumVar(var);
                }
                public virtual Int32 GetValue()
                {
                    return (Int32)GetCpxValue();
                }
                public virtual void SetValue(Int32 coef)
                {
                    SetCpxValue((Int32)coef);
                }

                public Int32 Value
                {
                    get { return GetValue(); }
                    set { SetValue(value); }
                }
                public IIntVar IntVar
                {
                    get { return (IIntVar)Current; }
                    set { SetIntVar(value); }
                }
            }
        }
    }
}
