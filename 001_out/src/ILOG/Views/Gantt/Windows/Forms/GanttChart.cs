/*
 * Provides a Windows Forms Gantt chart control that builds on HierarchyChart and plugs in
 * activity-specific parts by overriding two factory methods, one returning an ActivityTable and
 * one returning a ScrollActivitySheet. Most of the public surface holds no state of its own.
 * Constraint-link appearance, behavior and events pass straight through to the sheet, and activity
 * row operations pass straight through to the table. A value set here is therefore stored on the
 * sheet or table, and the chart reads it back from there.
 */
namespace ILOG.Views.Gantt.Windows.Forms {
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    
    using System.Windows.Forms;
        
    using System.ComponentModel.Design;
    using ILOG.Views.Internal;

    
    /// <summary>
    /// The attributes give the designer's description text and name the provider used for license
    /// checks. The class implements the row-controller interfaces with the activity methods near
    /// the end, each of which calls the typed GanttTable.
    /// </summary>
    [Description("Displays an activity-oriented Gantt Chart.")]
    [LicenseProvider(typeof(ILOGGanttLicenseProvider))]
    public class GanttChart : HierarchyChart, IActivityRowController, IGanttRowController, ILOG.Views.Windows.Forms.IRowController {

        /// <summary>
        /// The public constructor always passes true, so any instance created through it asks the
        /// base to check the license.
        /// </summary>
        public GanttChart() : 
                this(true) {
        }

        /// <summary>
        /// Being internal, this overload lets code in the same assembly choose the checkLicense
        /// flag that is handed to the base constructor.
        /// </summary>
        internal GanttChart(bool checkLicense) : 
                base(checkLicense) {
        }


        /// <summary>
        /// Hides the base property with a narrower type. The hidden, read-only and non-browsable
        /// attributes keep it out of the property grid and out of designer-generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ReadOnly(true)]
        [Browsable(false)]
        public new ActivityTable GanttTable {
            get {
                // The cast expects the base table to be an ActivityTable, such as the one
                // CreateGanttTable returns. Any other table type would make this getter throw
                // InvalidCastException.
                return ((ActivityTable)(base.GanttTable));
            }
        }
        
        
        /// <summary>
        /// The override decides which table type the chart uses. Both typed accessors and every
        /// activity method depend on this object being an ActivityTable.
        /// </summary>
        protected override GanttTable CreateGanttTable() {
            return new ActivityTable(null, false);
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ReadOnly(true)]
        public new ActivitySheet GanttSheet {
            get {
                // Like GanttTable, this cast expects the base sheet to be an ActivitySheet.
                // CreateScrollGanttSheet is the place that supplies the activity-specific sheet
                // type.
                return ((ActivitySheet)(base.GanttSheet));
            }
        }
        
        /// <summary>
        /// The default attribute and the sheet's own default should stay equal. If they differ, the
        /// designer would write or skip the value incorrectly.
        /// </summary>
        [DefaultValue(ConstraintLinkStyle.Direct)]
        [Category("Appearance")]
        [Description("The style of constraint links between activities.")]
        public ConstraintLinkStyle ConstraintLinkStyle {
            get {
                return GanttSheet.ConstraintLinkStyle;
            }
            set {
                GanttSheet.ConstraintLinkStyle = value;
            }
        }
        
        [Category("Property Changed")]
        [Description("Occurs when the ConstraintLinkStyle property is changed on the control.")]
        public event EventHandler ConstraintLinkStyleChanged {
            // Handlers added here are stored on the sheet's event, so removing a handler through
            // either the chart or the sheet detaches it from the same list. The same holds for
            // every event accessor below.
            add {
                GanttSheet.ConstraintLinkStyleChanged += value;
            }
            remove {
                GanttSheet.ConstraintLinkStyleChanged -= value;
            }
        }
        
        /// <summary>
        /// The value is kept on the sheet. Whether the designer serializes it is decided by
        /// ShouldSerializeConstraintsColor rather than by a DefaultValue attribute.
        /// </summary>
        [AmbientValue(typeof(Color),"")]
        [Description("The color of constraint links.")]
        [Category("Colors")]
        public Color ConstraintsColor {
            get {
                return GanttSheet.ConstraintsColor;
            }
            set {
                GanttSheet.ConstraintsColor = value;
            }
        }
        
        /// <summary>
        /// Windows Forms finds ShouldSerialize methods by name through reflection, so this private
        /// method still controls serialization. Renaming it, or renaming the property, would stop
        /// that lookup.
        /// </summary>
        private bool ShouldSerializeConstraintsColor() {
            return GanttSheet.ShouldSerializeConstraintsColor();
        }
        
