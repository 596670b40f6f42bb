/*
 * Base for model objects, storing an optional name and the solver instance the object is installed
 * in, where null means not installed. End clears the name and points the instance at the shared
 * _cpxEnd value, which is non-null, so IsInstalledExt reports true afterwards. InstallCon and
 * UninstallCon throw unless a subclass overrides them.
 */
namespace ILOG.SELVATO
{
   using System;
   using ILOG.Concert;

   [Serializable]
   public abstract class CpxExtractable : IAddable, CpxCopyable
   {
      public virtual String GetName()
      {
	 return _name;
      }

      public virtual void SetName(String str)
      {
	 _name = str;
      }

      public void SetExtractableName(String str)
      {
	 _name = str;
      }

      public String Name
      {
	 set
	 {
	    SetName(value);
	 }
	 get
	 {
	    return GetName();
	 }
      }

      public abstract ICopyable MakeClone(CloneManager copy);

      internal virtual void End()
      {
	 _cplexi = _cpxEnd;
	 _name = null;
      }

      internal
      static SelvatoI _cpxEnd = new SelvatoI(false);

      public void VisitChildren(ICopyableVisitor visitor)
      {
	 // Empty
      }

      internal virtual void
      InstallCon(SelvatoI cpx)
      {
	 throw new Selvato.UnknownObjectException(this);
      }

      internal virtual void
      UninstallCon()
      {
	 throw new Selvato.UnknownObjectException(this);
      }

      internal bool IsInstalledExt()
      {
	 return _cplexi!=null;
      }

      internal SelvatoI GetSelvatoI()
      {
	 return _cplexi;
      }

      internal void SetSelvatoI(SelvatoI cpx)
      {
	 _cplexi = cpx;
      }

      internal CpxExtractable()
      {
      }

      internal CpxExtractable(String name)
      {
	 _name = name;
      }
      internal String _name;
      /// <summary>
      /// Not serialized, so a deserialized object has null here and reads as not installed.
      /// </summary>
      [NonSerialized]
      internal SelvatoI _cplexi;
   }
}
