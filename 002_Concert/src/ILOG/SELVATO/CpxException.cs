/*
 * Exception carrying a status code and a message, constructible only within this assembly.
 */
namespace ILOG.SELVATO
{
   using System;

   [Serializable]
   public class CpxException : SelvatoModeler.Exception
   {
      internal CpxException(int status, String msg) : base(status, msg)
      {}
   }
}
