namespace ILOG.SELVATO
{
   using System;

   [Serializable]
   public class CpxAnd : CpxLogical, IAnd
   {
      public CpxAnd(SelvatoI cpxi, String name) : base(cpxi, name, true)
      {}
   }
}
