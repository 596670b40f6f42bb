namespace ILOG.Views.Gantt.Windows.Forms
{
    using ILOG.Views.Gantt.Data;
    using ILOG.Views.Internal;
    using ILOG.Views.Windows.Forms;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Collections.Generic;

    /// <summary>
    /// Displays a table of reservations, one row per reservation of the Gantt model.
    /// </summary>
    /// <remarks>
    /// The reservations of a model have no order of their own: they are shown in
    /// the order of the model's reservation collection, and moving a row up or
    /// down only changes its place in the view.
    /// </remarks>
    [LicenseProvider(typeof(ILOG.Views.Internal.ILOGGanttLicenseProvider))]
    [Description("Displays a table of reservations.")]
    public class ReservationTable : GanttTable, IReservationRowController, IGanttRowController, IRowController
    {
        public ReservationTable() : this(null)
        {
        }

        public ReservationTable(IGanttModel model) : this(model, true)
        {
        }

        internal ReservationTable(IGanttModel model, bool checkLicense) : base(model, checkLicense)
        {
        }

        protected override void OnGanttModelChanging(EventArgs e)
        {
            if (this.TreeModel is ReservationTreeModel)
            {
                (this.TreeModel as ReservationTreeModel).Disconnect();
            }
            base.OnGanttModelChanging(e);
        }

        protected override ITreeModel CreateTreeModel(IGanttModel ganttModel)
        {
            return new ReservationTreeModel(ganttModel);
        }

        protected override TableColumn[] CreateDefaultColumns()
        {
            TableColumn activityColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.ReservationActivityColumnHeader), "Activity");
            TableColumn resourceColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.ReservationResourceColumnHeader), "Resource");
            TableColumn unitsColumn = new TableColumn(GanttResourceManager.GetString(GanttResourceManager.ReservationUnitsColumnHeader), "Units");
            activityColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.ActivityNameColumnSize);
            activityColumn.ShowToolTip = true;
            resourceColumn.Width = GanttResourceManager.GetInt(GanttResourceManager.ResourceNameColumnSize);
            unitsColumn.HorizontalTextAlignment = System.Drawing.StringAlignment.Far;
            return new TableColumn[] { activityColumn, resourceColumn, unitsColumn };
        }

        protected override void MoveNode(object node, object newParent, int index)
        {
            this.TreeModelView.MoveNode(node, index);
        }

        public IReservation GetReservationAt(int rowIndex)
        {
            return (this.GetValueAt(rowIndex) as IReservation);
        }

        public IReservation[] GetSelectedReservations()
        {
            int[] selection = this.GetSelection();
            List<IReservation> list = new List<IReservation>(selection.Length);
            for (int i = 0; i < selection.Length; i++)
            {
                IReservation reservation = this.GetReservationAt(selection[i]);
                if (reservation != null)
                {
                    list.Add(reservation);
                }
            }
            return list.ToArray();
        }

        public IReservation GetCurrentReservation()
        {
            if (this.RowCount == 0)
            {
                return null;
            }
            return this.GetReservationAt(this.CurrentRow);
        }

        public override void RemoveSelectedRows()
        {
            this.GanttModel.Reservations.RemoveRange(this.GetSelectedReservations());
        }

        public override void CutToClipboard()
        {
            GanttClipboard.CutToClipboard(this);
        }

        public override void CopyToClipboard()
        {
            GanttClipboard.CopyToClipboard(this);
        }

        public override void PasteFromClipboard()
        {
            GanttClipboard.PasteReservationsFromClipboard(this);
        }

        /// <summary>
        /// The reservations of the model as a tree of one level, in the order
        /// of the model's collection.
        /// </summary>
        internal class ReservationTreeModel : ITreeModel
        {
            private IGanttModel _ganttModel;
            private List<IReservation> _reservations;

            public event TreeModelChangeEventHandler TreeModelChanged;

            internal ReservationTreeModel(IGanttModel ganttModel)
            {
                this._ganttModel = ganttModel;
                this._reservations = new List<IReservation>(ganttModel.Reservations);
                this._ganttModel.ReservationsChanged +=
                    new ReservationsChangeEventHandler(this.ReservationsChanged);
                this._ganttModel.ActivitiesChanged +=
                    new ActivitiesChangeEventHandler(this.ActivitiesChanged);
                this._ganttModel.ResourcesChanged +=
                    new ResourcesChangeEventHandler(this.ResourcesChanged);
            }

            internal void Disconnect()
            {
                this._ganttModel.ReservationsChanged -=
                    new ReservationsChangeEventHandler(this.ReservationsChanged);
                this._ganttModel.ActivitiesChanged -=
                    new ActivitiesChangeEventHandler(this.ActivitiesChanged);
                this._ganttModel.ResourcesChanged -=
                    new ResourcesChangeEventHandler(this.ResourcesChanged);
                this._ganttModel = null;
            }

            public object GetChild(object node, int index)
            {
                return node == null ? this._reservations[index] : null;
            }

            public int GetChildCount(object node)
            {
                return node == null ? this._reservations.Count : 0;
            }

            public bool IsLeaf(object node)
            {
                return (this.GetChildCount(node) == 0);
            }

            public int GetIndexOfChild(object node, object child)
            {
                return node == null ? this._reservations.IndexOf(child as IReservation) : -1;
            }

            public object GetParent(object node)
            {
                return null;
            }

            public bool Contains(object node)
            {
                IReservation reservation = node as IReservation;
                if (reservation == null)
                {
                    return false;
                }
                return reservation.IsInModel;
            }

            private void ReservationsChanged(object sender, ReservationsChangeEventArgs e)
            {
                TreeModelChangeEventArgs args = null;
                switch (e.Action)
                {
                    case ReservationsAction.Add:
                        args = new TreeModelChangeEventArgs(TreeModelAction.Add, null, this._reservations.Count, e.Reservations);
                        this._reservations.AddRange(e.Reservations);
                        break;

                    case ReservationsAction.PropertyChange:
                        args = new TreeModelChangeEventArgs(e.Reservation, e.Property, e.Value);
                        break;

                    default:
                        this._reservations = new List<IReservation>(this._ganttModel.Reservations);
                        args = new TreeModelChangeEventArgs();
                        break;
                }
                this.OnTreeModelChanged(args);
            }

            private void ActivitiesChanged(object sender, ActivitiesChangeEventArgs e)
            {
                if (e.Action == ActivitiesAction.PropertyChange && e.Activity.Reservations.Count != 0)
                {
                    this.OnTreeModelChanged(new TreeModelChangeEventArgs(
                        new ArrayList(e.Activity.Reservations).ToArray(), "Activity"));
                }
            }

            private void ResourcesChanged(object sender, ResourcesChangeEventArgs e)
            {
                if (e.Action == ResourcesAction.PropertyChange && e.Resource.Reservations.Count != 0)
                {
                    this.OnTreeModelChanged(new TreeModelChangeEventArgs(
                        new ArrayList(e.Resource.Reservations).ToArray(), "Resource"));
                }
            }

            protected void OnTreeModelChanged(TreeModelChangeEventArgs e)
            {
                if (this.TreeModelChanged != null)
                {
                    this.TreeModelChanged(this, e);
                }
            }
        }
    }
}
