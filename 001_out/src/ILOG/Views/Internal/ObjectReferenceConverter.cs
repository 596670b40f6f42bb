using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
namespace ILOG.Views.Internal
{
    /// <summary>
    /// Standard converter for object references
    /// Provides a name converter for object references
    /// </summary>
    internal abstract class ObjectReferenceConverter : TypeConverter
    {
        /// <summary>
        /// Can convert from strings.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a string to a value.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                // A null value converts to an empty string rather than to null, so callers always
                // get a string back.
                return String.Empty;
            }
            if (value.GetType() == typeof(string))
            {
                return (string)value;
            }
            else
            {
                // Any non-string input throws the standard conversion exception.
                throw GetConvertFromException(value);
            }
        }

        /// <summary>
        /// Returns the Type of the component for the Collection editors
        /// </summary>
        protected abstract Type GetComponentType();
        /// <summary>
        /// Indicates whether this component should be accepted as a valid reference.
        /// </summary>
        protected virtual bool IsAValidReference(object reference)
        {
            Type type = GetComponentType();
            // With no component type, every component is rejected and the name list ends up empty.
            if (type == null)
            {
                return false;
            }
            // A component is accepted when its type is the component type or derives from it.
            return type.IsAssignableFrom(reference.GetType());
        }

        /// <summary>
        /// Gets display values for the available component names.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            object[] names = null;
            if (context != null)
            {
                ArrayList list = new ArrayList();
                IContainer cont = context.Container;
                if (cont != null)
                {
                    foreach (IComponent component in cont.Components)
                    {
                        if (IsAValidReference(component))
                        {
                            // Components whose "Modifiers" property has Public access are left out
                            // of the list. Components without that property are kept.
                            PropertyDescriptor pd = TypeDescriptor.GetProperties(component)["Modifiers"];
                            if (pd != null)
                            {
                                System.CodeDom.MemberAttributes m = (System.CodeDom.MemberAttributes)pd.GetValue(component);
                                if ((m & System.CodeDom.MemberAttributes.AccessMask) == System.CodeDom.MemberAttributes.Public)
                                    continue;
                            }
                            ISite site = component.Site;
                            // Only sited components with a non-null name appear, because the site
                            // name is the value that is stored.
                            if (site != null)                            
                            {
                                string name = site.Name;
                                if (name != null)
                                    list.Add(name);
                            }
                        }
                    }
                }
                // The names are sorted alphabetically for display. Without a context, names stays
                // null.
                names = list.ToArray();
                Array.Sort(names);
            }
            return new TypeConverter.StandardValuesCollection(names);
        }

        /// <summary>
        /// Returns if the list of standard values for this converter is exclusive.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Not exclusive, so a name that is not in the list can still be typed in.
            return false;
        }

        /// <summary>
        /// Returns if the list of standard values for this converter is supported or not.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
