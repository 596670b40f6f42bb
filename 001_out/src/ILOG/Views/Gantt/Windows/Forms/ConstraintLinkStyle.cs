/*
 * Constraint link styles with None as zero; the design-time editor is found through an
 * assembly-qualified type name string, so that assembly must resolve at design time.
 */
namespace ILOG.Views.Gantt.Windows.Forms
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;

    [Editor("ILOG.Views.Gantt.Windows.Forms.Design.ConstraintLinkStyleEditor, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(UITypeEditor))]
    public enum ConstraintLinkStyle
    {
        None,
        Direct,
        Horizontal
    }
}
