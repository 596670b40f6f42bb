/*
 * Binds the abstract special ordered set to type 2. The external constructor hands SOS2 to CpxSOS,
 * GetSOSType returns SOS2, and deserialization reads _index back through the base constructor.
 */
using System.Runtime.Serialization;
using ILOG.Concert;

namespace ILOG.SELVATO {
   // Special ordered set of type 2
   
   [System.Serializable]
   internal class CpxSOS2 : CpxSOS, ISOS2 {
      protected internal CpxSOS2(
         SelvatoI cpxi, SelvatoIndex index, string name) : base(cpxi, index, name) {
      }
      
      // external version
      protected internal CpxSOS2(
         SelvatoI cpxi, CpxNumVar[] var, double[] val, int start, int num, string name)
         : base(cpxi, SOS2, var, val, start, num, name) {
      }
      internal override byte GetSOSType() { return SOS2; }
      
      public CpxSOS2(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) {}
   }
}
