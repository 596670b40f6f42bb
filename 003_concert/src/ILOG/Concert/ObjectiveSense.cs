using System;

namespace ILOG.Concert
{

	public abstract class ObjectiveSense
	{
		public static readonly ObjectiveSense Minimize = new _Minimize();
		public static readonly ObjectiveSense Maximize = new _Maximize();

		public ObjectiveSense()
		{
		}

		public abstract int GetValue();

		private class _Minimize : ObjectiveSense
		{
			public override String ToString()
			{
				return "Minimize";
			}

			public override int GetValue()
			{
				return 1;
			}
		}

		private class _Maximize : ObjectiveSense
		{
			public override String ToString()
			{
				return "Maximize";
			}

			public override int GetValue()
			{
				return -1;
			}
		}
	}
}
