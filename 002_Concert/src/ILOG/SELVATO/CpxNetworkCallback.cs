/*
 * Provides the same info-code getters as the LP callback, for the fixed Network type and without a
 * wherefrom switch. The objective comes from double code 1, and feasibility means int flag 5
 * equals 1.
 */
namespace ILOG.SELVATO {
   class CpxNetworkCallback : CpxOptimizationCallback {
      internal CpxNetworkCallback(ILOG.SELVATO.Selvato.Callback usercb) : base(usercb) {}
      
      internal override int GetCBType() {
         return Type.Network;
      }
      internal double GetObjValue() {
         return GetDoubleInfo(1);
      }  
      internal double GetInfeasibility() {
         return GetDoubleInfo(3);
      }
      internal bool IsFeasible() {
         return GetIntInfo(5) == 1;
      }
      internal long GetNiterations() {
         return GetLongInfo(20);
      }
   }  
}
