/*
 * Extends the non-generic IEnumerator with the current term's int coefficient and its two IIntVar
 * objects.
 */
namespace ILOG.Concert {
    public interface IQuadIntExprEnumerator : System.Collections.IEnumerator {
        /// <summary>
        /// These getter methods mirror the settable properties below.
        /// </summary>
        int GetValue();
        void SetValue(int value);
        IIntVar GetIntVar1();
        IIntVar GetIntVar2();
        int Value {
            get;
            set;
        }
        IIntVar IntVar1 {
            get;
            set;
        }
        IIntVar IntVar2 {
            get;
            set;
        }
    }
}
