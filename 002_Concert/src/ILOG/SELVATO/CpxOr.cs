using System;
using ILOG.Concert;

namespace ILOG.SELVATO
{
	/// <summary>
	/// Class that represent an or.
	/// </summary>
	[Serializable]
	public class CpxOr: CpxLogical, IOr
	{
		/// <summary>
		/// Only passes false to CpxLogical as its third argument.
		/// </summary>
		public CpxOr(SelvatoI cpxi, String name): base(cpxi, name, false) { }
	}
}
