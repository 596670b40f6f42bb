/*
 * Declares the conjunction form of the logical constraint by passing true as the isAnd flag to the
 * base.
 */
namespace ILOG.SELVATO
{
   using System;
   using ILOG.Concert;

   [Serializable]
   public class CpxAnd : CpxLogical, IAnd
   {
      public CpxAnd(SelvatoI cpxi, String name) : base(cpxi, name, true)
      {}
   }
}
