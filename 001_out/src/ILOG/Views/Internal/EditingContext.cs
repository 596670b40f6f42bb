namespace ILOG.Views.Internal
{
  using System;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using System.Windows.Forms.Design;

  /// <summary>
  /// Class providing a TypeDescriptorContext implementation for the GenericValueEditorManager.
  /// </summary>
  ///
  /// <preliminary>This API must be used with caution since it may change in future versions.</preliminary>
  [System.Reflection.Obfuscation(ApplyToMembers=false, StripAfterObfuscation=true, Exclude=true)]
  internal sealed class EditingContext : System.ComponentModel.ITypeDescriptorContext,
    System.IServiceProvider,
    System.Windows.Forms.Design.IWindowsFormsEditorService
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    ///
    /// <remarks>
    /// <para>
    /// <paramref name="provider"/> must provide an implementation of ITypeDescriptorContext service.
    /// </para>
    /// </remarks>
    ///
    /// <param name="provider">The IServiceProvider instance.</param>
    /// <param name="instance">The instance being edited.</param>
    /// <param name="property">The property being edited.</param>
    public EditingContext(IServiceProvider provider, object instance, System.ComponentModel.PropertyDescriptor property)
    {
      serviceProvider = provider;
      this.instance = instance;
      this.property = property;
    }

    ///<summary>
    /// Gets the IContainer that contains the System.ComponentModel.ITypeDescriptorContext.Instance.
    ///</summary>
    ///<returns>
    /// Returns the IContainer that represents the container for the System.ComponentModel.ITypeDescriptorContext.Instance.
    ///</returns>
    System.ComponentModel.IContainer System.ComponentModel.ITypeDescriptorContext.Container
    {
      get
      {
        System.ComponentModel.IContainer container = null;

        if (instance is System.ComponentModel.IComponent)
        {
          System.ComponentModel.IComponent comp = instance as System.ComponentModel.IComponent;
          if (comp.Site != null)
          {
            container = comp.Site.Container;
          }
        }

        return container;
      }
    }


    ///<summary>
    /// Gets the object that is being edited.
    ///</summary>
    ///<returns>
    /// Returns the object that is being edited.
    ///</returns>
    object System.ComponentModel.ITypeDescriptorContext.Instance
    {
      get
      {
        return instance;
      }
    }


    ///
    /// <summary>
    /// Raises the ComponentChanged event.
    /// </summary>
    ///
    void System.ComponentModel.ITypeDescriptorContext.OnComponentChanged()
    {
      System.ComponentModel.Design.IComponentChangeService changeService = GetChangeService();
      if (changeService != null)
        changeService.OnComponentChanged(instance, property, null, null);
    }


    ///
    /// <summary>
    /// Raises the ComponentChanging event.
    /// </summary>
    ///
    /// <returns>
    /// true if this object can be changed; otherwise, false.
    /// </returns>
    ///
    bool System.ComponentModel.ITypeDescriptorContext.OnComponentChanging()
    {
      System.ComponentModel.Design.IComponentChangeService changeService = GetChangeService();
      if (changeService != null)
        changeService.OnComponentChanging(instance, property);
      return true;
    }


    ///
    /// <summary>
    /// Gets the PropertyDescriptor that is associated with the given context item.
    /// </summary>
    ///
    System.ComponentModel.PropertyDescriptor System.ComponentModel.ITypeDescriptorContext.PropertyDescriptor
    {
      get
      {
        return property;
      }
    }


    ///<summary>
    /// Gets the service object of the specified type.
    ///</summary>
    ///<param name="serviceType">An object that specifies the type of service object to get.</param>
    ///<returns>
    /// A service object of type serviceType. -or- null if there is no service object of type serviceType.
    ///</returns>
    object System.IServiceProvider.GetService(System.Type serviceType)
    {
      if (serviceType == typeof(System.ComponentModel.ITypeDescriptorContext) || serviceType == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService))
        return this;

      return serviceProvider.GetService(serviceType);
    }


    ///
    /// <summary>
    /// Closes any previously opened drop-down control area.
    /// </summary>
    ///
    void System.Windows.Forms.Design.IWindowsFormsEditorService.CloseDropDown()
    {
      throw new System.NotSupportedException();
    }

    ///
    /// <summary>
    /// Displays the specified control in a drop-down area below a value field that can be
    /// edited.
    /// </summary>
    ///
    /// <param name="control">The System.Windows.Forms.Control to display.</param>
    void System.Windows.Forms.Design.IWindowsFormsEditorService.DropDownControl(System.Windows.Forms.Control control)
    {
      throw new System.NotSupportedException();
    }


    ///
    /// <summary>
    /// Displays the specified form as a modal dialog box.
    /// </summary>
    ///
    /// <param name="dialog">
    /// A System.Windows.Forms.Form to display that represents the user interface for
    /// editing the value of the property.
    /// </param>
    ///
    /// <returns>
    /// One of the System.Windows.Forms.DialogResult values.
    /// </returns>
    System.Windows.Forms.DialogResult System.Windows.Forms.Design.IWindowsFormsEditorService.ShowDialog(System.Windows.Forms.Form dialog)
    {
      System.Windows.Forms.Design.IUIService uiService = (System.Windows.Forms.Design.IUIService)serviceProvider.GetService(typeof(System.Windows.Forms.Design.IUIService));
      System.Windows.Forms.DialogResult res = System.Windows.Forms.DialogResult.None;

      if (uiService != null)
      {
        res = uiService.ShowDialog(dialog);
      }
      else
      {
        res = dialog.ShowDialog();
      }

      return res;
    }


    ///
    /// <summary>
    /// Returns the IComponentChangeService service instance.
    /// </summary>
    ///
    /// <returns>The IComponentChangeService service instance.</returns>
    ///
    private IComponentChangeService GetChangeService()
    {
      if (changeService == null)
      {
        changeService =
          (System.ComponentModel.Design.IComponentChangeService) serviceProvider.
          GetService(typeof(System.ComponentModel.Design.IComponentChangeService));

      }

      return changeService;
    }


    /// <summary>
    /// The IServiceProvider instance.
    /// </summary>
    private IServiceProvider serviceProvider;

    /// <summary>
    /// The instance being edited.
    /// </summary>
    private object instance;

    /// <summary>
    /// The property being edited.
    /// </summary>
    private System.ComponentModel.PropertyDescriptor property;

    /// <summary>
    /// The construct that provides the IComponentChangeService
    /// interface.
    /// </summary>
    private System.ComponentModel.Design.IComponentChangeService changeService;
  }
}
