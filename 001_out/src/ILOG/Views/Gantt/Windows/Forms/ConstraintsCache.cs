namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using ILOG.Views.Gantt.Data;

    /// <summary>
    /// The constraints of the model of an <see cref="ActivitySheet"/> with the rows of
    /// their activities, so that painting and hit testing consider only the links that
    /// cross the visible rows. The sheet invalidates it when its rows change.
    /// </summary>
    internal class ConstraintsCache
    {
        private struct Entry
        {
            internal IConstraint constraint;
            internal int top;
            internal int bottom;
        }

        private readonly ActivitySheet _sheet;
        private List<Entry> _entries;

        public ConstraintsCache(ActivitySheet sheet)
        {
            _sheet = sheet;
        }

        /// <summary>
        /// Forgets the constraints; they are read again from the model when needed.
        /// </summary>
        public void Invalidate()
        {
            _entries = null;
        }

        /// <summary>
        /// Adds a constraint of the model.
        /// </summary>
        public void Add(IConstraint constraint)
        {
            if (_entries != null)
            {
                Remove(constraint);
                AddEntry(constraint);
            }
        }

        /// <summary>
        /// Removes a constraint.
        /// </summary>
        public void Remove(IConstraint constraint)
        {
            if (_entries != null)
            {
                _entries.RemoveAll(delegate(Entry e) { return e.constraint == constraint; });
            }
        }

        private void AddEntry(IConstraint constraint)
        {
            int from = _sheet.GetRowIndex(constraint.FromActivity);
            int to = _sheet.GetRowIndex(constraint.ToActivity);
            if (from != -1 && to != -1)
            {
                Entry entry;
                entry.constraint = constraint;
                entry.top = Math.Min(from, to);
                entry.bottom = Math.Max(from, to);
                _entries.Add(entry);
            }
        }

        // The constraints whose link crosses the rows from first to last.
        private List<IConstraint> GetConstraints(int first, int last)
        {
            if (_entries == null)
            {
                _entries = new List<Entry>();
                IGanttModel model = _sheet.GanttModel;
                if (model != null)
                {
                    foreach (IConstraint constraint in model.Constraints)
                    {
                        AddEntry(constraint);
                    }
                }
            }
            List<IConstraint> result = new List<IConstraint>();
            foreach (Entry entry in _entries)
            {
                if (entry.top <= last && entry.bottom >= first)
                {
                    result.Add(entry.constraint);
                }
            }
            return result;
        }

        /// <summary>
        /// Paints the links that cross the rows from first to last.
        /// </summary>
        public void Paint(int first, int last, Graphics g, Pen pen, Brush brush)
        {
            foreach (IConstraint constraint in GetConstraints(first, last))
            {
                _sheet.PaintConstraint(constraint, g, pen, brush);
            }
        }

        /// <summary>
        /// Returns the constraint whose link, crossing the rows from first to last,
        /// passes at the point; the last painted link answers first.
        /// </summary>
        public IConstraint HitTestConstraint(int first, int last, Graphics g, Point p)
        {
            List<IConstraint> constraints = GetConstraints(first, last);
            for (int i = constraints.Count - 1; i >= 0; i--)
            {
                if (_sheet.HitTestConstraint(g, constraints[i], p))
                {
                    return constraints[i];
                }
            }
            return null;
        }
    }
}
