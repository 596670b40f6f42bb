using System;

namespace ILOG.CONCERT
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
