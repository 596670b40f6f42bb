/*
 * Parenthesis wraps another evaluation node and hands its type, evaluation and constancy straight
 * to it, adding the brackets only when printed. DefaultEvaluationContext resolves names for
 * expressions: a name starting with '$' is looked up in a table of global variables, and any other
 * name is read as a property of Instance through TypeDescriptor. Its ConvertTo changes results to
 * a requested type using the format provider, and for string output it prefers the property's own
 * converter. The context also passes itself as the ITypeDescriptorContext to those converters,
 * with no container and no services.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;

namespace ILOG.Views.Internal.Expressions {
  internal class Parenthesis : IEvaluationNode {
    internal IEvaluationNode node;

    public Parenthesis(IEvaluationNode n) { node = n; }

    public Type NodeType {
      get {
        return node.NodeType;
      }
    }
    public Object Eval(IEvaluationContext context,
                       out IEvaluationNode resultNode) {
      return node.Eval(context, out resultNode);
    }

    public override string ToString() {
      return "(" + node.ToString() + ")";
    }

    public bool IsConstant {
      get {
        return node.IsConstant;
      }
    }
  }

  internal class DefaultEvaluationContext : IEvaluationContext, ITypeDescriptorContext {
    private IFormatProvider _formatInfo;
    /// <summary>
    /// Keys are stored without the '$' prefix; GetVariableValue strips it before the lookup.
    /// </summary>
    private Hashtable _variables = new Hashtable();

    public DefaultEvaluationContext() {
    }

    /// <summary>
    /// Adding a name that already exists replaces its value instead of throwing.
    /// </summary>
    public void AddGlobalVariable(string variable, object value) {
      _variables[variable] = value;
    }

    public void RemoveGlobalVariable(string variable) {
      _variables.Remove(variable);
    }

    public string[] GetGlobalVariables() {
      string[] res = new string[_variables.Count];
      _variables.Keys.CopyTo(res, 0);
      return res;
    }


    public IFormatProvider FormatInfo {
      get {
        return _formatInfo;
      }
      set {
        _formatInfo = value;
      }
    }
    public virtual IFormatProvider GetFormatProvider(object value) {
      return _formatInfo;
    }

    /// <summary>
    /// The Contains check tells a missing name apart from a name stored with a null value.
    /// </summary>
    public virtual bool GetGlobalVariableValue(string variable, out object value) {
      if (!_variables.Contains(variable)) {
        value = null;
        return false;
      }
      else {
        value = _variables[variable];
        return true;
      }
    }

    public virtual bool GetVariableValue(string var, out object value) {
      // For example, "$count" reads the global "count", while "Name" or an empty string goes to
      // the property lookup on Instance.
      if (var.Length == 0 || var[0] != '$') {
        return GetPropertyValue(var, out value);
      }
      else {
        return GetGlobalVariableValue(var.Substring(1), out value);
      }
    }

    [System.Security.Permissions.ReflectionPermissionAttribute
     (System.Security.Permissions.SecurityAction.Assert)]
    public virtual bool GetPropertyValue(string property, out object value) {
      object inst = Instance;

      // The name is upper-cased before the comparison, so "this" in any case returns the instance
      // itself.
      if (property.ToUpper() == "THIS") {
        value = inst;
        return true;
      }

      PropertyDescriptorCollection propList =
        TypeDescriptor.GetProperties(inst);

      PropertyDescriptor pd = propList[property];
      if (pd == null) {
        value = null;
        return false;
      }
      else {
        value = pd.GetValue(inst);
        return true;
      }
    }

    /// <summary>
    /// No functions are defined here; it always reports failure with a null value.
    /// </summary>
    public virtual bool GetFunctionValue(string function,
                                         object[] args,
                                         out object value) {
      value = null;
      return false;
    }

    public virtual String ConvertPropertyValueToString(string property,
                                                       object value,
                                                       IFormatProvider formatProvider) {
      PropertyDescriptorCollection propList =
        TypeDescriptor.GetProperties(Instance);

      PropertyDescriptor pd = propList[property];
      if (pd != null) {
        // Only a converter that differs from the default converter of the
        // property type is used.
        CultureInfo info = formatProvider as CultureInfo;
        TypeConverter converter = pd.Converter;
        TypeConverter dfltConverter =
          TypeDescriptor.GetConverter(pd.PropertyType);
        // Passing this as the context lets the converter reach Instance, as WorkDurationConverter
        // does to find its model. A null result tells ConvertTo to fall back to plain formatting.
        if (converter != null && converter != dfltConverter &&
            converter.CanConvertTo(this, typeof(string))) {
          if (info == null) {
            return converter.ConvertToString(this, value);
          }
          else {
            return converter.ConvertToString(this, info, value);
          }
        }
      }
      return null;
    }

    public virtual Object ConvertTo(object value, Type type, IEvaluationNode node) {
      try {
        IFormatProvider info = GetFormatProvider(value);

        if (type == typeof(String)) {
          // Only variable nodes carry a property name, so only they can use a property-specific
          // converter.
          if (!(value is string) && node is VariableNode) {
            VariableNode vnode = (VariableNode)node;
            String txt = ConvertPropertyValueToString(vnode.Name, value, info);
            if (txt != null) {
              return txt;
            }
          }
          return String.Format(info, "{0}", value);
        }
        // FormatException and InvalidCastException from either path are swallowed and yield null;
        // any other exception still propagates.
        return Convert.ChangeType(value, type, info);
      }
      catch (FormatException) {
      }
      catch (InvalidCastException) {
      }
      return null;
    }

    public void OnComponentChanged() {
    }

    public IContainer Container {
      get {
        return null;
      }
    }

    public bool OnComponentChanging() {
      return false;
    }

    /// <summary>
    /// Unless a subclass overrides this, property lookups run on the context object itself, so a
    /// name such as "FormatInfo" resolves to its own property.
    /// </summary>
    public virtual object Instance {
      get {
        return this;
      }
    }

    public PropertyDescriptor PropertyDescriptor {
      get {
        return null;
      }
    }

    public object GetService(Type serviceType) {
      return null;
    }

  }
}
