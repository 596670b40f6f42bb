namespace ILOG.Windows.Forms
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Reflection;
  using System.Runtime.InteropServices;
  using System.Security.Permissions;

  /// <summary>
  /// Class for forms that are displayed as drop-down.
  /// </summary>
  ///
  /// <remarks>
  /// This class simplifies the use of a form as a drop-down by providing a
  /// Component property. can be used like the Component property in
  /// System.Windows.Forms.Design.IWindowsFormsEditorService.
  /// </remarks>
  ///
  /// <see cref="System.Windows.Forms.Design.IWindowsFormsEditorService">IWindowsFormsEditorService</see>
  ///
  [System.Reflection.Obfuscation(ApplyToMembers=false, StripAfterObfuscation=true, Exclude=true)]
  [UIPermission(SecurityAction.Assert, Unrestricted=true)]
  internal class DropDownForm: Form
  {
    [DllImport("user32.dll", CharSet=CharSet.Auto)]
      public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
    private const int WS_BORDER = 0x00800000;
    private const uint WS_POPUP = 0x80000000;
    private const int WS_EX_TOOLWINDOW = 0x00000080;
    private const int CS_SAVEBITS = 0x0800;
    private const int WM_ACTIVATE = 0x0006;
    private const int WA_INACTIVE = 0;
    private const int GWL_HWNDPARENT = -8;

    /// <summary>
    /// Modify the CreateParams property to get the correct style for a "real" drop-down.
    /// </summary>
    protected override CreateParams CreateParams
    {
      get
      {
        CreateParams parms = base.CreateParams;

        parms.Style |= WS_BORDER; // The drop-down will have a border
        parms.Style |= unchecked((int)WS_POPUP); // The window is borderless. (Not entirely necessary since WS_BORDER overrides
                                                 // the Form's settings, but it's nice to explicitly define them both.)
        parms.ExStyle |= WS_EX_TOOLWINDOW; // Don't give the drop-down a "real" taskbar window
        parms.ClassStyle |= CS_SAVEBITS; // Save the form area the drop-down covers in a bitmap, and use it
                                         // to repaint those areas when the drop-down is closed.

        // Set the parent to what the caller specifies, if any
        if (genericValueEditor != null)
          parms.Parent = genericValueEditor.Handle;

        return parms;
      }
    }

    /// <summary>
    /// Gets or sets the Control being hosted in the drop-down window.
    /// </summary>
    ///
    /// <remarks>
    /// Do not call this method directly; only call it through
    /// System.Windows.Forms.Design.IWindowsFormsEditorService.DropDownControl.
    /// </remarks>
    ///
    /// <see cref="System.Windows.Forms.Design.IWindowsFormsEditorService">IWindowsFormsEditorService</see>
    ///
    public Control Component
    {
      get
      {
        return hostedControl;
      }
      set
      {
        // Unhook handler from existing control, if any
        if (hostedControl != null)
        {
          hostedControl.Visible = false;
          this.Controls.Remove(hostedControl);
          // Unhooks the old control so it no longer resizes this form.
          hostedControl.SizeChanged -= sizeChangeHandler;
        }

        // Store new control
        hostedControl = value;

        // Hook up new control, if any
        if (value != null)
        {
          value.Visible = true;
          // The hosted control is already stored, so this goes through SetBoundsCore. A 200x150
          // control gives a 202x152 form.
          this.Size = new Size(value.Size.Width + 2,
            value.Size.Height + 2);

          this.Controls.Add(value);
          // Created once and reused, so the same delegate is added and removed.
          if (sizeChangeHandler == null)
          { sizeChangeHandler = new System.EventHandler(this.SizeChangeHandler); }
          value.SizeChanged += sizeChangeHandler;
        }
      } //set
    } // Component

    /// <summary>
    /// Gets or sets the drop down generic value editor.
    /// All the events from this context will be repercuted
    /// to the editedContext.
    /// </summary>
    public Control DropDownControl
    {
      get { return genericValueEditor; }
      set
      {
        // Unhooks the previous editor before it is replaced.
        if (genericValueEditor != null)
          genericValueEditor.SystemColorsChanged -= colorChangeHandler;

        genericValueEditor = value;

        if (value != null)
        {
          if (colorChangeHandler == null)
            colorChangeHandler = new EventHandler(SystemColorsChangeHandler);
          value.SystemColorsChanged += colorChangeHandler;
          // Recreates the handle so CreateParams picks up the new editor handle as parent.
          this.RecreateHandle();
        }
      }
    }


    /// <summary>
    /// Modified to allow fixed-size form (no margins).
    /// </summary>
    ///
    /// <remarks>
    /// When .Size is set, .Height and .Width keep a 2-pixel margin around the hosted control.
    /// </remarks>
    ///
    /// <param name="x">x co-ordinate of form</param>
    /// <param name="y">y co-ordinate of form</param>
    /// <param name="width">form width</param>
    /// <param name="height">form height</param>
    /// <param name="specified">bounds specified</param>
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {

      if (hostedControl == null)
      {
        base.SetBoundsCore(x, y, width, height, specified);
        return;
      }

      // One pixel of border on each side. A form 102 wide and 52 high sizes the control to 100 by
      // 50.
      int boxHeight = height - 2;
      int boxWidth = width - 2;

      // Keeps an empty ListBox at least one item high when the height requested leaves no room.
      if ((hostedControl is ListBox) && ((ListBox)hostedControl).Items.Count == 0 && boxHeight <= 0)
        boxHeight = ((ListBox)hostedControl).ItemHeight;

      hostedControl.SetBounds(0, 0, boxWidth, boxHeight, specified);

      // The form follows the size the control actually took, which may differ from the size
      // requested.
      base.SetBoundsCore(x, y, hostedControl.Width + 2,
        hostedControl.Height + 2, specified);
    }


    /// <summary>
    /// Handle the WM_ACTIVATE event
    /// </summary>
    /// <param name="m">a pointer of the message</param>
    protected override void WndProc(ref Message m)
    {
      // Low word of wParam is the activation state. When this visible drop-down loses activation
      // to a window outside its own owner chain, it hides and swallows the message; when the newly
      // active window is owned by it, the drop-down stays open.
      if (m.Msg == WM_ACTIVATE && ((int)m.WParam & 0x0000ffff) == WA_INACTIVE && this.Visible
        && !isDescendant(m.LParam, this.Handle))
      {
        this.Visible = false;
        // A zero lParam means no window handle was given for the window being activated. In that
        // case the ToolStripDropDown hosting the editor is also closed, so both popups go away
        // together.
        if (genericValueEditor != null && m.LParam == IntPtr.Zero &&
          (genericValueEditor.TopLevelControl is ToolStripDropDown))
          ((ToolStripDropDown)genericValueEditor.TopLevelControl).Close();
      }
      else
        base.WndProc(ref m);
    }


    /// <summary>
    /// This event handler gets called any time the hostedControl changes its size.
    /// This handler is used to resize the drop-down to always fit the control.
    /// </summary>
    /// <param name="sender">The control.</param>
    /// <param name="args">event arguments</param>
    private void SizeChangeHandler(object sender, EventArgs args)
    {
      if (sender == hostedControl)
      {
        int width = hostedControl.Size.Width+2;
        int height = hostedControl.Size.Height+2;
        int x = Location.X, y = Location.Y;
        BoundsSpecified spec = BoundsSpecified.Size;
        // Unless the layout is right-to-left, the form's right edge is aligned with the editor's
        // right edge. With the parent's origin at screen x 300, Right 250 and width 102, x is 448.
        // Right-to-left only changes the size. This path needs the editor and its Parent to be
        // set.
        if (hostedControl.RightToLeft != RightToLeft.Yes)
        {
          spec = BoundsSpecified.All;
          Point p = genericValueEditor.Parent.PointToScreen(new Point(0, 0));
          x = p.X + genericValueEditor.Right - width;
        }
        this.SetBounds(x, y, width, height, spec);
      }
    }


    /// <summary>
    /// This event handler gets called any time the color changes.
    /// This handler is used to update the drop-down color to turn
    /// the same as the generic value editor.
    /// </summary>
    /// <param name="sender">The control.</param>
    /// <param name="args">event arguments</param>
    private void SystemColorsChangeHandler(object sender, EventArgs args)
    {
      // Only color changes from the current editor are passed on.
      if (sender == genericValueEditor)
        this.OnSystemColorsChanged(args);
    }


    /// <summary>
    /// Method returning whether or not handle1 is a descendant of handle2.
    /// </summary>
    /// <returns>Whether or not handle1 is a descendant of handle2</returns>
    /// <param name="handle1">First handle of window to check.</param>
    /// <param name="handle2">Second handle of window to check.</param>
    private bool isDescendant(IntPtr handle1, IntPtr handle2)
    {
      // Walks the owner chain recursively until it finds handle2 or reaches a zero handle, which
      // returns false.
      IntPtr parent = (IntPtr)GetWindowLong(handle1, GWL_HWNDPARENT);
      if (parent == handle2)
        return true;
      else if (parent != IntPtr.Zero)
        return isDescendant(parent, handle2);
      return false;
    }


    //Custom properties/methods

    Control genericValueEditor; //parent/editor
    Control hostedControl; //child
    EventHandler sizeChangeHandler;
    EventHandler colorChangeHandler;
  }
}
