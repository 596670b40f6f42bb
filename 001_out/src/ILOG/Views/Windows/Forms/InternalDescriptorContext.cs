namespace ILOG.Views.Windows.Forms
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;

    /// <summary>
    /// The type descriptor context of a table cell: the node of the row and the
    /// property descriptor of the column, passed to the type converters and editors.
    /// </summary>
    internal sealed class InternalDescriptorContext : ITypeDescriptorContext
    {
        private object _instance;
        private PropertyDescriptor _propertyDescriptor;

        internal InternalDescriptorContext()
        {
        }

        internal InternalDescriptorContext(object instance, PropertyDescriptor propertyDescriptor)
        {
            SetValues(instance, propertyDescriptor);
        }

        internal void SetValues(object instance, PropertyDescriptor propertyDescriptor)
        {
            _instance = instance;
            _propertyDescriptor = propertyDescriptor;
        }

        internal void ResetValues()
        {
            _instance = null;
            _propertyDescriptor = null;
        }

        public IContainer Container
        {
            get
            {
                IComponent component = _instance as IComponent;
                return (component != null && component.Site != null) ? component.Site.Container : null;
            }
        }

        public object Instance
        {
            get { return _instance; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return _propertyDescriptor; }
        }

        public bool OnComponentChanging()
        {
            IComponentChangeService service = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (service != null)
                service.OnComponentChanging(_instance, _propertyDescriptor);
            return true;
        }

        public void OnComponentChanged()
        {
            IComponentChangeService service = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (service != null)
                service.OnComponentChanged(_instance, _propertyDescriptor, null, null);
        }

        public object GetService(Type serviceType)
        {
            IComponent component = _instance as IComponent;
            return (component != null && component.Site != null) ? component.Site.GetService(serviceType) : null;
        }
    }
}
