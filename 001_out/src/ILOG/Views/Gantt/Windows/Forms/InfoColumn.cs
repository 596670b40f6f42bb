using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ILOG.Views.Internal.Collections;
using ILOG.Views.Gantt.Data;

namespace ILOG.Views.Gantt.Windows.Forms {
    /// <summary>
    /// A table column which displays an image for each row.
    /// </summary>
    public class InfoColumn : ILOG.Views.Windows.Forms.ImageTableColumn {

        private static readonly Image DefaultColumnIcon =
            new Bitmap(typeof(InfoColumn),
                       "Data.Images.info.gif");
        private static readonly Image DefaultInfoIcon =
            new Bitmap(typeof(InfoColumn),
                       "Data.Images.note.gif");
        private static readonly Image DefaultViolatedConstraintIcon =
            new Bitmap(typeof(InfoColumn),
                       "Data.Images.violated.png");
        private static readonly Image DefaultNotAffectedIcon =
            new Bitmap(typeof(InfoColumn),
                       "Data.Images.notaffected.png");
        private static readonly Image DefaultConstraintIcon =
            new Bitmap(typeof(InfoColumn),
                       "Data.Images.constraint.gif");
        private static readonly Image DefaultCompletedIcon =
            new Bitmap(typeof(InfoColumn),
                       "Data.Images.completed.gif");
        private static readonly Image DefaultCalendarIcon =
            new Bitmap(typeof(InfoColumn),
                       "Data.Images.calendar.gif");

        private string _resourceNotAffectedTooltip;
        private string _infoTooltip;
        private string _constraintViolatedTooltip;
        private string _activityNotAffectedTooltip;
        private string _activityCompletedTooltip;
        private string _activityCalendarTooltip;
        private string _activityConstraintTooltip;

        Image _infoIcon = DefaultInfoIcon;
        int _infoIconIndex = -1;
        bool _showInfoIcon = true;

        Image _violatedConstraintIcon = DefaultViolatedConstraintIcon;
        int _violatedConstraintIconIndex = -1;
        bool _showViolatedConstraintIcon = true;

        Image _notAffectedIcon = DefaultNotAffectedIcon;
        int _notAffectedIconIndex = -1;
        bool _showNotAffectedIcon = true;

        Image _constraintIcon = DefaultConstraintIcon;
        int _constraintIconIndex = -1;
        bool _showConstraintIcon = true;

        Image _completedIcon = DefaultCompletedIcon;
        int _completedIconIndex = -1;
        bool _showCompletedIcon = true;

        Image _calendarIcon = DefaultCalendarIcon;
        int _calendarIconIndex = -1;
        bool _showCalendarIcon = true;

        /// <summary>
        /// Constructs an InfoColumn.
        /// </summary>
        public InfoColumn() {
            HeaderImage = DefaultColumnIcon;
            Width = DefaultColumnIcon.Width + 8;
            ShowToolTip = true;
        }

        // Information
        // -----------

        /// <summary>
        /// Gets/sets the image index for an icon shown to indicate that
        /// an activity or resource does have info set.
        /// <para>
        /// The images are grabbed from the image list set on this table
        /// column using the <see cref="ImageListTableColumn.ImageList"/>
        /// property.
        /// </para> 
        /// </summary>
        [Category("Appearance")]
        [Editor("ILOG.Views.Windows.Forms.Design.ImageIndexEditor, " +
                                 "ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, " +
                                 "PublicKeyToken=7906592bc7cc7340",
                typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageIndexConverter))]
        [Description("The image displayed to indicate that an info "+
                     "has been set on an activity or resource.")]
        public int InfoIconIndex {
            get {
                if (ImageList == null) {
                    return -1;
                } else if ( _infoIconIndex >= ImageList.Images.Count ) { 
                    return Math.Max(0, ImageList.Images.Count - 1) ;
                } else { 
                    return _infoIconIndex;
                }                
            }
            set {
                if ( value < 0 ) value = -1 ;
                if (_infoIconIndex != value) {
                    _infoIconIndex = value;
                    if (Table != null && !Table.IsInitializing())
                        Table.InvalidateColumn(this);
                }
            }
        }

        private bool ShouldSerializeInfoIconIndex() {
            return _infoIconIndex != -1 ;
        }
    
