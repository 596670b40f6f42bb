using System.ComponentModel;
using System.Reflection;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System;
using ILOG.Views;


namespace ILOG.Views.Gantt.Data
{
	/// <summary>
	/// Attribute which can be used to specify custom behavior for a property. 
	/// This can be used by a <see cref="IPropertyDescriptorProvider"/>
	/// to customize the list of properties to create and
	/// associated attributes for a each object.
	/// </summary>
	/// <see cref="IGanttModel.PropertyDescriptorProvider"/>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class GanttPropertyAttribute : Attribute
	{
		bool _browsable;
		bool _serializable;

		/// <summary>
		/// Construct a <see cref="GanttPropertyAttribute"/> according to the
		/// specified value.
		/// </summary>
		/// <param name="value">
		/// When true <see cref="IsBrowsable"/> and <see cref="IsSerializable"/> are
		/// both true, otherwise they are both false.
		/// </param>
		public GanttPropertyAttribute(bool value)
		{
			_browsable = _serializable = value;
		}

		/// <summary>
		/// Construct a <see cref="GanttPropertyAttribute"/> according to the
		/// specified values
		/// </summary>
		/// <param name="browsable">
		/// A value indicating whether the property is browsable.
		/// </param>
		/// <param name="serializable">
		/// A value indicating whether the property is serializable.
		/// </param>
		public GanttPropertyAttribute(bool browsable, bool serializable)
		{
			_browsable = browsable;
			_serializable = serializable;
		}

		/// <summary>
		/// A boolean indicating whether the property associated with this
		/// instance, is browsable.
		/// </summary>
		public bool IsBrowsable { get { return _browsable; } }

		/// <summary>
		/// A boolean indicating whether the property associated with this
		/// instance, is serializable.
		/// </summary>
		public bool IsSerializable { get { return _serializable; } }

		/// <summary>
		/// IsDefaultAttribute is overridden so that an instance which is
		/// browsable or serializable is considered the default.
		/// </summary>
		/// <returns>
		/// A boolean indicating whether this instance is browsable or
		/// serializable.
		/// </returns>
		public override bool IsDefaultAttribute()
		{
			// Only an attribute with both flags false is non-default. For example, (true, false),
			// (false, true) and (true, true) all report true here.
			return IsSerializable || IsBrowsable;
		}

		/// <summary>
		/// Determines wether the obj is a <c>GanttPropertyAttribute</c> instance
		/// and has the same attribute values as this one.
		/// </summary>
		/// <param name="obj"> 
		/// An instance of <c>GanttPropertyAttribute</c> to compare with this instance.
		/// </param>
		/// <returns> 
		/// A boolean indicating whether the argument is equal to this instance.
		/// </returns>
		public override bool Equals(object obj)
		{
			GanttPropertyAttribute attr = obj as GanttPropertyAttribute;
			if (attr == null)
				return false;
			return attr.IsBrowsable == IsBrowsable && 
				attr.IsSerializable == IsSerializable;
		}

		/// <summary>
		/// Generates a hash code for this instance.
		/// </summary>
		/// <returns>A hash code for this instance. </returns>
		public override int GetHashCode()
		{
			// The two flags are packed into 0..3 so equal instances hash alike: browsable only
			// gives 1, serializable only gives 2, both give 3, neither gives 0.
			int value = IsSerializable ? 2 : 0;
			if (IsBrowsable) value += 1;
			return value;
		}

		/// <summary>
		/// Determines wether the object <c>obj</c> has the serializable and
		/// browsable attribute values; if <c>IsSerializable</c> is <c>false</c>
		/// <c>obj.IsSérializable</c> is not tested.
		/// </summary>
		/// <param name="obj">
		/// An instance of <c>GanttPropertyAttribute</c> to compare with this instance.
		/// </param>
		/// <returns>
		/// A boolean indicating whether the argument obj matches this instance.
		/// </returns>
		public override bool Match(object obj)
		{
			GanttPropertyAttribute attr = obj as GanttPropertyAttribute;
			if (attr == null)
				return false;
			// Only the flags set on this instance are required on obj, and a false flag here
			// matches either value. So the filter (true, false) matches (true, false) and (true,
			// true), but not (false, true).
			return (!IsSerializable || attr.IsSerializable) &&
				(!IsBrowsable || attr.IsBrowsable);
		}
	}

