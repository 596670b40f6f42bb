using System;
using System.ComponentModel.Design;
using System.Collections;

namespace ILOG.Views.Gantt.Windows.Forms {
#if ! NO_IDE
    #region internal class TimeScaleDesigner : ControlDesigner

    /// <summary>
    /// TimeScaleDesigner associate the TimeScale with it's rows.
    /// </summary>
    internal class TimeScaleDesigner : System.Windows.Forms.Design.ControlDesigner {
        public override System.Collections.ICollection AssociatedComponents {
            get {
                TimeScale associated = this.Control as TimeScale;
                if(associated == null) return base.AssociatedComponents;

                return associated.Rows;
            }
        }
    }
    #endregion

    #region internal class TimeScaleRowCollectionEditor : CollectionEditor

    /// <summary>
    /// Editor for a TimeScaleRowCollection.
    /// </summary>
    internal class TimeScaleRowCollectionEditor : CollectionEditor {
        #region public TimeScaleRowCollectionEditor(Type type)

        /// <summary>
        /// Creates a new TimeScaleRowCollection editor.
        /// </summary>
        /// <param name="type">The type of the collection on which the editor is used.</param>
        public TimeScaleRowCollectionEditor(Type type) : base(type) {}
        #endregion
        
        #region public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)

        /// <summary>
        /// Reimplemented to cancel edition if RowPolicy is not Manual, because in this case the rows are
        /// created internally by TimeScale.
        /// </summary>
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
            TimeScaleRowCollection coll = value as TimeScaleRowCollection;

            if(coll != null && coll.TimeScale != null && coll.TimeScale.RowPolicy != TimeScaleRowPolicy.Manual)
                throw new System.NotSupportedException("Cannot modify rows of a TimeScale if RowPolicy is not Manual.");

            return base.EditValue (context, provider, value);
        }
        #endregion
    }
     
    #endregion

#endif //NO_IDE

}