        private void ResetInfoIconIndex() {
            InfoIconIndex = -1 ;
        }

        /// <summary>
        /// Gets/sets the image shown to indicate that an activity or resource
        /// does have info set.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility
            (DesignerSerializationVisibility.Hidden)]
        public Image InfoIcon {
            get {
                if (ImageList != null && _infoIconIndex != -1
                    && InfoIconIndex < ImageList.Images.Count) {
                    return ImageList.Images[InfoIconIndex];
                } else { 
                    return _infoIcon;
                }                
            }
            set {
                _infoIcon = value != null ? value : DefaultInfoIcon;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }

        /// <summary>
        /// Gets/sets whether to show an icon when an activity or resource
        /// does have info set.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Indicates if an image showing that a resource "+
                     "or a reservation has information should be displayed.")]
        public bool ShowInfoIcon {
            get {
                return _showInfoIcon;
            }
            set {
                _showInfoIcon = value;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }

        // Completed
        // ---------

        /// <summary>
        /// Gets/sets the image index for an icon shown to indicate that
        /// an activity is completed.
        /// <para>
        /// The images are grabbed from the image list set on this table
        /// column using the <see cref="ImageListTableColumn.ImageList"/>
        /// property.
        /// </para> 
        /// </summary>
        [Category("Appearance")]
        [Editor("ILOG.Views.Windows.Forms.Design.ImageIndexEditor, " +
                                 "ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, " +
                                 "PublicKeyToken=7906592bc7cc7340",
                typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageIndexConverter))]
        [Description("The image displayed to indicate that an activity "+
                     "is completed")]
        public int CompletedIconIndex {
            get {
                if (ImageList == null) {
                    return -1;
                } else if ( _completedIconIndex >= ImageList.Images.Count ) { 
                    return Math.Max(0, ImageList.Images.Count - 1) ;
                } else { 
                    return _completedIconIndex;
                }                
            }
            set {
                if ( value < 0 ) value = -1 ;
                if (_completedIconIndex != value) {
                    _completedIconIndex = value;
                    if (Table != null && !Table.IsInitializing())
                        Table.InvalidateColumn(this);
                }
            }
        }

        private bool ShouldSerializeCompletedIconIndex() {
            return _completedIconIndex != -1 ;
        }
    
        private void ResetCompletedIconIndex() {
            CompletedIconIndex = -1 ;
        }

        /// <summary>
        /// Gets/sets the image shown to indicate that an activity
        /// is completed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility
            (DesignerSerializationVisibility.Hidden)]
        public Image CompletedIcon {
            get {
                if (ImageList != null && _completedIconIndex != -1
                    && CompletedIconIndex < ImageList.Images.Count) {
                    return ImageList.Images[CompletedIconIndex];
                } else { 
                    return _completedIcon;
                }                
            }
            set {
                _completedIcon = value != null ? value : DefaultCompletedIcon;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }

        /// <summary>
        /// Gets/sets whether to show an icon when an activity is completed
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Indicates if an image showing that " +
                     "an activity is completed should be displayed.")]
        public bool ShowCompletedIcon {
            get {
                return _showCompletedIcon;
            }
            set {
                _showCompletedIcon = value;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }
        // Activity calendar
        // -----------------

        /// <summary>
        /// Gets/sets the image index for an icon shown to indicate that
        /// an activity has a calendar
        /// <para>
        /// The images are grabbed from the image list set on this table
        /// column using the <see cref="ImageListTableColumn.ImageList"/>
        /// property.
        /// </para> 
        /// </summary>
        [Category("Appearance")]
        [Editor("ILOG.Views.Windows.Forms.Design.ImageIndexEditor, " +
                                 "ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, " +
                                 "PublicKeyToken=7906592bc7cc7340",
                typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageIndexConverter))]
        [Description("The image displayed to indicate that an activity "+
                     "has a calendar")]
        public int ActivityCalendarIconIndex {
            get {
                if (ImageList == null) {
                    return -1;
                } else if ( _calendarIconIndex >= ImageList.Images.Count ) { 
                    return Math.Max(0, ImageList.Images.Count - 1) ;
                } else { 
                    return _calendarIconIndex;
                }                
            }
            set {
                if ( value < 0 ) value = -1 ;
                if (_calendarIconIndex != value) {
                    _calendarIconIndex = value;
                    if (Table != null && !Table.IsInitializing())
                        Table.InvalidateColumn(this);
                }
            }
        }

        private bool ShouldSerializeActivityCalendarIconIndex() {
            return _calendarIconIndex != -1 ;
        }
    
        private void ResetActivityCalendarIconIndex() {
            ActivityCalendarIconIndex = -1 ;
        }

        /// <summary>
        /// Gets/sets the image shown to indicate that an activity
        /// has a calendar
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility
            (DesignerSerializationVisibility.Hidden)]
        public Image ActivityCalendarIcon {
            get {
                if (ImageList != null && _calendarIconIndex != -1
                    && ActivityCalendarIconIndex < ImageList.Images.Count) {
                    return ImageList.Images[ActivityCalendarIconIndex];
                } else { 
                    return _calendarIcon;
                }                
            }
            set {
                _calendarIcon = value != null ? value : DefaultCalendarIcon;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }

        /// <summary>
        /// Gets/sets whether to show an icon when an activity
        /// has a calendar
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Indicates if an image showing that " +
                     "an activity has a calendar should be displayed.")]
        public bool ShowActivityCalendarIcon {
            get {
                return _showCalendarIcon;
            }
            set {
                _showCalendarIcon = value;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }

        // activity constraint
        // -------------------

        /// <summary>
        /// Gets/sets the image index for an icon shown to indicate that
        /// an activity has a constraint
        /// <para>
        /// The images are grabbed from the image list set on this table
        /// column using the <see cref="ImageListTableColumn.ImageList"/>
        /// property.
        /// </para> 
        /// </summary>
        [Category("Appearance")]
        [Editor("ILOG.Views.Windows.Forms.Design.ImageIndexEditor, " +
                                 "ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, " +
                                 "PublicKeyToken=7906592bc7cc7340",
                typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageIndexConverter))]
        [Description("The image displayed to indicate that an activity "+
                     "has a constraint")]
        public int ActivityConstraintIconIndex {
            get {
                if (ImageList == null) {
                    return -1;
                } else if ( _constraintIconIndex >= ImageList.Images.Count ) { 
                    return Math.Max(0, ImageList.Images.Count - 1) ;
                } else { 
                    return _constraintIconIndex;
                }                
            }
            set {
                if ( value < 0 ) value = -1 ;
                if (_constraintIconIndex != value) {
                    _constraintIconIndex = value;
                    if (Table != null && !Table.IsInitializing())
                        Table.InvalidateColumn(this);
                }
            }
        }

        private bool ShouldSerializeActivityConstraintIconIndex() {
            return _constraintIconIndex != -1 ;
        }
    
        private void ResetActivityConstraintIconIndex() {
            ActivityConstraintIconIndex = -1 ;
        }

        /// <summary>
        /// Gets/sets the image shown to indicate that an activity
        /// has a constraint
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility
            (DesignerSerializationVisibility.Hidden)]
        public Image ActivityConstraintIcon {
            get {
                if (ImageList != null && _constraintIconIndex != -1
                    && ActivityConstraintIconIndex < ImageList.Images.Count) {
                    return ImageList.Images[ActivityConstraintIconIndex];
                } else { 
                    return _constraintIcon;
                }                
            }
            set {
                _constraintIcon = value != null ? value : DefaultConstraintIcon;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }

        /// <summary>
        /// Gets/sets whether to show an icon when an activity
        /// has a constraint
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Indicates if an image showing that " +
                     "an activity has a constraint should be displayed.")]
        public bool ShowActivityConstraintIcon {
            get {
                return _showConstraintIcon;
            }
            set {
                _showConstraintIcon = value;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }

        // ViolatedConstraint
        // ------------------

        /// <summary>
        /// Gets/sets the image index for an icon shown to indicate that
        /// a constraint is being violated on an activity.
        /// <para>
        /// The images are grabbed from the image list set on this table
        /// column using the <see cref="ImageListTableColumn.ImageList"/>
        /// property.
        /// </para> 
        /// </summary>
        [Category("Appearance")]
        [Editor("ILOG.Views.Windows.Forms.Design.ImageIndexEditor, " +
                                 "ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, " +
                                 "PublicKeyToken=7906592bc7cc7340",
                typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageIndexConverter))]
        [Description("The image displayed to indicate that a constraint " +
                     "is being violated on an activity.")]
        public int ViolatedConstraintIconIndex {
            get {
                if (ImageList == null) {
                    return -1;
                } else if ( _violatedConstraintIconIndex >= ImageList.Images.Count ) { 
                    return Math.Max(0, ImageList.Images.Count - 1) ;
                } else { 
                    return _violatedConstraintIconIndex;
                }                
            }
            set {
                if ( value < 0 ) value = -1 ;
                if (_violatedConstraintIconIndex != value) {
                    _violatedConstraintIconIndex = value;
                    if (Table != null && !Table.IsInitializing())
                        Table.InvalidateColumn(this);
                }
            }
        }

        private bool ShouldSerializeViolatedConstraintIconIndex() {
            return _violatedConstraintIconIndex != -1 ;
        }
    
        private void ResetViolatedConstraintIconIndex() {
            ViolatedConstraintIconIndex = -1 ;
        }

        /// <summary>
        /// Gets/sets the image shown to indicate that a constraint is being
        /// violated on an activity.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility
            (DesignerSerializationVisibility.Hidden)]
        public Image ViolatedConstraintIcon {
            get {
                if (ImageList != null && _violatedConstraintIconIndex != -1
                    && ViolatedConstraintIconIndex < ImageList.Images.Count) {
                    return ImageList.Images[ViolatedConstraintIconIndex];
                } else { 
                    return _violatedConstraintIcon;
                }                
            }
            set {
                _violatedConstraintIcon = value != null ?
                    value : DefaultViolatedConstraintIcon;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }

        /// <summary>
        /// Gets/sets whether to show an icon when an activity has
        /// unsatisfied constraints.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Indicates if an image showing violated constraints "+
                     "should be displayed.")]
        public bool ShowViolatedConstraintIcon {
            get {
                return _showViolatedConstraintIcon;
            }
            set {
                _showViolatedConstraintIcon = value;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }

        // Not affected
        // ------------

        /// <summary>
        /// Gets/sets the image index for an icon shown to indicate that
        /// a resource is not affected to an activity.
        /// <para>
        /// The images are grabbed from the image list set on this table
        /// column using the <see cref="ImageListTableColumn.ImageList"/>
        /// property.
        /// </para> 
        /// </summary>
        [Category("Appearance")]
        [Editor("ILOG.Views.Windows.Forms.Design.ImageIndexEditor, " +
                                 "ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, " +
                                 "PublicKeyToken=7906592bc7cc7340",
                typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ImageIndexConverter))]
        [Description("The image displayed to indicate that a resource "+
                     "has no reservation.")]
        public int NotAffectedIconIndex {
            get {
                if (ImageList == null) {
                    return -1;
                } else if ( _notAffectedIconIndex >= ImageList.Images.Count ) { 
                    return Math.Max(0, ImageList.Images.Count - 1) ;
                } else { 
                    return _notAffectedIconIndex;
                }                
            }
            set {
                if ( value < 0 ) value = -1 ;
                if (_notAffectedIconIndex != value) {
                    _notAffectedIconIndex = value;
                    if (Table != null && !Table.IsInitializing())
                        Table.InvalidateColumn(this);
                }
            }
        }

        private bool ShouldSerializeNotAffectedIconIndex() {
            return _notAffectedIconIndex != -1 ;
        }
    
        private void ResetNotAffectedIconIndex() {
            NotAffectedIconIndex = -1 ;
        }

        /// <summary>
        /// Gets/sets the image shown to indicate that a resource is not
        /// affected to any activity.
        /// <para>
        /// The images are grabbed from the image list set on this table
        /// column using the <see cref="ImageListTableColumn.ImageList"/>
        /// property.
        /// </para> 
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility
            (DesignerSerializationVisibility.Hidden)]
        public Image NotAffectedIcon {
            get {
                if (ImageList != null && _notAffectedIconIndex != -1
                    && NotAffectedIconIndex < ImageList.Images.Count) {
                    return ImageList.Images[NotAffectedIconIndex];
                } else { 
                    return _notAffectedIcon;
                }                
            }
            set {
                _notAffectedIcon = value != null ? value : DefaultNotAffectedIcon;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }

        /// <summary>
        /// Gets/sets whether to show an icon when a resource is not
        /// affected to any activity.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Indicates if an image showing that a resource "+
                     "is not affected to any task should be displayed.")]
        public bool ShowNotAffectedIcon {
            get {
                return _showNotAffectedIcon;
            }
            set {
                _showNotAffectedIcon = value;
                if (Table != null && !Table.IsInitializing())
                    Table.InvalidateColumn(this);
            }
        }

        // ILOG.Views.Windows.Forms internals
        // ------------------

        /// <summary>
        /// Gets the activity image.
        /// </summary>
        protected virtual Image[] GetActivityImages(IActivity activity) {
            List<Image> images = new List<Image>();
            // Add constraint issues.
            if (activity is SchedulingActivity) {
                SchedulingActivity schedAct = activity as SchedulingActivity;
                if ( ShowActivityConstraintIcon &&
                    schedAct.Constraint != ActivityConstraintType.AsLateAsPossible &&
                    schedAct.Constraint != ActivityConstraintType.Default ) {
                    images.Add(this.ActivityConstraintIcon);
                }
                if (ShowActivityCalendarIcon && schedAct.Calendar != null) {
                    images.Add(this.ActivityCalendarIcon);
                }
            }
            // Checks the completed issues.
            if (ShowCompletedIcon && activity.WorkComplete >= 1) {
                images.Add(this.CompletedIcon);
            }
            // Checks the constraint issues.
            if (ShowViolatedConstraintIcon &&
                GanttModelUtil.GetViolatedConstraints(activity).Length != 0) {
                images.Add(ViolatedConstraintIcon);
            }
            // Checks if a task is affected to a resource.
            if (ShowNotAffectedIcon &&
                activity.Duration != TimeSpan.Zero &&
                activity.ChildActivities.Count == 0 &&
                activity.Reservations.Count == 0) {
                images.Add(NotAffectedIcon);
            }
            // Checks the set info issues (note that).
            if (ShowInfoIcon) {
                string info = activity.Info;
                if (! string.IsNullOrEmpty(info)) {
                    images.Add(InfoIcon);
                }
            }
            return images.ToArray();
        }

        /// <summary>
        /// Gets the resource image.
        /// </summary>
        protected virtual Image[] GetResourceImages(IResource resource) {
            List<Image> images = new List<Image>();
            // Checks if a resource is affected to a task.
            if (ShowNotAffectedIcon && resource.Reservations.Count == 0) {
                images.Add(NotAffectedIcon);
            }
            // Checks the set info issues (note that).
            if (ShowInfoIcon) {
                string info = resource.Info;
                if (! string.IsNullOrEmpty(info)) {
                    images.Add(InfoIcon);
                }
            }
            return images.ToArray();
        }

        /// <summary>
        /// Gets a list of images that should be displayed in a row.
        /// </summary>
        protected override Image[] GetImages(int rowIndex) {
            object value = Table.GetValueAt(rowIndex);
            if (value is IActivity) {
                return GetActivityImages(value as IActivity);
            }
            if (value is IResource) {
                return GetResourceImages(value as IResource);
            }
            return null;
        }

        /// <summary>
        /// Invoked when some rows have changed.
        /// </summary>
        /// <param name="nodes"> the nodes which have changed.</param>
        /// <param name="indexes">the node indexes.</param>
        /// <param name="property">the property which has changed.</param>
        protected internal override void RowsChanged(object[] nodes,
                                                     Int32[] indexes,
                                                     string property) {
            // We simply invalidate all in other cases.
            if (nodes == null || nodes.Length > 10) {
                Table.InvalidateColumn(this);
                return;
            }
            for (int i = 0; i < nodes.Length; ++i) {
                object node = nodes[i];
                // An single activity is changed.
                if (node is IActivity) {
                    IActivity activity = (IActivity) node;
                    HashSet constraintActivities = new HashSet();
                    // The constraint may be changed after an activity move,
                    // checks the end activities of its constraints.
                    foreach (IConstraint constraint in activity.FromConstraints) {
                        constraintActivities.Add(constraint.ToActivity);
                    }
                    foreach (IConstraint constraint in activity.ToConstraints) {
                        constraintActivities.Add(constraint.FromActivity);
                    }
                    if (constraintActivities.Count != 0) {
                        int columnIndex = Table.Columns.IndexOf(this);
                        foreach (IActivity linkedActivity in constraintActivities) {
                            int rowIndex = Table.IndexOfRow(linkedActivity);
                            if (rowIndex != -1) {
                                Table.InvalidateCell(rowIndex, columnIndex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns <code>true</code> if a given property should invalidate
        /// the column display.
        /// </summary>
        /// <param name="property">the property.</param>
        protected internal override bool ShouldInvalidateColumn(string property) {
            return true;
        }

        /// <summary>
        /// Returns <code>true</code> if this column should show a tooltip for
        /// a given row index.
        /// </summary>
        /// <param name="rowIndex">the row index.</param>
        /// <param name="p">the current point.</param>
        /// <returns>true if shows a tooltip, false if not.</returns>
        public override bool ShouldShowToolTip(int rowIndex, Point p) {
            return true;
        }

        /// <summary>
        /// Returns the tooltip for the given row value and the image.
        /// </summary>
        protected virtual String GetToolTipValue(object value, Image image) {
            if (value is IActivity) {
                return GetActivityToolTip(value as IActivity, image);
            }
            if (value is IResource) {
                return GetResourceToolTip(value as IResource, image);
            }
            return string.Empty;
        }

        private String GetActivityToolTip(IActivity activity, Image image) {
            if (image == InfoIcon) {
                string info = activity.Info;
                if (info.Length > 70) {
                    info = info.Substring(0, 70);
                    info = info + "...";
                }
                return NoteToolTip + info;
            }
            if (image == ViolatedConstraintIcon) {
                return ConstraintViolatedToolTip;
            }
            if (image == NotAffectedIcon) {
                return ActivityNotAffectedToolTip;
            }
            if (image == ActivityConstraintIcon) {
                return String.Format(
                    ActivityConstraintToolTip,
                    SchedulingActivity.GetActivityConstraintTypeDisplayName(((
                          SchedulingActivity) activity).Constraint),
                    (
                     (SchedulingActivity) activity).ConstraintDate.ToShortDateString());
            }
            if (image == ActivityCalendarIcon) {
                return String.Format(ActivityCalendarToolTip,
                                                     (
                                                      (SchedulingActivity) activity)
                                                         .Calendar.CalendarName);
            }
            if (image == CompletedIcon) {
                return String.Format(CompletedToolTip,
                    activity.EndTime.ToShortDateString());
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets/sets the tooltip which displayed when a resource is not affected
        /// to any activity.
        /// </summary>
        [Description("The tooltip used when a resource is not affected " +
                     "to any activity.")]
        [Category("Behavior")]
        [Browsable(true)]
        [Localizable(true)]
        public string ResourceNotAffectedToolTip {
            get {
                return _resourceNotAffectedTooltip
                    ?? GanttResourceManager.GetString(GanttResourceManager
                                         .ResourceNotAffectedIconToolTip);
            }
            set {
                _resourceNotAffectedTooltip = value;
            }
        }

        private void ResetResourceNotAffectedToolTip() {
            ResourceNotAffectedToolTip = null;
        }

        private bool ShouldSerializeResourceNotAffectedToolTip() {
            return _resourceNotAffectedTooltip != null ;
        }

        /// <summary>
        /// Gets/sets the tooltip which displayed when an info is set on an
        /// activity or resource.
        /// </summary>
        [Description("The tooltip used to display a note on activity or resource")]
        [Category("Behavior")]
        [Browsable(true)]
        [Localizable(true)]
        public string NoteToolTip {
            get {
                return _infoTooltip
                    ?? GanttResourceManager.GetString(GanttResourceManager
                                         .ResourceInfoIconToolTip);
            }
            set {
                _infoTooltip = value;
            }
        }

        private void ResetNoteToolTip() {
            NoteToolTip = null;
        }

        private bool ShouldSerializeNoteToolTip() {
            return _infoTooltip != null ;
        }

        /// <summary>
        /// Gets/sets the tooltip which displayed when a constraint
        /// is violated on an activity.
        /// </summary>
        [Description("The tooltip used when a constraint is violated on an activity")]
        [Category("Behavior")]
        [Browsable(true)]
        [Localizable(true)]
        public string ConstraintViolatedToolTip {
            get {
                return _constraintViolatedTooltip
                    ?? GanttResourceManager.GetString(GanttResourceManager
                                         .ActivityViolatedConstraintIconToolTip);
            }
            set {
                _constraintViolatedTooltip = value;
            }
        }

        private void ResetConstraintViolatedToolTip() {
            ConstraintViolatedToolTip = null;
        }

        private bool ShouldSerializeConstraintViolatedToolTip() {
            return _constraintViolatedTooltip != null ;
        }

        /// <summary>
        /// Gets/sets the tooltip which displayed when an activity
        /// is not affected to any resource.
        /// </summary>
        [Description("The tooltip used when no resource is affected to an activity")]
        [Category("Behavior")]
        [Browsable(true)]
        [Localizable(true)]
        public string ActivityNotAffectedToolTip {
            get {
                return _activityNotAffectedTooltip
                    ?? GanttResourceManager.GetString(GanttResourceManager
                                         .ActivityNotAffectedIconToolTip);
            }
            set {
                _activityNotAffectedTooltip = value;
            }
        }

        private void ResetActivityNotAffectedToolTip() {
            ActivityNotAffectedToolTip = null;
        }

        private bool ShouldSerializeActivityNotAffectedToolTip() {
            return _activityNotAffectedTooltip != null ;
        }

        /// <summary>
        /// Gets/sets the tooltip used when an activity is completed
        /// </summary>
        [Description("The tooltip used when an activity is completed")]
        [Category("Behavior")]
        [Browsable(true)]
        [Localizable(true)]
        public string CompletedToolTip {
            get {
                return _activityCompletedTooltip
                    ?? GanttResourceManager.GetString(GanttResourceManager
                                         .ActivityCompletedToolTip);
            }
            set {
                _activityCompletedTooltip = value;
            }
        }

        private void ResetCompletedToolTip() {
            CompletedToolTip = null;
        }

        private bool ShouldSerializeCompletedToolTip() {
            return _activityCompletedTooltip != null ;
        }


        /// <summary>
        /// Gets/sets the tooltip used for the activity calendar icon.
        /// </summary>
        [Description("The tooltip used when an activity has a calendar")]
        [Category("Behavior")]
        [Browsable(true)]
        [Localizable(true)]
        public string ActivityCalendarToolTip {
            get {
                return _activityCalendarTooltip
                    ?? GanttResourceManager.GetString(GanttResourceManager
                                         .ActivityCalendarToolTip);
            }
            set {
                _activityCalendarTooltip = value;
            }
        }

        private void ResetActivityCalendarToolTip() {
            ActivityCalendarToolTip = null;
        }

        private bool ShouldSerializeActivityCalendarToolTip() {
            return _activityCalendarTooltip != null ;
        }

        /// <summary>
        /// Gets/sets the tooltip used for the activity constraint icon.
        /// </summary>
        [Description("The tooltip used when an activity has a constraint")]
        [Category("Behavior")]
        [Browsable(true)]
        [Localizable(true)]
        public string ActivityConstraintToolTip {
            get {
                return _activityConstraintTooltip
                    ?? GanttResourceManager.GetString(GanttResourceManager
                                         .ActivityConstraintToolTip);
            }
            set {
                _activityConstraintTooltip = value;
            }
        }

        private void ResetActivityConstraintToolTip() {
            ActivityConstraintToolTip = null;
        }

        private bool ShouldSerializeActivityConstraintToolTip() {
            return _activityConstraintTooltip != null ;
        }

        private String GetResourceToolTip(IResource resource, Image image) {
            if (image == InfoIcon) {
                string info = resource.Info;
                if (info.Length > 70) {
                    info = info.Substring(0, 70);
                    info = info + "...";
                }
                return NoteToolTip + info;
            }
            if (image == NotAffectedIcon) {
                return ResourceNotAffectedToolTip;
            }
            return string.Empty;
        }

        /// <summary>
        /// Overridden to return the value tooltip for a given row
        /// or <code>null</code> if there is no value for the row.
        /// </summary>
        public override String GetToolTipValue(int rowIndex, Point p) {
            Image image = PointToImage(rowIndex, p);
            if (image != null) {
                object value = Table.GetValueAt(rowIndex);
                return GetToolTipValue(value, image);
            }
            return string.Empty;
        }
    }
}
