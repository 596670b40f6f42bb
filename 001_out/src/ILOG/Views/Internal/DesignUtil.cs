/*
 * Runs a property's UITypeEditor from code the way a property grid would, then writes the result
 * back. EditValue finds the named property and its editor. It hands the editor an EditingContext
 * that acts at once as descriptor context, service provider and Windows Forms editor service. The
 * context answers for itself and passes every other service request to the supplied provider.
 */
using WinForms = System.Windows.Forms;

namespace ILOG.Views.Internal {
	
	using System.ComponentModel;
	using System.Windows.Forms.Design;
	using System.ComponentModel.Design;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System;
	
	/// <summary>
	/// Utility class used to edit a component under a form designer environment.
	/// </summary>
	internal static class DesignUtil {
		/// <summary>
		/// Global entry to edit a component
		/// </summary>
		/// <param name="provider">service provider usually defined in the design surface</param>
		/// <param name="component">the compoponent to edit</param>
		/// <param name="propertyName">the name of the property that we wanther to edit</param>
		public static void EditValue(IServiceProvider provider, Object component, string propertyName) {
			PropertyDescriptor property = TypeDescriptor.GetProperties(component)[propertyName];
			if (property != null) {
				UITypeEditor editor = property.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
				if (editor != null) {
					object oldValue = property.GetValue(component);
					EditingContext context = new EditingContext(provider, component, property);
					object newValue = editor.EditValue(context, context, oldValue);
					// This is a reference comparison. An editor that returns the very object it
					// received causes no write, while a boxed value type counts as changed
					// whenever the editor returns a different box.
					if (newValue != oldValue) {
						property.SetValue(component, newValue);
					}
				}
			}
		}
		
		private sealed class EditingContext : ITypeDescriptorContext, IServiceProvider, IWindowsFormsEditorService {
			
			private object _instance;
			private PropertyDescriptor _property;
			private IServiceProvider _provider;
			private IComponentChangeService _componentChgSVC;
			
			public EditingContext(IServiceProvider provider, object instance, PropertyDescriptor property) {
				_instance = instance;
				_property = property;
				_provider = provider;
				// The provider must be non-null here; a missing change service only turns the
				// change notifications into no-ops.
				_componentChgSVC = _provider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			}
			
			public IContainer Container {
				get {
					IComponent component = _instance as IComponent;
					if ((component != null) && (component.Site != null)) {
						return component.Site.Container;
					}
					return null;
				}
			}
			
			public object Instance {
				get {
					return _instance;
				}
			}
			
			public void OnComponentChanged() {
				if (_componentChgSVC != null) {
					_componentChgSVC.OnComponentChanged(_instance, _property, null, null);
				}
			}
			
			/// <summary>
			/// Always allows the change; the service, when present, is only informed.
			/// </summary>
			public bool OnComponentChanging() {
				if (_componentChgSVC != null) {
					_componentChgSVC.OnComponentChanging(_instance, _property);
				}
				return true;
			}
			
			public PropertyDescriptor PropertyDescriptor {
				get {
					return _property;
				}
			}
			
			public object GetService(Type serviceType) {
				if ((serviceType == typeof(ITypeDescriptorContext))
				|| (serviceType == typeof(IWindowsFormsEditorService))) {
					return this;
				}
				if (_provider != null) {
					return _provider.GetService(serviceType);
				}
				return null;
			}
			
			/// <summary>
			/// Drop-down editors cannot run through this context and get NotSupportedException;
			/// only modal editors work.
			/// </summary>
			public void CloseDropDown() {
				throw new NotSupportedException();
			}
			
			public void DropDownControl(Control control) {
				throw new NotSupportedException();
			}
			
			public DialogResult ShowDialog(Form dialog) {
				IUIService uiSvc = GetService(typeof(IUIService)) as IUIService;
				if (uiSvc != null) {
					return uiSvc.ShowDialog(dialog);
				}
				// Without an IUIService, the dialog opens with no owner window.
				return dialog.ShowDialog();
			}
		}
	}
}
