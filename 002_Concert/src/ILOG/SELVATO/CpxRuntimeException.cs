namespace ILOG.SELVATO
{
   using System;

   [Serializable]
   public class CpxRuntimeException : System.Exception
   {
      public CpxRuntimeException() : base()
      {}

      public CpxRuntimeException(String msg) : base(msg)
      {}

      public CpxRuntimeException(System.Exception e) : base(e.Message, e)
      {}
   }
}
