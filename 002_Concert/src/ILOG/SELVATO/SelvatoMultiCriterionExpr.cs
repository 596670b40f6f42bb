/*
 * Exposes a multi-criterion expression's criteria as INumExpr objects, with weight, priority,
 * AbsTols and RelTols arrays and a name.
 */
namespace ILOG.SELVATO {
    public interface SelvatoMultiCriterionExpr : ILOG.Concert.IMultiCriterionExpr {
        ILOG.Concert.INumExpr[] GetCriteria();
        double[] GetWeights();
        int[] GetPriorities();
        double[] GetAbsTols();
        double[] GetRelTols();
        string GetName();
    }
}
