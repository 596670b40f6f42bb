/*
 * Tuning callback wrapper that reports its type as tuning and reads progress as a double info
 * value.
 */
namespace ILOG.SELVATO {
using ILOG.Concert;
using ILOG.SELVATO;

class CpxTuningCallback : CpxCallback {
  internal CpxTuningCallback(Selvato.Callback usercb) : base(usercb)
	{
	}  

  internal override int GetCBType()
  {
    return Type.Tuning;
  }
  
  internal double GetProgress()
  {
    return GetDoubleInfo(18);
  }
}// CpxTuningCallback
  
}
