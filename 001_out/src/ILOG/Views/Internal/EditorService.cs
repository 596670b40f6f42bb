using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace ILOG.Views.Internal {

    /// <summary>
    /// Implements a service object that can be shared between 
    /// other pieces of code.
    /// </summary>
    internal class EditorService : IWindowsFormsEditorService,  ITypeDescriptorContext, 
        IServiceProvider {
        #region public static object EditValue(IServiceProvider serviceProvider, IComponent component, string property)

        public static object EditValue(IServiceProvider serviceProvider, IComponent component, string property) {
            // Check arguments.
            PropertyDescriptor prop = TypeDescriptor.GetProperties(component)[property];
            if (prop == null) {
                throw new System.MissingMemberException();
            }

            EditorService svc = new EditorService(serviceProvider, component, prop);
            UITypeEditor editor = prop.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
            Object oldValue = prop.GetValue(component);
            Object newValue = editor.EditValue(svc, svc, oldValue);
            if (newValue != oldValue) {
                try {
                    prop.SetValue(component, newValue);
                }
                catch (CheckoutException) {
                    // Don't care!
                }
            }
            return newValue;
        }
        #endregion

        #region internal EditorService(IServiceProvider serviceProvider, IComponent component, PropertyDescriptor prop)


        internal EditorService(IServiceProvider serviceProvider, IComponent component, PropertyDescriptor prop) {
            _serviceProvider = serviceProvider;
            _component = component;
            _targetProperty = prop;
        }
        #endregion


        #region ITypeDescriptorContext implementation

        /// <summary>
        /// Get the IContainer that owns the component corresponding to
        /// this descriptor.
        /// </summary>
        IContainer ITypeDescriptorContext.Container {
            get {
                IDesignerHost host = (IDesignerHost)((IServiceProvider)this).GetService(typeof(IDesignerHost));
                if (host == null) {
                    return null;
                }
                return host.Container;
            }
        }

        /// <summary>
        /// Get the component instance corresponding to this descriptor.
        /// <para>
        /// The return value of this property corresponds to the same
        /// component that is returned from calling GetComponent, or 
        /// the component argument passed into it.
        /// </para>
        /// </summary>
        object ITypeDescriptorContext.Instance {
            get {
                return _component;
            }
        }

        /// <summary>
        /// Called to notify the provider that a component is going to be
        /// changed.
        /// <para>
        /// This method returns true if 1 or more objects need to be changed
        /// and can be changed.  This method returns false if there were
        /// errors or if the component cannot be changed.
        /// </para>
        /// </summary>
        bool ITypeDescriptorContext.OnComponentChanging() {
            try {
                if (_component != null && ChangeService != null) {
                    ChangeService.OnComponentChanging(_component, 
                        _targetProperty);
                }
            }
            catch(CheckoutException co) {
                if (co == CheckoutException.Canceled) {
                    return false;
                }
                throw;
            }
            return true;
        }

        /// <summary>
        /// Called to notify the provider that a component has been changed.
        /// </summary>
        void ITypeDescriptorContext.OnComponentChanged() {
            if (_component != null && ChangeService != null) {
                ChangeService.OnComponentChanged(_component, 
                    _targetProperty, null, null);
            }
        }

        /// <summary>
        /// Retrieve the PropertyDescriptor for the corresponding Component's
        /// Property.
        /// <para>
        /// If there is no corresponding property, or the property argument
        /// is null, this returns null.
        /// </para>
        /// </summary>
        PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor {
            get {
                return _targetProperty;
            }
        }
        #endregion

        #region IServiceProvider implementation

        /// <summary>
        /// Retrieves the services in a given context.
        /// </summary>
        /// <param name="serviceType">The requested service type.</param>
        object IServiceProvider.GetService(Type serviceType) {
            if (serviceType == typeof(ITypeDescriptorContext) || 
                serviceType == typeof(IWindowsFormsEditorService)) {
                return this;
            }
            if (_serviceProvider != null) {
                return _serviceProvider.GetService(serviceType);
            }
            return null;
        }
        #endregion
        #region IWindowsFormsEditorService implementation

        /// <summary>
        /// Closes any dropdown control previously opened.
        /// </summary>
        void IWindowsFormsEditorService.CloseDropDown() {
        }
        /// <summary>
        /// Opens the specified control as a dropdown region.
        /// </summary>
        /// <param name="control">The control to open.</param>
        void IWindowsFormsEditorService.DropDownControl(Control control) {
        }

        /// <summary>
        /// Shows a Modal dialog.
        /// </summary>
        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog) {
            IDesignerHost host = ((IServiceProvider)this).GetService(typeof(IDesignerHost)) as IDesignerHost;
            IDropDownOwner dropDownOwner = null;
            if (host != null) {
                dropDownOwner = host.GetDesigner(host.RootComponent) as IDropDownOwner;
            }
            if (dropDownOwner == null) {
                IUIService uis = (IUIService) 
                    ((IServiceProvider)this).GetService(typeof(IUIService));
                if (uis != null) {
                    return uis.ShowDialog(dialog);
                }
            }
            if (dropDownOwner != null) {
                IWin32Window owner = dropDownOwner.DropDownOwner;
                if (owner != null) {
                    return dialog.ShowDialog(owner);
                }
            }
            return dialog.ShowDialog(_component as IWin32Window);
        }
        #endregion

        #region private IComponentChangeService ChangeService

        private IComponentChangeService ChangeService {
            get {
                if (_componentChangeSvc == null) {
                    _componentChangeSvc = (IComponentChangeService)
                        ((IServiceProvider)this).GetService(typeof(IComponentChangeService));
                }
                return _componentChangeSvc;
            }
        }
        #endregion

        #region Instance variables
        IComponentChangeService _componentChangeSvc;
        PropertyDescriptor _targetProperty;
        IComponent _component;
        IServiceProvider _serviceProvider;
        #endregion
    }
}