        [Category("Property Changed")]
        [Description("Occurs when the ConstraintsColor property is changed on the control.")]
        public event EventHandler ConstraintsColorChanged {
            add {
                GanttSheet.ConstraintsColorChanged += value;
            }
            remove {
                GanttSheet.ConstraintsColorChanged -= value;
            }
        }
        
        /// <summary>
        /// When this is true, the DrawConstraintLink and HitTestConstraintLink events below are how
        /// callers take over painting and hit testing of links.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Indicates if the user will handle the painting of constraint links.")]
        [Localizable(true)]
        public bool ConstraintsOwnerDraw {
            get {
                return GanttSheet.ConstraintsOwnerDraw;
            }
            set {
                GanttSheet.ConstraintsOwnerDraw = value;
            }
        }
        
        [Category("Property Changed")]
        [Description("Occurs when the ConstraintsOwnerDraw property is changed on the control.")]
        public event EventHandler ConstraintsOwnerDrawChanged {
            add {
                GanttSheet.ConstraintsOwnerDrawChanged += value;
            }
            remove {
                GanttSheet.ConstraintsOwnerDrawChanged -= value;
            }
        }
        
        /// <summary>
        /// Handlers are raised by the sheet while owner draw is on, according to the description
        /// attribute.
        /// </summary>
        [Description("Occurs when the activity sheet draws constraint links in owner draw mode.")]
        [Category("Behavior")]
        public event DrawConstraintLinkEventHandler DrawConstraintLink {
            add {
                GanttSheet.DrawConstraintLink += value;
            }
            remove {
                GanttSheet.DrawConstraintLink -= value;
            }
        }
        
        /// <summary>
        /// This event is the hit-testing counterpart of DrawConstraintLink and is used in the same
        /// owner-draw mode.
        /// </summary>
        [Category("Behavior")]
        [Description("Occurs when the activity sheet does hit testing on constraint links in owner draw mode.")]
        public event HitTestConstraintLinkEventHandler HitTestConstraintLink {
            add {
                GanttSheet.HitTestConstraintLink += value;
            }
            remove {
                GanttSheet.HitTestConstraintLink -= value;
            }
        }
        
        /// <summary>
        /// Turning this off affects only creation of constraints with the mouse. It does not change
        /// constraints that already exist.
        /// </summary>
        [Category("Behavior")]
        [Description("Indicates whether constraints can be created using the mouse.")]
        [DefaultValue(true)]
        public bool CanCreateConstraint {
            get {
                return GanttSheet.CanCreateConstraint;
            }
            set {
                GanttSheet.CanCreateConstraint = value;
            }
        }
        
        [Category("Property Changed")]
        [Description("Occurs when the CanCreateConstraint property is changed on the control.")]
        public event EventHandler CanCreateConstraintChanged {
            add {
                GanttSheet.CanCreateConstraintChanged += value;
            }
            remove {
                GanttSheet.CanCreateConstraintChanged -= value;
            }
        }
        
        /// <summary>
        /// Subscribers are held on the sheet, which raises the event before a mouse-created
        /// constraint is added.
        /// </summary>
        [Description("Event fired before a constraint is created using the mouse.")]
        [Category("Behavior")]
        public event BeforeCreateConstraintEventHandler BeforeCreateConstraint {
            add {
                GanttSheet.BeforeCreateConstraint += value;
            }
            remove {
                GanttSheet.BeforeCreateConstraint -= value;
            }
        }
        
        /// <summary>
        /// There is no DefaultValue attribute here. The Reset and ShouldSerialize methods that
        /// follow give the designer its reset and serialize behavior instead.
        /// </summary>
        [Category("Appearance")]
        [Description("The Cursor used when creating a constraint.")]
        [Browsable(true)]
        public Cursor CreateConstraintCursor {
            get {
                return GanttSheet.CreateConstraintCursor;
            }
            set {
                GanttSheet.CreateConstraintCursor = value;
            }
        }
        
        /// <summary>
        /// The designer finds this method by its name and calls it for the property grid's Reset
        /// command.
        /// </summary>
        private void ResetCreateConstraintCursor() {
            GanttSheet.ResetCreateConstraintCursor();
        }
        
        /// <summary>
        /// Returns the sheet's answer, so the chart and the sheet agree on when the cursor differs
        /// from its default.
        /// </summary>
        private bool ShouldSerializeCreateConstraintCursor() {
            return GanttSheet.ShouldSerializeCreateConstraintCursor();
        }
        
        [Category("Property Changed")]
        [Description("Occurs when the CreateConstraintCursor property is changed on the control.")]
        public event EventHandler CreateConstraintCursorChanged {
            add {
                GanttSheet.CreateConstraintCursorChanged += value;
            }
            remove {
                GanttSheet.CreateConstraintCursorChanged -= value;
            }
        }
        
