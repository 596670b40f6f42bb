/*
 * Declares a numeric expression built from terms that each pair a double coefficient with two
 * INumVar objects.
 */
namespace ILOG.Concert {
    public interface IQuadNumExpr : INumExpr, ICopyable {
        void Add(IQuadNumExpr qexpr);
        void AddTerm(double coef, INumVar var1, INumVar var2);
        void AddTerms(double[] coef, INumVar[] var1, INumVar[] var2);
        void AddTerms(double[] coef, INumVar[] var1, INumVar[] var2, int start, int num);
        void Clear();
        /// <summary>
        /// Terms are read back through the enumerator returned here.
        /// </summary>
        IQuadNumExprEnumerator GetQuadEnumerator();
        void Remove(INumVar @var);
        void Remove(INumVar[] @var);
        void Remove(INumVar[] @var, int start, int num);
    }
}
