/*
 * Adapts the shared table column dialog to Gantt chart row types. The Gantt model is handed to
 * GanttDescriptor when listing the properties a column can show, so setting GanttModel re-runs the
 * row-type change handling. GetFormats and GetFormatDescriptions must be kept in step: for each
 * property they return arrays of equal length whose entries pair up by index, a format code with
 * its display text. Properties that match none of their cases fall back to the base dialog's
 * lists.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using ILOG.Views.Gantt.Data;

namespace ILOG.Views.Gantt.Windows.Forms {
    /// <summary>
    /// Represents a dialog box to edit the properties of a column of a Gantt Chart.
    /// </summary>
    [Description("Displays a dialog box to edit the properties of a column of a Gantt Chart.")]
    public class GanttTableColumnDialog : ILOG.Views.Windows.Forms.TableColumnDialog {
        System.ComponentModel.Container components;
        IGanttModel _model;
        /// <summary>
        /// Constructs a GanttTableColumnDialog.
        /// </summary>
        /// 
        public GanttTableColumnDialog() {
            // InitializeComponent sets Name to the class name, so clearing it must come after that
            // call.
            InitializeComponent();
            this.Name = string.Empty;
        }
        /// <summary>
        /// Sets or gets the Model of the Gantt Chart.
        /// </summary>
        [Browsable(false)]
        public IGanttModel GanttModel {
            get {
                return _model;
            }
            set {
                // Only a different model triggers OnTableRowTypeChanged, so assigning the same
                // model again raises nothing.
                if (_model != value) {
                    _model = value;
                    OnTableRowTypeChanged();
                }
            }
        }
        /// <summary>
        /// Liberates all resources allocated by this dialog box.
        /// </summary>
        /// <param name="disposing">if true, the method was called by 
        /// the user, if false, the method was called by the system.</param>
        protected override void Dispose(bool disposing) {
            if(disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Implements TableColumnDialog.GetBrowsableProperties
        /// </summary>
        /// <returns>The browsable property descriptors supported for 
        /// the TableRowType property of this dialog.</returns>
        public override PropertyDescriptorCollection GetBrowsableProperties() {
            // A non-null base type means the row type is one GanttDescriptor handles; the model is
            // passed along so the property list can depend on it.
            Type baseType = GanttDescriptor.GetBaseType(TableRowType);
            if (baseType != null)
                return GanttDescriptor.GetBrowsableProperties(baseType, TableRowType, GanttModel);

            return base.GetBrowsableProperties();
        }

        bool IsABaseGanttType {
            get {
                // True when TableRowType is, or derives from, an activity, resource, reservation
                // or constraint base class; it gates every name-based case below.
                return typeof(BaseActivity).IsAssignableFrom(TableRowType) ||
                    typeof(BaseResource).IsAssignableFrom(TableRowType) ||
                    typeof(BaseReservation).IsAssignableFrom(TableRowType) ||
                    typeof(BaseConstraint).IsAssignableFrom(TableRowType);
            }
        }

        /// <summary>
        /// Implements TableColumnDialog.GetFormatDescriptions
        /// </summary>
        protected override string[] GetFormatDescriptions(PropertyDescriptor pd) {
            bool isBaseGanttType = IsABaseGanttType;

            // DateTimeInterval is matched by type alone, before any name check, so it applies to
            // any row type. The relation-name cases apply only to the four Gantt base types.
            if (pd.PropertyType == typeof(DateTimeInterval)) {
                return new string[] { GanttResourceManager.GetString("GanttTableColumnDialog.defaultValue"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.startTime"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.endTime") };
            } else if (isBaseGanttType && pd.Name == "Reservations") {
                return new string[] { GanttResourceManager.GetString("GanttTableColumnDialog.defaultValue"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.activityNames"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.activityIDs"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.resourceNames"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.resourceIDs")};
            } else if (isBaseGanttType && pd.Name == "ChildActivities") {
                // This list and the ChildResources list have no default-value entry; index 0 pairs
                // with the empty format code in GetFormats. For example, activity names go with ""
                // and activity IDs go with "i".
                return new string[] { GanttResourceManager.GetString("GanttTableColumnDialog.activityNames"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.activityIDs")};
            } else if (isBaseGanttType && pd.Name == "ChildResources") {
                return new string[] { GanttResourceManager.GetString("GanttTableColumnDialog.resourceNames"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.resourceIDs")};
            } else if (isBaseGanttType && pd.Name == "FromConstraints") {


                return new string[] { GanttResourceManager.GetString("GanttTableColumnDialog.defaultValue"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.toNames"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.toIDs")};
            } else if (isBaseGanttType && pd.Name == "ToConstraints") {


                return new string[] { GanttResourceManager.GetString("GanttTableColumnDialog.defaultValue"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.fromNames"),
                                        GanttResourceManager.GetString("GanttTableColumnDialog.fromIDs")};
            }
            return base.GetFormatDescriptions(pd);
        }
        /// <summary>
        /// Overrides GetFormats
        /// </summary>
        protected override string[] GetFormats(PropertyDescriptor pd) {
            bool isBaseGanttType = IsABaseGanttType;

            if (pd.PropertyType == typeof(DateTimeInterval)) {
                // Each code lines up by position with the text from GetFormatDescriptions. For
                // example, in the Reservations array, "ai" is at index 2 and matches the activity
                // IDs description. The empty string at index 0 stands for the default rendering.
                return new string[] { "", "s", "e" };
            } else if (isBaseGanttType && pd.Name == "Reservations") {
                return new string[] { "", "a", "ai", "r", "ri" };
            } else if (isBaseGanttType &&
                (pd.Name == "ChildActivities" || pd.Name == "ChildResources")) {
                return new string[] { "", "i" };
            } else if (isBaseGanttType && pd.Name == "FromConstraints") {
                return new string[] { "", "t", "ti" };
            } else if (isBaseGanttType && pd.Name == "ToConstraints") {
                return new string[] { "", "f", "fi" };
            }
            return base.GetFormats(pd);
        }

        /// <summary>
        /// Applies the resources stored under "$this" to the form, with layout suspended while they
        /// are applied.
        /// </summary>
        void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GanttTableColumnDialog));
            SuspendLayout();
            // 
            // GanttTableColumnDialog
            // 
            resources.ApplyResources(this, "$this");
            Name = "GanttTableColumnDialog";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
