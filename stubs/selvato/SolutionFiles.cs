// Stands in for the native SELVATO callable library: solution files in the
// XML solution form (SELVATOSolution: a header with the objective and status,
// the rows with slacks and duals, the columns with values and reduced costs,
// basis statuses for a basic solution). Reading one into a MIP adds it as a
// MIP start; into a linear program, its basis statuses become the basis
// (the values are not a start: the package takes none).
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        private static readonly string[] _basisNames = { "LL", "BS", "UL", "SB" };

        // Writes the incumbent (soln -1) or a solution of the pool.
        internal static int CPXsolwritesolnpool(IntPtr env, IntPtr lp, int soln, byte[] filename_str)
        {
            SelvatoProblem p;
            double[] x;
            int status = PoolPoint(env, lp, soln, out p, out x);
            return status != 0 ? status : WriteSolutions(env, lp, p, soln, soln, false, filename_str);
        }

        // Writes solutions first..last (-1 the incumbent, else of the pool);
        // one as SELVATOSolution, all those of the pool in SELVATOSolutions.
        private static int WriteSolutions(IntPtr env, IntPtr lp, SelvatoProblem p, int first, int last, bool all, byte[] filename_str)
        {
            try {
                using (XmlWriter w = SolutionWriter(ParamString(filename_str))) {
                    if (all) {
                        w.WriteStartElement("SELVATOSolutions");
                        w.WriteAttributeString("version", "1.2");
                    }
                    for (int soln = first; soln <= last; soln++)
                        WriteSolution(env, lp, p, soln, w);
                    w.WriteEndDocument();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
                return CPXERR_FAIL_OPEN_WRITE;
            }
            return 0;
        }

        private static void WriteSolution(IntPtr env, IntPtr lp, SelvatoProblem p, int soln, XmlWriter w)
        {
            SelvatoSolution s = soln == -1 ? p.Soln : null;
            double[] x;
            PoolPoint(env, lp, soln, out p, out x);
            int[] cstat = null, rstat = null;
            if (s != null && s.Pi != null)
                Basis(env, lp, out cstat, out rstat);
            double[] slack = new double[p.Rows.Count];
            CPXslackfromx(env, lp, x, slack);
            w.WriteStartElement("SELVATOSolution");
            w.WriteAttributeString("version", "1.2");
            w.WriteStartElement("header");
            w.WriteAttributeString("problemName", p.Name ?? "");
            w.WriteAttributeString("solutionName", s != null ? "incumbent" : ((SelvatoPoolSolution)p.Pool[soln]).Name);
            w.WriteAttributeString("solutionIndex", soln.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString("objectiveValue", Num(s != null ? s.Obj : CPXEobjfromx(lp, x)));
            w.WriteAttributeString("solutionTypeValue", (s != null && s.Pi != null ? CPX_BASIC_SOLN : CPX_PRIMAL_SOLN).ToString(CultureInfo.InvariantCulture));
            if (s != null) {
                w.WriteAttributeString("solutionStatusValue", s.Stat.ToString(CultureInfo.InvariantCulture));
                w.WriteAttributeString("solutionStatusString", Selvato.SelvatoStatus.GetStatus(s.Stat).ToString());
            }
            w.WriteEndElement();
            w.WriteStartElement("linearConstraints");
            for (int i = 0; i < p.Rows.Count; i++) {
                w.WriteStartElement("constraint");
                w.WriteAttributeString("name", RowName(p, i));
                w.WriteAttributeString("index", i.ToString(CultureInfo.InvariantCulture));
                if (rstat != null) w.WriteAttributeString("status", _basisNames[rstat[i]]);
                w.WriteAttributeString("slack", Num(slack[i]));
                if (s != null && s.Pi != null) w.WriteAttributeString("dual", Num(s.Pi[i]));
                w.WriteEndElement();
            }
            w.WriteEndElement();
            w.WriteStartElement("variables");
            foreach (SelvatoColumn c in p.Cols)
                WriteVariable(w, c, cstat != null ? _basisNames[cstat[c.Index]] : null, x[c.Index], s != null ? s.Dj : null);
            w.WriteEndElement();
            w.WriteEndElement();
        }

        // A solution or MIP start file: MIP starts for a MIP, a basis for a linear program.
        internal static int CPXreadcopystartinfo(IntPtr env, IntPtr lp, byte[] filename_str)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            int status;
            XmlNodeList sols = ReadSolutions(ParamString(filename_str), out status);
            if (sols == null)
                return status;
            if (p.IsMip())
                return AddStarts(env, lp, p, sols);
            if (sols.Count == 0)
                return 0;
            XmlElement sol = (XmlElement)sols[0];
            int[] c = new int[p.Cols.Count], r = new int[p.Rows.Count];
            bool any = false;
            foreach (XmlElement v in sol.GetElementsByTagName("variable")) {
                SelvatoColumn col = ColumnOf(p, v);
                int k = Array.IndexOf(_basisNames, v.GetAttribute("status"));
                if (col != null && k >= 0) { c[col.Index] = k; any = true; }
            }
            foreach (XmlElement e in sol.GetElementsByTagName("constraint")) {
                int i, k = Array.IndexOf(_basisNames, e.GetAttribute("status"));
                if (int.TryParse(e.GetAttribute("index"), out i) && i >= 0 && i < r.Length && k >= 0)
                    r[i] = k;
            }
            if (any)
                return CPXcopybase(env, lp, c, r);
            return 0;
        }
    }
}
