using System;

namespace ILOG.Concert
{
	public class Exception : System.Exception
	{
		public Exception(String message):base(message) {}
		public Exception():base() {}
	}
}
