using System;

namespace ILOG.Concert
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
