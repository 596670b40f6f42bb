using System.Collections;

namespace ILOG.Views.Internal.Expressions {
    /// <summary>
    /// An ArrayList used by the Expressions library.
    /// </summary>
    internal class FastArrayList : ArrayList {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public FastArrayList() {
        }
    }
}
