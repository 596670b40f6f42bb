namespace ILOG.SELVATO
{
   /// <summary>
   /// The column types of semi-continuous variables.
   /// </summary>
   internal class CpxVariable
   {
      internal const byte CPX_SEMICONT = SelvatoStubs.CPX_SEMICONT;
      internal const byte CPX_SEMIINT = SelvatoStubs.CPX_SEMIINT;
   }
}
