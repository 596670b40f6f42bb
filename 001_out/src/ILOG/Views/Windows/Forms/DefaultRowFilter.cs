namespace ILOG.Views.Windows.Forms
{
    using System;
    using ILOG.Views.Internal.Expressions;

    /// <summary>
    /// A row filter that keeps the rows whose node satisfies a filter expression over
    /// the properties of the node, for example <c>Value &gt; 2</c>.
    /// </summary>
    public class DefaultRowFilter : IRowFilter
    {
        private string _filter = String.Empty;
        private Expression _expression = new Expression();
        private RowEvaluationContext _context = new RowEvaluationContext();
        private EventHandler _rowFilterChanged;

        /// <summary>
        /// Creates a filter from a filter expression.
        /// </summary>
        public DefaultRowFilter(string filter)
        {
            Filter = filter;
        }

        /// <summary>
        /// Gets or sets the filter expression.
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            set
            {
                if (value == null)
                    value = String.Empty;
                if (value != _filter)
                {
                    _filter = value;
                    _expression.Value = value;
                    _expression.Parse();
                    OnRowFilterChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Occurs when the filter expression has changed.
        /// </summary>
        public event EventHandler RowFilterChanged
        {
            add { _rowFilterChanged += value; }
            remove { _rowFilterChanged -= value; }
        }

        /// <summary>
        /// Raises the <see cref="RowFilterChanged"/> event.
        /// </summary>
        protected virtual void OnRowFilterChanged(EventArgs e)
        {
            if (_rowFilterChanged != null)
                _rowFilterChanged(this, e);
        }

        /// <summary>
        /// Returns whether the node satisfies the filter expression; an empty expression
        /// keeps every node, a node the expression cannot be evaluated on is left out.
        /// </summary>
        public bool FilterRow(TreeModelView view, object row)
        {
            if (_filter.Length == 0)
                return true;
            _context.Row = row;
            try
            {
                return _expression.EvalBoolean(_context);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            finally
            {
                _context.Row = null;
            }
        }

        // Resolves the variables of the expression to the properties of the row.
        private sealed class RowEvaluationContext : DefaultEvaluationContext
        {
            internal object Row;

            public override object Instance
            {
                get { return Row; }
            }
        }
    }
}
