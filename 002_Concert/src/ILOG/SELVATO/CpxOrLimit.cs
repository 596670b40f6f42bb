using System;



namespace ILOG.SELVATO
{
	/// <summary>
	/// Class <code>SearchLimit</code>.
	/// </summary>
	public class CpxOrLimit : Selvato.SearchLimit
	{
        internal Int64 _orLimit;
		internal Int64 _nbOr;
		
		/// <summary>
		/// Constructor of the <code>CpxOrLimit</code> class.
		/// </summary>
		/// <param name="orLimit"> the limit of <b>OR</b> search. </param>
		public CpxOrLimit(Int64 orLimit) : base()
		{
			_orLimit = orLimit; _nbOr = 0;
		}


		/// <summary>
		/// Clear the <b>OR</b> counter.
		/// </summary>
		public override void  Init()
		{
			_nbOr = 0;
		}
		
		
		/// <summary>
		/// Implement the check of the <code>SearchLimit</code>, i.e.,
		/// return true if we have reach <code>orLimit</code> otherwise false.
		/// </summary>
		public override bool Check()
		{
			// The count is compared before it grows, so with orLimit 2 the first three checks see
			// 0, 1, 2 and return false; the fourth returns true.
			if ( _nbOr++ > _orLimit )
				return true;
			else
				return false;
		}
	}
}
