using System;
using System.ComponentModel;

namespace ILOG.Views.Gantt.Data
{
    /// <summary>
    /// Describes an activity, resource, constraint or reservation with the
    /// properties its model gives (see <see cref="IPropertyDescriptorProvider"/>):
    /// the properties of its class and the custom properties of the model.
    /// </summary>
    internal class GanttTypeDescriptionProvider : TypeDescriptionProvider
    {
        public GanttTypeDescriptionProvider()
            : base(TypeDescriptor.GetProvider(typeof(object)))
        {
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            ICustomTypeDescriptor descriptor = base.GetTypeDescriptor(objectType, instance);
            // a type, or an object without a model, is described by its class alone
            IPropertyDescriptorProvider model = GanttDescriptor.GetGanttModel(instance) as IPropertyDescriptorProvider;
            return model == null ? descriptor : new Descriptor(descriptor, model, instance);
        }

        private class Descriptor : CustomTypeDescriptor
        {
            private IPropertyDescriptorProvider _model;
            private object _instance;

            public Descriptor(ICustomTypeDescriptor parent, IPropertyDescriptorProvider model, object instance)
                : base(parent)
            {
                _model = model;
                _instance = instance;
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(null);
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                return _model.GetProperties(GanttDescriptor.GetBaseType(_instance), _instance.GetType(), attributes);
            }
        }
    }
}
