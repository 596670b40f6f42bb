using System;

namespace ILOG.Views.Windows.Forms
{
	/// <summary>
	/// This class is used to associate a TreeTableCellEditor
	/// to an arbitrary type.
	/// </summary>
	/// <remarks>
	/// This class is used to provide a default editor
	/// to a class, interface, or base class. 
	/// The default editor specified by using this attribute is used if the
	/// property of the specified type does not already have an editor.
	/// </remarks>
	[AttributeUsage(AttributeTargets.All)]
	public sealed class TreeTableEditorAttribute : Attribute
	{
		/// <summary>
		/// Only the name is stored. It is resolved to a type each time CreateEditor runs.
		/// </summary>
		string _typeName;
		/// <summary>
		/// Initializes the attribute with a type.
		/// </summary>
		/// <param name="type">Type used to retrieve the name of the editor</param>
		public TreeTableEditorAttribute (Type type)
			: this (type.AssemblyQualifiedName)
		{
		}

		/// <summary>
		/// Creates a new instance using an editor name.
		/// </summary>
		/// <param name="typeName">assembly qualified name of the editor type</param>
		public TreeTableEditorAttribute (string typeName)
		{
			_typeName = typeName;
		}

		/// <summary>
		/// Returns the assembly qualified name of the class
		/// used as editor.
		/// </summary>
		public String TypeName
		{
			get
			{
				return _typeName;
			}
		}

		/// <summary>
		/// return null if _typeName is incorrect or if editor
		/// is invalid
		/// </summary>
		internal ITreeTableCellEditor CreateEditor ()
		{
			// Type.GetType returns null when the name cannot be resolved. A name that is not
			// assembly-qualified is searched only in the calling assembly and mscorlib.
			Type t = Type.GetType (_typeName);
			if (t==null)
				return null;
			// This test comes first, so a type that is both a cell editor and a GenericValueEditor
			// is used directly and not wrapped.
			if (typeof (ITreeTableCellEditor).IsAssignableFrom (t))
			{
				// Only a public parameterless constructor is found. Exceptions thrown by that
				// constructor propagate from Invoke.
				System.Reflection.ConstructorInfo info = t.GetConstructor (Type.EmptyTypes);
				if (info == null)
				{
					return null;
				}
				return (ITreeTableCellEditor)info.Invoke (null);
			}
			if (typeof (GenericValueEditor).IsAssignableFrom (t))
			{
				System.Reflection.ConstructorInfo info = t.GetConstructor (Type.EmptyTypes);
				if (info == null)
				{
					return null;
				}
				GenericValueEditor gve = (GenericValueEditor)info.Invoke (null);
				if (gve == null)
				{
					return null;
				}
				// A GenericValueEditor is adapted to the cell editor interface by wrapping it.
				return new DefaultTreeTableCellEditor (gve);
			}
			return null;
		}
	}
}
