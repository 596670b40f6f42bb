/*
 * Binds the abstract special ordered set to type 1. The external constructor passes SOS1 to
 * CpxSOS, GetSOSType reports SOS1, and the serialization constructor restores _index through the
 * base.
 */
using System.Runtime.Serialization;
using ILOG.Concert;

namespace ILOG.SELVATO {
   // Special ordered set of type 1
   
   [System.Serializable]
   internal class CpxSOS1 : CpxSOS, ISOS1 {
      protected internal CpxSOS1(
         SelvatoI cpxi, SelvatoIndex index, string name) : base(cpxi, index, name) {
      }
      
      // external version
      protected internal CpxSOS1(
         SelvatoI cpxi, CpxNumVar[] var, double[] val, int start, int num, string name)
         : base(cpxi, SOS1, var, val, start, num, name) {
      }
      internal override byte GetSOSType() { return SOS1; }
      
      public CpxSOS1(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) {}
   }
}
