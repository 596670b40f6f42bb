using ILOG.Concert;
using ILOG.SELVATO;

namespace ILOG.SELVATO
{
	internal class CpxSolveCallback : CpxHSCallback
	{
		internal CpxSolveCallback(Selvato.Callback usercb) : base(usercb)
		{
		}

		internal override int GetCBType()
		{
			return 16;
		}

		internal virtual void SetStart(double[] x, INumVar[] var, int xstart, int xnum, double[] pi, IRange[] rng, int cstart, int cnum)
		{
			int num = xstart + xnum;
			int[] array = new int[num];
			for (int i = xstart; i < num; i++)
			{
				array[i] = GetVarIndexValue(var[i]);
			}

			int num2 = cstart + cnum;
			int[] array2 = new int[num2];
			for (int i = cstart; i < num2; i++)
			{
				array2[i] = GetIndexValue(rng[i]);
			}

			SetStart(x, array, xstart, xnum, pi, array2, cstart, cnum);
		}

		internal void UseSolution()
		{
			SetUserAction(2);
		}

		internal void SetStart(double[] x, int[] var, int xstart, int xnum, double[] pi, int[] rng, int cstart, int cnum)
		{
			int num = GetNcols();
			int num2 = GetNrows();
			bool flag = GetRedLP() != System.IntPtr.Zero;
			if (!flag)
			{
				num = SelvatoStubs.CPXgetnumcols(GetEnv(), GetNodeLP());
				num2 = SelvatoStubs.CPXgetnumrows(GetEnv(), GetNodeLP());
			}

			double[] array = new double[num];
			double[] array2 = new double[num2];
			for (int i = 0; i < num; i++)
			{
				array[i] = 0.0;
			}

			for (int i = 0; i < num2; i++)
			{
				array2[i] = 0.0;
			}

			if (var != null && x != null && xnum > 0)
			{
				int num3 = xstart + xnum;
				for (int i = xstart; i < num3; i++)
				{
					array[var[i]] = x[i];
				}
			}

			if (rng != null && pi != null && cnum > 0)
			{
				int num3 = cstart + cnum;
				for (int i = cstart; i < num3; i++)
				{
					array2[rng[i]] = pi[i];
				}
			}

			if (flag)
			{
				double[] array3 = null;
				double[] array4 = null;
				if (var != null && x != null && xnum > 0)
				{
					array3 = new double[SelvatoStubs.CPXgetnumcols(GetEnv(), GetNodeLP())];
					for (int i2 = 0; i2 < array3.Length; i2++)
					{
						array3[i2] = 0.0;
					}

					CALL(
						SelvatoStubs.CPXcrushx(GetSelvatoI().GetEnv(), GetSelvatoI().GetLP(), array, array3));
				}

				if (rng != null && pi != null && cnum > 0)
				{
					array4 = new double[SelvatoStubs.CPXgetnumrows(GetEnv(), GetNodeLP())];
					for (int i2 = 0; i2 < array4.Length; i2++)
					{
						array4[i2] = 0.0;
					}

					CALL(
						SelvatoStubs.CPXcrushpi(GetSelvatoI().GetEnv(), GetSelvatoI().GetLP(), array2, array4));
				}

				double[] array5 = ((var != null) ? array3 : null);
				double[] array6 = ((rng != null) ? array4 : null);
				CALL(
					SelvatoStubs.CPXcopystart(GetEnv(), GetNodeLP(), null, null, array5, null, null, array6));
				return;
			}

			double[] array7 = ((var != null) ? array : null);
			double[] array8 = ((rng != null) ? array2 : null);
			CALL(
				SelvatoStubs.CPXcopystart(GetEnv(), GetNodeLP(), null, null, array7, null, null, array8));
		}
	}
}
