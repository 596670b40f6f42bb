using ILOG.Concert;

namespace ILOG.SELVATO
{
    /// <summary>
    /// This exception is thrown by method <code>Selvato.Add</code> in case one column in the
    /// <code>MutableArray2</code> could not be installed for which it was added. (With
    /// SELVATO the only such case is when a column is added for a variable that is being added in
    /// the same operation and the column contains an unknown <code>INumVar</code>.)
    /// </summary>
    public class CouldNotInstallColumnException : ILOG.Concert.Exception
    {
        /// <summary>
        /// Both values are kept as given, so a handler can read back the failing column and its
        /// variable.
        /// </summary>
        internal CouldNotInstallColumnException(Column col, INumVar var)
        {
            _col = col;
            _var = var;
        }

        public virtual Column GetColumn()
        {
            return _col;
        }

        public virtual INumVar GetNumVar()
        {
            return _var;
        }

        /// <summary>
        /// Requires a non-null _col, since GetType is called on it; a null _var prints as empty
        /// text.
        /// </summary>
        public override string ToString()
        {
            return "IloColumn " + _col + " of type " + _col.GetType().FullName +
                " failed to be installed for variable " + _var;
        }

        private Column _col;
        private INumVar _var;
    }
}
