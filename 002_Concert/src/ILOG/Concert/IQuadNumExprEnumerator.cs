/*
 * Extends the non-generic IEnumerator with the current term's double coefficient and its two
 * INumVar objects.
 */
namespace ILOG.Concert {
    public interface IQuadNumExprEnumerator : System.Collections.IEnumerator {
        /// <summary>
        /// These getter methods mirror the settable properties below.
        /// </summary>
        double GetValue();
        void SetValue(double value);
        INumVar GetNumVar1();
        INumVar GetNumVar2();
        double Value {
            get;
            set;
        }
        INumVar NumVar1 {
            get;
            set;
        }
        INumVar NumVar2 {
            get;
            set;
        }
    }
}
