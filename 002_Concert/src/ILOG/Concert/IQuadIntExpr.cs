/*
 * Declares an integer expression built from terms that each pair an int coefficient with two
 * IIntVar objects.
 */
namespace ILOG.Concert {
    public interface IQuadIntExpr : IIntExpr, INumExpr, ICopyable {
        void Add(IQuadIntExpr qexpr);
        void AddTerm(int coef, IIntVar var1, IIntVar var2);
        void AddTerms(int[] coef, IIntVar[] var1, IIntVar[] var2);
        void AddTerms(int[] coef, IIntVar[] var1, IIntVar[] var2, int start, int num);
        void Clear();
        /// <summary>
        /// Terms are read back through the enumerator returned here.
        /// </summary>
        IQuadIntExprEnumerator GetQuadEnumerator();
        void Remove(IIntVar @var);
        void Remove(IIntVar[] @var);
        void Remove(IIntVar[] @var, int start, int num);
    }
}
