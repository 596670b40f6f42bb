using System;
using ILOG.Views.Internal.Expressions;
using ILOG.Views.Gantt.Windows.Forms;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// The context in which the formulas of bar texts and tool tips are
    /// evaluated against an object of a Gantt model: variables are the
    /// properties of the object, and global variables (<c>$name</c>) are
    /// the localized texts of the Gantt resources.
    /// </summary>
    internal class GanttEvaluationContext : DefaultEvaluationContext
    {
        private object _object;

        /// <summary>
        /// Creates a context for the specified object.
        /// </summary>
        public GanttEvaluationContext(object obj)
        {
            _object = obj;
        }

        /// <summary>
        /// Gets or sets the object the formulas are evaluated against.
        /// </summary>
        public object Object
        {
            get { return _object; }
            set { _object = value; }
        }

        /// <summary>
        /// Gets the object the formulas are evaluated against.
        /// </summary>
        public override object Instance
        {
            get { return _object; }
        }

        /// <summary>
        /// Gets the value of a global variable, or else the localized
        /// text of that name.
        /// </summary>
        public override bool GetGlobalVariableValue(string variable, out object value)
        {
            if (base.GetGlobalVariableValue(variable, out value))
            {
                return true;
            }
            value = GanttResourceManager.GetString(variable);
            return value != null;
        }
    }
}