	/// <summary>
	/// This class acts as a top level interface with a <see cref="IGanttModel"/>.
	/// It always queries data objects(<see cref="IActivity"/>,
	/// <see cref="IResource"/>, <see cref="IConstraint"/> or <see cref="IReservation"/>
	/// to create property descriptors from the <see cref="IGanttModel"/> 
	/// to which it belongs.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Each data object has its own <c>IGanttModel</c>. Usually this instance belongs
	/// to a given application however in more complex situations several applications
	/// may share the same instance or even an application may define a model for each
	/// type of data object, so that components can exchange instances in a completely
	/// transparent manner.
	/// </para>
	/// <para>
	/// The <c>IGanttModel</c> is queried for <c>PropertyDescriptors</c> via its
	/// <see cref="IPropertyDescriptorProvider"/> interface which is optional. In this
	/// case the provided descriptors are supposed to be an exact match for properties
	/// of the considered class. If a provider is not used, then properties are
	/// obtained to the standard reflection mechanism.
	/// </para>
	/// <para>
	/// The list of used properties can be tailored for in different ways :
	/// first of all the category of the <see
	/// cref="IPropertyDescriptorProvider"/> can be used to select properties of a
	/// given category according to the target <see cref="IPropertyDescriptorProvider"/>;
	/// secondly a <see cref="GanttPropertyAttribute"/> can be associated with each
	/// property to specify if it is browsable and/or serializable. This is not
	/// mandatory as the provider may not use standard reflection : some property
	/// descriptors maybe ignored and others may have been added.
	/// </para>
	/// </remarks>
	public sealed class GanttDescriptor
	{
		/// <summary>
		/// Dummy private constructor : can't instanciate <see cref="GanttDescriptor"/>
		/// </summary>
		private GanttDescriptor()
		{
		}

		/// <summary>
		/// The checks run in a fixed order, so an object implementing several of these interfaces
		/// maps to the first match, with IGanttModel taking priority. Anything else yields null.
		/// </summary>
		internal static Type GetBaseType(object instance)
		{
			if (instance is IGanttModel)
				return _GanttTypes[0];

			if (instance is IActivity)
				return _GanttTypes[1];

			if (instance is IResource)
				return _GanttTypes[2];

			if (instance is IConstraint)
				return _GanttTypes[3];

			if (instance is IReservation)
				return _GanttTypes[4];

			return null;
		}

		internal static Type GetBaseType(Type type)
		{
			// The scan follows _GanttTypes order, giving the same priority as the object overload:
			// the first interface assignable from type wins, and null means none applies.
			for (int i = 0; i < _GanttTypes.Length; ++i)
			{
				if (_GanttTypes[i].IsAssignableFrom(type))
					return _GanttTypes[i];
			}

			return null;
		}

		/// <summary>
		/// A null instance fails every is/as test and returns null, as does any object that is not
		/// one of the five types.
		/// </summary>
		internal static IGanttModel GetGanttModel(object instance)
		{
			if (instance is IGanttModel)
				return (IGanttModel)instance;

			IActivity activity = instance as IActivity;
			if (activity != null)
				return activity.GanttModel;

			IResource resource = instance as IResource;
			if (resource != null)
				return resource.GanttModel;

			IConstraint constraint = instance as IConstraint;
			if (constraint != null)
				return constraint.GanttModel;

			IReservation reservation = instance as IReservation;
			if (reservation != null)
				return reservation.GanttModel;

			return null;
		}

		/// <summary>
		/// Return the serializable properties of the instance.
		/// </summary>
		/// <param name="instance">
		/// An instance of <see cref="IActivity"/>, <see cref="IResource"/>,
		/// <see cref="IReservation"/>, <see cref="IConstraint"/> or
		/// <see cref="IGanttModel"/>.
		/// </param>
		/// <returns>
		/// The serializable properties of <c>instance</c>.
		/// </returns>
		public static PropertyDescriptorCollection GetSerializableProperties(
			object instance)
		{
			// With no model, or a model that is not an IPropertyDescriptorProvider, this falls
			// back to reflection on the instance itself.
			IGanttModel ganttModel = GetGanttModel(instance);
			IPropertyDescriptorProvider provider =
				ganttModel as IPropertyDescriptorProvider;

			if (provider == null)
			{
				return TypeDescriptor.GetProperties(
					instance, _SerializableAttribute);
			}

			// The provider receives the interface type as well as the concrete type, so it can
			// choose descriptors per kind of data object.
			return provider.GetProperties(
					GetBaseType(instance),
					instance.GetType(),
					_SerializableAttribute);
		}

