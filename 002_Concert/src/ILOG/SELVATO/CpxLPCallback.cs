/*
 * Exposes a callback's progress values as typed getters, each reading one fixed info code through
 * the base class's GetDoubleInfo, GetIntInfo or GetLongInfo. The objective and feasibility getters
 * choose their source by GetWherefrom().
 */
namespace ILOG.SELVATO {
   class CpxLPCallback : CpxOptimizationCallback {
      internal int _type;
      internal CpxLPCallback(ILOG.SELVATO.Selvato.Callback usercb, int type) : base(usercb) {
         _type = type;
      }
      /// <summary>
      /// Returns the type given to the constructor, so one class serves more than one callback
      /// type.
      /// </summary>
      internal override int GetCBType() {
         return _type;
      }
      internal double GetObjValue() {
         // When wherefrom is 2 this reads double code 2, the same code GetDualObjValue uses;
         // otherwise it reads code 1.
         if (GetWherefrom() == 2) {
            return GetDoubleInfo(2);
         } else {
            return GetDoubleInfo(1);
         }
      }
      internal double GetDualObjValue() {
         return GetDoubleInfo(2);
      }
      internal double GetInfeasibility() {
         return GetDoubleInfo(3);
      }
      internal double GetDualInfeasibility() { 
         return GetDoubleInfo(4);
      }
      internal bool IsFeasible() {
         // This is the reverse of IsDualFeasible. With wherefrom 2, this getter tests for
         // nonpositive infeasibility and IsDualFeasible reads an int flag; otherwise the roles
         // swap.
         if (GetWherefrom() == 2) {
            return GetInfeasibility() <= 0.0;
         } else {
            return GetIntInfo(5) == 1;
         }
      }
      internal bool IsDualFeasible() {
         if (GetWherefrom() == 2) {
            return GetIntInfo(6) == 1;
         } else {
            return GetDualInfeasibility() <= 0.0;
         }
      }
      internal long GetNiterations() {
         return GetLongInfo(20);
      }   
      internal long GetNprimalPushes() {
         return GetLongInfo(21);
      }   
      internal long GetNprimalExchanges() {
         return GetLongInfo(22);
      }   
      internal long GetNdualPushes() {
         return GetLongInfo(23);
      }   
      internal long GetNdualExchanges() {
         return GetLongInfo(24);
      }
      internal int GetNsuperbasics() {
         return GetIntInfo(12);
      }
   }
}
