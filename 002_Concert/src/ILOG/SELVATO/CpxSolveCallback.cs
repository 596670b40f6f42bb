/*
 * Lets a solve callback give the node LP a starting point and tell the solver to use the node's
 * solution. SetStart scatters the caller's values for selected columns and rows into zero-filled
 * full-size arrays. If GetRedLP is non-null, these arrays are converted with CPXcrushx and
 * CPXcrushpi against the model's LP. The result is then copied as the node LP's start.
 */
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
			return Type.Solve;
		}

		internal virtual void SetStart(double[] x, INumVar[] var, int xstart, int xnum, double[] pi, IRange[] rng, int cstart, int cnum)
		{
			int xend = xstart + xnum;
			// varIndices and rngIndices are sized to their end positions and filled only from the
			// start, so they line up with x and pi for the index overload.
			int[] varIndices = new int[xend];
			for (int i = xstart; i < xend; i++)
			{
				varIndices[i] = GetVarIndexValue(var[i]);
			}

			int cend = cstart + cnum;
			int[] rngIndices = new int[cend];
			for (int i = cstart; i < cend; i++)
			{
				rngIndices[i] = GetIndexValue(rng[i]);
			}

			SetStart(x, varIndices, xstart, xnum, pi, rngIndices, cstart, cnum);
		}

		internal void UseSolution()
		{
			SetUserAction(2);
		}

		internal void SetStart(double[] x, int[] var, int xstart, int xnum, double[] pi, int[] rng, int cstart, int cnum)
		{
			int ncols = GetNcols();
			int nrows = GetNrows();
			// Sizes come from GetNcols and GetNrows when GetRedLP is non-null, and from the node
			// LP itself otherwise.
			bool presolved = GetRedLP() != System.IntPtr.Zero;
			if (!presolved)
			{
				ncols = SelvatoStubs.CPXgetnumcols(GetEnv(), GetNodeLP());
				nrows = SelvatoStubs.CPXgetnumrows(GetEnv(), GetNodeLP());
			}

			double[] origX = new double[ncols];
			double[] origPi = new double[nrows];
			for (int i = 0; i < ncols; i++)
			{
				origX[i] = 0.0;
			}

			for (int i = 0; i < nrows; i++)
			{
				origPi[i] = 0.0;
			}

			// Only the selected entries are scattered. For example, var {4}, x {2.5}, xstart 0 and
			// xnum 1 set origX[4]=2.5 and leave every other entry at 0.
			if (var != null && x != null && xnum > 0)
			{
				int end = xstart + xnum;
				for (int i = xstart; i < end; i++)
				{
					origX[var[i]] = x[i];
				}
			}

			if (rng != null && pi != null && cnum > 0)
			{
				int end = cstart + cnum;
				for (int i = cstart; i < end; i++)
				{
					origPi[rng[i]] = pi[i];
				}
			}

			if (presolved)
			{
				double[] crushedX = null;
				double[] crushedPi = null;
				// The converted arrays are sized to the node LP. Each stays null when no primal or
				// dual values were given, so copystart receives null for that part.
				if (var != null && x != null && xnum > 0)
				{
					crushedX = new double[SelvatoStubs.CPXgetnumcols(GetEnv(), GetNodeLP())];
					for (int i2 = 0; i2 < crushedX.Length; i2++)
					{
						crushedX[i2] = 0.0;
					}

					CALL(
						SelvatoStubs.CPXcrushx(GetSelvatoI().GetEnv(), GetSelvatoI().GetLP(), origX, crushedX));
				}

				if (rng != null && pi != null && cnum > 0)
				{
					crushedPi = new double[SelvatoStubs.CPXgetnumrows(GetEnv(), GetNodeLP())];
					for (int i2 = 0; i2 < crushedPi.Length; i2++)
					{
						crushedPi[i2] = 0.0;
					}

					CALL(
						SelvatoStubs.CPXcrushpi(GetSelvatoI().GetEnv(), GetSelvatoI().GetLP(), origPi, crushedPi));
				}

				double[] startX = ((var != null) ? crushedX : null);
				double[] startPi = ((rng != null) ? crushedPi : null);
				CALL(
					SelvatoStubs.CPXcopystart(GetEnv(), GetNodeLP(), null, null, startX, null, null, startPi));
				return;
			}

			// A null var or rng sends null for that part, even though origX or origPi was built.
			double[] origStartX = ((var != null) ? origX : null);
			double[] origStartPi = ((rng != null) ? origPi : null);
			CALL(
				SelvatoStubs.CPXcopystart(GetEnv(), GetNodeLP(), null, null, origStartX, null, null, origStartPi));
		}
	}
}
