using System;

namespace ILOG.CONCERT
{
	public interface INumVar : INumExpr, ICopyable
	{
		NumVarType Type { get; }

		double LB
		{
			set;
			get;
		}

		double UB
		{
			set;
			get;
		}

		String Name
		{
			set;
			get;
		}
	}
}
