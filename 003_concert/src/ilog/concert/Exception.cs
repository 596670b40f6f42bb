using System;

namespace ILOG.CONCERT
{
	public class Exception : System.Exception
	{
		public Exception(String message):base(message) {}
		public Exception():base() {}
	}
}