        /// <summary>
        /// This is a format string whose placeholders are interpreted by the sheet. The chart only
        /// stores and returns it.
        /// </summary>
        [Category("Behavior")]
        [Description("The format of tooltip for constraints.")]
        public string ConstraintToolTip {
            get {
                return GanttSheet.ConstraintToolTip;
            }
            set {
                GanttSheet.ConstraintToolTip = value;
            }
        }
        
        /// <summary>
        /// This method and ResetConstraintToolTip form the name-matched pair the designer uses for
        /// this property.
        /// </summary>
        private bool ShouldSerializeConstraintToolTip() {
            return GanttSheet.ShouldSerializeConstraintToolTip();
        }
        
        private void ResetConstraintToolTip() {
            GanttSheet.ResetConstraintToolTip();
        }
        
        [Category("Property Changed")]
        [Description("Occurs when the ConstraintToolTip property is changed on the control.")]
        public event EventHandler ConstraintToolTipChanged {
            add {
                GanttSheet.ConstraintToolTipChanged += value;
            }
            remove {
                GanttSheet.ConstraintToolTipChanged -= value;
            }
        }
        
        /// <summary>
        /// The false argument is passed through unchanged. The base sheet property needs to return
        /// this object as an ActivitySheet, or the cast in GanttSheet fails.
        /// </summary>
        protected override ScrollGanttSheet CreateScrollGanttSheet() {
            return new ScrollActivitySheet(false);
        }

        /// <summary>
        /// Like the rest of this block, this method forwards to GanttTable without checking its
        /// arguments. Out-of-range indexes and null activities are handled, or rejected, by the
        /// table.
        /// </summary>
        public ILOG.Views.Gantt.Data.IActivity GetActivityAt(int rowIndex) {
            return GanttTable.GetActivityAt(rowIndex);
        }

        /// <summary>
        /// Returns the table's array as it is.
        /// </summary>
        public ILOG.Views.Gantt.Data.IActivity[] GetSelectedActivities() {
            return GanttTable.GetSelectedActivities();
        }

        public ILOG.Views.Gantt.Data.IActivity GetCurrentActivity() {
            return GanttTable.GetCurrentActivity();
        }

        /// <summary>
        /// Returns the table's integer result as it is. The meaning of that integer is defined by
        /// ActivityTable.NewActivity.
        /// </summary>
        public int NewActivity(string id, string name, DateTimeInterval interval) {
            return GanttTable.NewActivity(id, name, interval);
        }
        
        public int GetRowHeight(ILOG.Views.Gantt.Data.IActivity activity) {
            return GanttTable.GetRowHeight(activity);
        }

        public void SetRowHeight(ILOG.Views.Gantt.Data.IActivity activity, int height) {
            GanttTable.SetRowHeight(activity, height);
        }

        /// <summary>
        /// The chart's names differ from the table's here: IsExpanded maps to IsRowExpanded, and
        /// Expand and Collapse map to ExpandRow and CollapseRow.
        /// </summary>
        public bool IsExpanded(ILOG.Views.Gantt.Data.IActivity activity) {
            return GanttTable.IsRowExpanded(activity);
        }

        public void Expand(ILOG.Views.Gantt.Data.IActivity activity) {
            GanttTable.ExpandRow(activity);
        }

        public void Collapse(ILOG.Views.Gantt.Data.IActivity activity) {
            GanttTable.CollapseRow(activity);
        }

        public bool IsRowVisible(ILOG.Views.Gantt.Data.IActivity activity) {
            return GanttTable.IsRowVisible(activity);
        }

        /// <summary>
        /// ExpandAll and CollapseAll take one activity and pass it on unchanged, leaving the scope
        /// of the operation to the table.
        /// </summary>
        public void ExpandAll(ILOG.Views.Gantt.Data.IActivity activity) {
            GanttTable.ExpandAll(activity);
        }

        public void CollapseAll(ILOG.Views.Gantt.Data.IActivity activity) {
            GanttTable.CollapseAll(activity);
        }

        /// <summary>
        /// Indent and outdent map to the table's IndentNode and OutdentNode. These change the
        /// activity's place in the hierarchy, not just how it is displayed.
        /// </summary>
        public void IndentActivity(ILOG.Views.Gantt.Data.IActivity activity) {
            GanttTable.IndentNode(activity);
        }

        public void OutdentActivity(ILOG.Views.Gantt.Data.IActivity activity) {
            GanttTable.OutdentNode(activity);
        }

        /// <summary>
        /// MoveUp and MoveDown on the table do the reordering. This method and MoveActivityDown
        /// only forward the activity.
        /// </summary>
        public void MoveActivityUp(ILOG.Views.Gantt.Data.IActivity activity) {
            GanttTable.MoveUp(activity);
        }

        public void MoveActivityDown(ILOG.Views.Gantt.Data.IActivity activity) {
            GanttTable.MoveDown(activity);
        }
    }
}
