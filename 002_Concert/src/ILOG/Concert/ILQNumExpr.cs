/*
 * Declares a numeric expression that combines linear and quadratic parts, with double coefficients
 * on INumVar terms. It re-declares the adding, clearing and removing members of its quadratic and
 * linear base interfaces.
 */
namespace ILOG.Concert {
    public interface ILQNumExpr : IQuadNumExpr, INumExpr, ICopyable, ILinearNumExpr {
        void Add(ILinearNumExpr lexpr);
        /// <summary>
        /// Both argument orders, coefficient first or variable first, are declared for single and
        /// array adds.
        /// </summary>
        void AddTerm(double coef, INumVar @var);
        void AddTerm(INumVar @var, double coef);
        void AddTerms(double[] coef, INumVar[] @var, int start, int num);
        void AddTerms(INumVar[] @var, double[] coef, int start, int num);
        void AddTerms(double[] coef, INumVar[] @var);
        void AddTerms(INumVar[] @var, double[] coef);
        void Add(IQuadNumExpr qexpr);
        void AddTerm(double coef, INumVar var1, INumVar var2);
        void AddTerms(double[] coef, INumVar[] var1, INumVar[] var2);
        void AddTerms(double[] coef, INumVar[] var1, INumVar[] var2, int start, int num);
        void Clear();
        void Remove(INumVar @var);
        void Remove(INumVar[] @var);
        void Remove(INumVar[] @var, int start, int num);
    }
}
