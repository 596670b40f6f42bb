using System;

namespace ILOG.Concert
{
	public abstract class NumVarType
	{
		public static readonly NumVarType Float = new _Float();
		public static readonly NumVarType Int = new _Int();
		public static readonly NumVarType Bool = new _Bool();

		public NumVarType()
		{
		}

		public abstract int GetTypeValue();

		private class _Float : NumVarType
		{
			public override String ToString()
			{
				return "Float";
			}

			public override int GetTypeValue()
			{
				return 0;
			}
		}

		private class _Int : NumVarType
		{
			public override String ToString()
			{
				return "Int";
			}

			public override int GetTypeValue()
			{

				return 1;
			}
		}

		private class _Bool : NumVarType
		{
			public override String ToString()
			{
				return "Bool";
			}

			public override int GetTypeValue()
			{

				return 2;
			}
		}
	}
}
