using System;
using System.ComponentModel;
using System.Reflection;
using System.Security.Permissions;
namespace ILOG.Views.Internal
{
    /// <summary>
    /// Some property descriptor helpers.
    /// </summary>
    /// **$Visibility: Internal$
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal static class PropertyDescriptorUtil
    {
        /// <summary>
        /// The meta-data for this property may not tell that this property is read-only
        /// so we have to take care of that. Also look if there is a method called
        /// IsPROPERTYREADONLY where PROPERTY corresponds to the property name.
        /// If available, this method is considered.
        /// </summary>
        [ReflectionPermission(SecurityAction.Assert, Unrestricted = true)]
        public static bool IsPropertyReadOnly(PropertyDescriptor pd, object obj)
        {
            // Read-only metadata takes precedence, and no reflection is done in that case.
            if (pd.IsReadOnly)
                return true;
            // For a property named "Color", this looks for a parameterless instance method
            // "IsColorReadOnly", public or non-public.
            MethodInfo m = obj.GetType().GetMethod("Is" + pd.Name + "ReadOnly",
            BindingFlags.Instance
            | BindingFlags.NonPublic | BindingFlags.Public,
                                                   null,
                                                   new Type[] { },
                                                   null);
            // The method's result is cast to bool. When there is no such method, the property
            // counts as writable.
            return m != null && ((bool)m.Invoke(obj, new object[] { }));
            
        }

        /// <summary>
        /// Obtains the ID key for a group, or null if the group has no ID.
        /// </summary>
         [ReflectionPermission(SecurityAction.Assert, Unrestricted = true)]
        public static string GetGroupID(object group)
        {
            PropertyDescriptor pdID = TypeDescriptor.GetProperties(group)["ID"];
            if (pdID == null) return null;
            string groupID = pdID.GetValue(group) as string;
            if (groupID == null) return null;
            // An ID of "Main" gives the key "_GroupID_Main". Groups without an ID property, or
            // with a non-string ID, have no key.
            return "_GroupID_" + groupID;
        }
    }
}