		/// <summary>
		/// Return the serializable properties of the instance.
		/// </summary>
		/// <param name="type">
		/// An instance of <see cref="IActivity"/>, <see cref="IResource"/>,
		/// <see cref="IReservation"/>, <see cref="IConstraint"/> or
		/// <see cref="IGanttModel"/>.
		/// </param>
		/// <param name="baseType">
		/// The base type of <c>type</c> one of <see cref="IActivity"/>,
		/// <see cref="IResource"/>, <see cref="IReservation"/>,
		/// <see cref="IConstraint"/> or <see cref="IGanttModel"/>.
		/// </param>
		/// <param name="model">
		/// The gantt model to which <c>instance</c> belongs.
		/// </param>
		/// <returns>
		/// The serializable properties of <c>instance</c>.
		/// </returns>
		public static PropertyDescriptorCollection GetSerializableProperties(
			Type baseType, Type type, IGanttModel model)
		{
			IPropertyDescriptorProvider provider =
				model as IPropertyDescriptorProvider;

			if (provider == null)
			{
				// In the reflection fallback baseType is ignored, and only type and the attribute
				// filter are used.
				return TypeDescriptor.GetProperties(
					type, _SerializableAttribute);
			}

			return provider.GetProperties(
				baseType, type, _SerializableAttribute);
		}

		/// <summary>
		/// Return the browsable properties of the instance.
		/// </summary>
		/// <param name="instance">
		/// An instance of <see cref="IActivity"/>, <see cref="IResource"/>,
		/// <see cref="IReservation"/>, <see cref="IConstraint"/> or
		/// <see cref="IGanttModel"/>.
		/// </param>
		/// <returns>
		/// The browsable properties of <c>instance</c>.
		/// </returns>
		public static PropertyDescriptorCollection GetBrowsableProperties(
			object instance)
		{
			IGanttModel ganttModel = GetGanttModel(instance);
			IPropertyDescriptorProvider provider =
				ganttModel as IPropertyDescriptorProvider;

			if (provider == null)
			{
				return TypeDescriptor.GetProperties(
					instance, _BrowsableAttribute);
			}

			return provider.GetProperties(
				GetBaseType(instance), instance.GetType(), _BrowsableAttribute);
		}

		/// <summary>
		/// Return the browsable properties of the instance.
		/// </summary>
		/// <param name="baseType">
		/// The base type of <c>type</c> one of <see cref="IActivity"/>,
		/// <see cref="IResource"/>, <see cref="IReservation"/>,
		/// <see cref="IConstraint"/> or <see cref="IGanttModel"/>.
		/// </param>
		/// <param name="type">
		/// An instance of <see cref="IActivity"/>, <see cref="IResource"/>,
		/// <see cref="IReservation"/>, <see cref="IConstraint"/> or
		/// <see cref="IGanttModel"/>.
		/// </param>
		/// <param name="model">
		/// The <see cref="IGanttModel"/> to which <c>instance</c> belongs.
		/// </param>
		/// <returns>
		/// The browsable properties of <c>instance</c>.
		/// </returns>
		public static PropertyDescriptorCollection GetBrowsableProperties(
			Type baseType, Type type, IGanttModel model)
		{
			IPropertyDescriptorProvider provider =
				model as IPropertyDescriptorProvider;

			if (provider == null)
			{
				return TypeDescriptor.GetProperties(
					type, _BrowsableAttribute);
			}

			return provider.GetProperties(baseType, type, _BrowsableAttribute);
		}

		/// <summary>
		/// This filter requires browsable only. Through Match, serializable is left unchecked, so
		/// properties marked (true, true) pass too.
		/// </summary>
		private static readonly Attribute[] _BrowsableAttribute =
			new Attribute[]
		{
			new GanttPropertyAttribute(true, false)
		};

		/// <summary>
		/// This filter requires serializable only. Properties marked (true, true) pass as well.
		/// </summary>
		private static readonly Attribute[] _SerializableAttribute =
			new Attribute[]
			{
				new GanttPropertyAttribute(false, true)
			};

		/// <summary>
		/// The order is significant: GetBaseType(object) returns entries by fixed index, and
		/// GetBaseType(Type) returns the first assignable entry. Reordering changes both.
		/// </summary>
		private static readonly Type[] _GanttTypes =
			new Type[]
			{
				typeof(IGanttModel),
				typeof(IActivity),
				typeof(IResource),
				typeof(IConstraint),
				typeof(IReservation)
			};
	}
}
