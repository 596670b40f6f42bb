/*
 * Declares an integer expression that combines linear and quadratic parts, with int coefficients
 * on IIntVar terms. It re-declares the adding, clearing and removing members of its quadratic and
 * linear base interfaces.
 */
namespace ILOG.Concert {
    public interface ILQIntExpr : IQuadIntExpr, IIntExpr, INumExpr, ICopyable, ILinearIntExpr {
        void Add(ILinearIntExpr lexpr);
        /// <summary>
        /// Both argument orders, coefficient first or variable first, are declared for single and
        /// array adds.
        /// </summary>
        void AddTerm(IIntVar @var, int coef);
        void AddTerm(int coef, IIntVar @var);
        void AddTerms(IIntVar[] @var, int[] coef);
        void AddTerms(int[] coef, IIntVar[] @var);
        void AddTerms(IIntVar[] @var, int[] coef, int start, int num);
        void AddTerms(int[] coef, IIntVar[] @var, int start, int num);
        void Add(IQuadIntExpr qexpr);
        void AddTerm(int coef, IIntVar var1, IIntVar var2);
        void AddTerms(int[] coef, IIntVar[] var1, IIntVar[] var2);
        void AddTerms(int[] coef, IIntVar[] var1, IIntVar[] var2, int start, int num);
        void Clear();
        void Remove(IIntVar @var);
        void Remove(IIntVar[] @var);
        void Remove(IIntVar[] @var, int start, int num);
    }
}
