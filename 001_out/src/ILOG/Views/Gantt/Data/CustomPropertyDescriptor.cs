/*
 * Describes extra named properties whose values live in a component reached through the
 * INamedIndexerProvider indexer, keyed by the property name. CustomPropertyDescriptor routes get,
 * set and reset through that indexer and compares the stored value with its default to decide
 * serialization. CustomPropertyDescriptorCollection keeps descriptors unique by name, builds
 * CustomPropertyDescriptor instances bound to its own component type, and raises CollectionChanged
 * after each change that actually alters the set.
 */
namespace ILOG.Views.Gantt.Data
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.ComponentModel.Design.Serialization;
  using System.Drawing.Design;

  /// <summary>
  /// This class overrides the standard behavior of the PropertyDescriptor class to allow
  /// serialization of the addition of custom properties to an IGanttModel object.
  /// </summary>
  internal class CustomPropertyDescriptor : PropertyDescriptor
  {
    private Type _componentType;
    private Type _propertyType;
    /// <summary>
    /// Written back by ResetValue and compared against by ShouldSerializeValue.
    /// </summary>
    private object _defaultValue;
    private bool _readOnly;
    private TypeConverter _converter;
    private UITypeEditor _editor;

    public CustomPropertyDescriptor(Type componentType, string name,
      Type propertyType, object defaultValue, bool readOnly,
      TypeConverter converter, UITypeEditor editor, Attribute[] attrs) : base(name, attrs)
    {
      _componentType = componentType;
      _propertyType = propertyType;
      _defaultValue = defaultValue;
      _readOnly = readOnly;
      _converter = converter;
      _editor = editor;
    }

    public object DefaultValue
    {
      get { return _defaultValue; }
    }

    public override Type ComponentType
    {
      get { return _componentType; }
    }

    public override Type PropertyType
    {
      get { return _propertyType; }
    }

    public override TypeConverter Converter
    {
      // With no converter supplied, the base class supplies one derived from the property type.
      get { return _converter != null ? _converter : base.Converter; }
    }

    #region Overrides of the PropertyDescriptor class
    public override object GetEditor(Type editorBaseType)
    {
      // IsSubclassOf is false when both types are equal, so an editor whose type is exactly
      // editorBaseType is not returned here and the base lookup decides instead.
      if (_editor != null && _editor.GetType().IsSubclassOf(editorBaseType))
        return _editor;
      return base.GetEditor(editorBaseType);
    }

    public override object GetValue(object component)
    {
      // Values are not held by the descriptor; they are read from the component's named indexer,
      // and a component without that interface throws InvalidCastException.
      INamedIndexerProvider indexer = component as INamedIndexerProvider;
      if (indexer == null)
        throw new System.InvalidCastException();
      return indexer[Name];
    }
    public override void SetValue(object component, object value)
    {
      INamedIndexerProvider indexer = component as INamedIndexerProvider;
      if (indexer == null)
        throw new System.InvalidCastException();
      indexer[Name] = value;
    }
    public override void ResetValue(object component)
    {
      INamedIndexerProvider indexer = component as INamedIndexerProvider;
      if (indexer == null)
        throw new System.InvalidCastException();
      // Reset stores the default value in the indexer rather than removing the entry.
      indexer[Name] = _defaultValue;
    }
    public override bool ShouldSerializeValue(object component)
    {
      INamedIndexerProvider indexer = component as INamedIndexerProvider;
      if (indexer == null)
        throw new System.InvalidCastException();
      object value = indexer[Name];
      // Reference equality covers both values being null; otherwise Equals is used, so a boxed 5
      // stored against a separately boxed default of 5 compares equal and is not serialized.
      if (value == _defaultValue || (value != null && _defaultValue != null && value.Equals(_defaultValue)))
        return false;
      return true;
    }

    public override bool CanResetValue(object component)
    {
      // A value can be reset exactly when it differs from the default.
      return ShouldSerializeValue(component);
    }

    public override bool IsReadOnly
    {
      get { return _readOnly; }
    }

    #endregion
  }

  /// <summary>
  /// This class serializes CustomPropertyDescriptorCollection instances.
  /// </summary>
  [Serializable]
  [DesignerSerializer("ILOG.Views.Gantt.Data.Design.CustomPropertyDescriptorCollectionSerializer, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(CodeDomSerializer))]
  public class CustomPropertyDescriptorCollection : ICollection<PropertyDescriptor>
  {
    #region Public members

    public event EventHandler CollectionChanged;

    #endregion
    #region Private members

    /// <summary>
    /// Keyed by descriptor name, which Add keeps unique.
    /// </summary>
    private Dictionary<string, PropertyDescriptor> _descriptors = new Dictionary<string, PropertyDescriptor>();
    private Type _componentType;

    #endregion
    #region Constructors

    internal CustomPropertyDescriptorCollection(Type componentType)
    {
      _componentType = componentType;
    }

    #endregion
    #region Properties

    public Type ComponentType
    {
      get { return _componentType; }
    }

    #endregion
    #region Public methods

    public void Clear()
    {
      // The event is raised only when something was actually removed.
      if (_descriptors.Count > 0)
      {
        _descriptors.Clear();

        OnCollectionChanged();
      }
    }

    public void Add(string name, Type type, object defaultValue)
    {
      // Shorthand for a writable property with no converter, editor or extra attributes.
      Add(name, type, defaultValue, false,
        null, null, null);
    }

    public void Add(string name, Type type, object defaultValue,
      bool readOnly,
      TypeConverter converter, UITypeEditor editor, Attribute[] attrs)
    {
      PropertyDescriptor pd = BuildPropertyDescriptor(name, type, defaultValue, readOnly,
        converter, editor, attrs);
      Add(pd);
    }

    public void Add(PropertyDescriptor pd)
    {
      // A duplicate name throws before any change, so no event fires.
      if (_descriptors.ContainsKey(pd.Name))
        throw new ArgumentException("Property name already used", "pd");

      _descriptors.Add(pd.Name, pd);

      OnCollectionChanged();
    }

    public bool Remove(PropertyDescriptor pd)
    {
      return Remove(pd.Name);
    }

    public bool Remove(string name)
    {
      // An unknown name returns false and raises no event.
      if (_descriptors.ContainsKey(name))
      {
        _descriptors.Remove(name);

        OnCollectionChanged();

        return true;
      }

      return false;
    }

    public PropertyDescriptor this[string name]
    {
      get
      {
        PropertyDescriptor pd;
        // TryGetValue leaves pd null when the name is absent, so the indexer returns null instead
        // of throwing.
        _descriptors.TryGetValue(name, out pd);
        
        return pd;
      }
    }

    #region IEnumerator Members (base)

    public IEnumerator GetEnumerator()
    {
      return _descriptors.Values.GetEnumerator();
    }

    #endregion
    #region ICollection<PropertyDescriptor> Members

    public int Count
    {
      get { return _descriptors.Count; }
    }

    public void CopyTo(PropertyDescriptor[] array, int index)
    {
      _descriptors.Values.CopyTo(array, index);
    }

    #endregion
    #region Internal methods

    /// <summary>
    /// Custom descriptors yield their stored default; any other descriptor falls back to its
    /// DefaultValueAttribute, or null when it has none; an unknown name throws.
    /// </summary>
    internal object GetDefaultValue(string name)
    {
      PropertyDescriptor pd = this[name];

      if (pd == null)
        throw new ArgumentException("No property with that name", name);

      if (pd is CustomPropertyDescriptor)
        return ((CustomPropertyDescriptor)pd).DefaultValue;

      DefaultValueAttribute attr = pd.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
      if (attr == null)
        return null;

      return attr.Value;
    }

    #endregion
    #region Protected methods

    /// <summary>
    /// Raised synchronously after each Add, Remove or non-empty Clear.
    /// </summary>
    protected void OnCollectionChanged()
    {
      if (CollectionChanged != null)
        CollectionChanged(this, EventArgs.Empty);
    }
    #endregion

    #endregion
    #region Private methods

    private PropertyDescriptor BuildPropertyDescriptor(string name, Type type,
      object defaultValue, bool readOnly,
      TypeConverter converter, UITypeEditor editor, Attribute[] attrs)
    {
      // Each descriptor built here reports the collection's component type.
      return new CustomPropertyDescriptor(_componentType, name, type, defaultValue, readOnly,
        converter, editor, attrs);
    }

    #endregion

    bool ICollection<PropertyDescriptor>.Contains(PropertyDescriptor item)
    {
      // Matches by name only, so a different descriptor instance with an existing name counts as
      // contained.
      return _descriptors.ContainsKey(item.Name);
    }

    bool ICollection<PropertyDescriptor>.IsReadOnly
    {
      get { return false; }
    }

    IEnumerator<PropertyDescriptor> IEnumerable<PropertyDescriptor>.GetEnumerator()
    {
      return _descriptors.Values.GetEnumerator();
    }
  }
}
