/*
 * Adds MIP queries to the info callback. Objective coefficients are read from the solver's problem
 * through CPXgetobj. Per-node values are read through CPXSgetcallbacknodeinfo, using the current
 * callback data and wherefrom. Each native call is wrapped in CALL, and results come back in
 * one-element or range arrays that the stub fills.
 */
namespace ILOG.SELVATO {
   class CpxMIPCallback : CpxMIPInfoCallback {
      protected internal CpxMIPCallback(ILOG.SELVATO.Selvato.Callback usercb) : base(usercb) {}

      internal override int GetCBType() {
         return Type.MIP;
      }
      internal int WhereFrom() {
         return _wherefrom;
      }
      internal int GetUserThreads() {
         return GetIntInfo(124);
      }
      internal double GetObjCoef(int var) {
         // Passing var as both ends of the range writes exactly one coefficient into the shared
         // _doubleAux buffer, whose first slot is returned.
         CALL(SelvatoStubs.CPXgetobj(GetSelvatoI().GetEnv(), GetSelvatoI().GetLP(), _doubleAux, var, var));
         return _doubleAux[0];
      }
      internal void GetObjCoefs(double[] val, int[] vars) {
         // Makes one call over a range that covers all requested columns. For vars {7, 3, 5} it
         // reads columns 3..7 into a 5-slot array and picks offsets 4, 0 and 2. vars must not be
         // empty.
         int min = vars[0];
         int max = vars[0];
         int i;
         int num = vars.Length;
      
         for(i = 1; i < num; i++) {
            if(vars[i] > max) {
               max = vars[i];
            }else if(vars[i] < min) {
               min = vars[i];
            }
         }
         double[] obj = new double[max - min + 1];
         CALL(SelvatoStubs.CPXgetobj(GetSelvatoI().GetEnv(), GetSelvatoI().GetLP(),
                                   obj, min, max));
      
         for(i = 0; i < num; i++) {
            val[i] = obj[vars[i] - min];
         }
      }
      public virtual long GetCurrentNodeDepth() {
         // Starts at -1, which is returned unchanged if the stub writes nothing; the other node
         // getters use -1 or NaN the same way.
         long[] depth = { -1 };
         CALL(SelvatoStubs.CPXSgetcallbacknodeinfo(GetEnv(), GetCBdata(), GetWherefrom(),
                                                 0L, 222, depth));
         return depth[0];
      }
      public virtual int GetNodeIntInfo(int which) {
         int[] value = { -1 };
         CALL(SelvatoStubs.CPXSgetcallbacknodeinfo(GetEnv(), GetCBdata(), GetWherefrom(),
                                                 0L, which, value));
         return value[0];
      }
      public virtual long GetNodeLongInfo(int which) {
         long[] value = { -1 };
         CALL(SelvatoStubs.CPXSgetcallbacknodeinfo(GetEnv(), GetCBdata(), GetWherefrom(),
                                                 0L, which, value));
         return value[0];
      }
      public virtual double GetNodeDoubleInfo(int which) {
         double[] value = { double.NaN };
         CALL(SelvatoStubs.CPXSgetcallbacknodeinfo(GetEnv(), GetCBdata(), GetWherefrom(),
                                                 0L, which, value));
         return value[0];
      }
  }
}
