using System;

namespace ILOG.Concert
{
	public interface IAddable : ICopyable
	{
		String Name
		{
			get;
			set;
		}
	}
}
