// Stands in for the native SELVATO callable library: MIP starts and their
// files. A MIP optimization checks each start that sets every column (effort
// level NoCheck takes it unchecked) and offers a feasible one to the incumbent
// callback; the best one taken is an incumbent. The package gets one start as
// its solution hint: the best incumbent among them, else the first start.
// Files hold the starts in the XML solution form (SELVATOSolutions).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;
using OperationsResearch;

namespace ILOG.SELVATO
{
    /// <summary>A MIP start: values of some columns, an effort level and a name.</summary>
    internal class SelvatoMipStart
    {
        internal string Name;
        internal int Effort;
        internal SelvatoLinear Values;     // columns with their values
    }

    internal partial class SelvatoProblem
    {
        internal readonly ArrayList MipStarts = new ArrayList();   // SelvatoMipStart
        internal int MipStartNames;                                // default names given so far

        // Removes deleted columns from the cut pools and the MIP starts.
        internal void RemoveFromPools(Hashtable deleted)
        {
            foreach (SelvatoCut c in LazyCons) c.Lin.Remove(deleted);
            foreach (SelvatoCut c in UserCuts) c.Lin.Remove(deleted);
            foreach (SelvatoMipStart s in MipStarts) s.Values.Remove(deleted);
        }
    }

    public partial class SelvatoStubs
    {
        internal const int CPX_MIPSTART_NOCHECK = 5;

        // Sets the values of start s (values of columns it holds are replaced).
        private static void SetStartValues(SelvatoProblem p, SelvatoMipStart s, int beg, int cnt, int[] ind, double[] val)
        {
            for (int k = beg; k < beg + cnt; k++) {
                int at = s.Values.Cols.IndexOf(p.Cols[ind[k]]);
                if (at >= 0)
                    s.Values.Vals[at] = val[k];
                else {
                    s.Values.Cols.Add(p.Cols[ind[k]]);
                    s.Values.Vals.Add(val[k]);
                }
            }
        }

        internal static int CPXaddmipstarts(IntPtr env, IntPtr lp, int mcnt, int nzcnt, int[] beg, int[] varindices,
                                            double[] values, int[] effortlevel, string[] mipstartname)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.Cols, varindices, nzcnt))
                return CPXERR_INDEX_RANGE;
            for (int i = 0; i < mcnt; i++) {
                SelvatoMipStart s = new SelvatoMipStart();
                s.Name = mipstartname != null && mipstartname[i] != null ? mipstartname[i] : "m" + ++p.MipStartNames;
                s.Effort = effortlevel != null ? effortlevel[i] : 0;
                s.Values = new SelvatoLinear(p, 0, 0, varindices, values);
                SetStartValues(p, s, beg[i], (i + 1 < mcnt ? beg[i + 1] : nzcnt) - beg[i], varindices, values);
                p.MipStarts.Add(s);
            }
            return 0;
        }

        internal static int CPXchgmipstarts(IntPtr env, IntPtr lp, int mcnt, int[] mipstartindices, int nzcnt, int[] beg,
                                            int[] varindices, double[] values, int[] effortlevel)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.MipStarts, mipstartindices, mcnt) || !InRange(p.Cols, varindices, nzcnt))
                return CPXERR_INDEX_RANGE;
            for (int i = 0; i < mcnt; i++) {
                SelvatoMipStart s = (SelvatoMipStart)p.MipStarts[mipstartindices[i]];
                SetStartValues(p, s, beg[i], (i + 1 < mcnt ? beg[i + 1] : nzcnt) - beg[i], varindices, values);
                if (effortlevel != null)
                    s.Effort = effortlevel[i];
            }
            return 0;
        }

        internal static int CPXdelmipstarts(IntPtr env, IntPtr lp, int begin, int end)
        {
            return DelRange(env, lp, begin, end, delegate(SelvatoProblem p) { return p.MipStarts; });
        }

        internal static int CPXgetnummipstarts(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.MipStarts.Count;
        }

        internal static int CPXgetmipstartindex(IntPtr env, IntPtr lp, string lname_str, int[] index_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            for (int i = 0; i < p.MipStarts.Count; i++) {
                if (((SelvatoMipStart)p.MipStarts[i]).Name == lname_str) {
                    index_p[0] = i;
                    return 0;
                }
            }
            return CPXERR_NAME_NOT_FOUND;
        }

        internal static unsafe int CPXgetmipstartname_aux(IntPtr env, IntPtr lp, byte** name, byte* namestore, int storespace,
                                                          ref int surplus_p, int begin, int end)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            return GetNames(p.MipStarts, begin, end, name, namestore, storespace, ref surplus_p);
        }

        // The values of starts begin..end, one after the other as beg tells.
        internal static int CPXgetmipstarts(IntPtr env, IntPtr lp, int[] nzcnt_p, int[] beg, int[] varindices, double[] values,
                                            int[] effortlevel, int startspace, int[] surplus_p, int begin, int end)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.MipStarts, begin, end))
                return CPXERR_INDEX_RANGE;
            int n = 0;
            for (int i = begin; i <= end; i++)
                n += ((SelvatoMipStart)p.MipStarts[i]).Values.Cols.Count;
            nzcnt_p[0] = n;
            surplus_p[0] = startspace - n;
            if (surplus_p[0] < 0)
                return CPXERR_NEGATIVE_SURPLUS;
            for (int i = begin, k = 0; i <= end; i++) {
                SelvatoMipStart s = (SelvatoMipStart)p.MipStarts[i];
                if (beg != null) beg[i - begin] = k;
                if (effortlevel != null) effortlevel[i - begin] = s.Effort;
                k = PutLinear(s.Values, varindices, values, k);
            }
            return 0;
        }

        // A full point from a start that sets every column; null otherwise.
        private static double[] StartPoint(SelvatoProblem p, SelvatoMipStart s)
        {
            if (s.Values.Cols.Count < p.Cols.Count)
                return null;
            double[] x = new double[p.Cols.Count];
            for (int k = 0; k < s.Values.Cols.Count; k++)
                x[((SelvatoColumn)s.Values.Cols[k]).Index] = (double)s.Values.Vals[k];
            return x;
        }

        // Checks the MIP starts, offers the feasible ones as candidates and
        // hands the package one as its hint. True when a callback stops.
        internal static bool CheckStarts(IntPtr env, IntPtr lp, SelvatoProblem p, MPModelProto m)
        {
            bool stop = false;
            SelvatoMipStart hint = null;
            foreach (SelvatoMipStart s in p.MipStarts) {
                double[] x = StartPoint(p, s);
                if (!stop && x != null && (s.Effort == CPX_MIPSTART_NOCHECK || Feasible(env, p, x))
                    && Take(env, lp, p, x, CPX_CALLBACK_MIP_INCUMBENT_MIPSTART, ref stop) && p.IncX == x)
                    hint = s;
                hint = hint ?? s;
            }
            if (hint != null) {
                m.SolutionHint = new PartialVariableAssignment();
                for (int k = 0; k < hint.Values.Cols.Count; k++) {
                    m.SolutionHint.VarIndex.Add(((SelvatoColumn)hint.Values.Cols[k]).Index);
                    m.SolutionHint.VarValue.Add((double)hint.Values.Vals[k]);
                }
            }
            return stop;
        }

        // ---- files

        private static string Num(double v)
        {
            return v.ToString("R", CultureInfo.InvariantCulture);
        }

        private static XmlWriter SolutionWriter(string name)
        {
            XmlWriterSettings set = new XmlWriterSettings();
            set.Indent = true;
            return XmlWriter.Create(name, set);
        }

        internal static int CPXwritemipstarts(IntPtr env, IntPtr lp, byte[] filename_str, int begin, int end)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (!InRange(p.MipStarts, begin, end))
                return CPXERR_INDEX_RANGE;
            try {
                using (XmlWriter w = SolutionWriter(ParamString(filename_str))) {
                    w.WriteStartElement("SELVATOSolutions");
                    w.WriteAttributeString("version", "1.2");
                    for (int i = begin; i <= end; i++) {
                        SelvatoMipStart s = (SelvatoMipStart)p.MipStarts[i];
                        w.WriteStartElement("SELVATOSolution");
                        w.WriteAttributeString("version", "1.2");
                        w.WriteStartElement("header");
                        w.WriteAttributeString("problemName", p.Name ?? "");
                        w.WriteAttributeString("solutionName", s.Name);
                        w.WriteAttributeString("solutionIndex", i.ToString(CultureInfo.InvariantCulture));
                        w.WriteAttributeString("MIPStartEffortLevel", s.Effort.ToString(CultureInfo.InvariantCulture));
                        w.WriteEndElement();
                        w.WriteStartElement("variables");
                        for (int k = 0; k < s.Values.Cols.Count; k++)
                            WriteVariable(w, (SelvatoColumn)s.Values.Cols[k], null, (double)s.Values.Vals[k], null);
                        w.WriteEndElement();
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
                return CPXERR_FAIL_OPEN_WRITE;
            }
            return 0;
        }

        private static void WriteVariable(XmlWriter w, SelvatoColumn c, string status, double value, double[] dj)
        {
            w.WriteStartElement("variable");
            w.WriteAttributeString("name", FileName(c));
            w.WriteAttributeString("index", c.Index.ToString(CultureInfo.InvariantCulture));
            if (status != null) w.WriteAttributeString("status", status);
            w.WriteAttributeString("value", Num(value));
            if (dj != null) w.WriteAttributeString("reducedCost", Num(dj[c.Index]));
            w.WriteEndElement();
        }

        // The column an element of a file names: by its name, else by its index.
        private static SelvatoColumn ColumnOf(SelvatoProblem p, XmlElement v)
        {
            string name = v.GetAttribute("name");
            foreach (SelvatoColumn c in p.Cols)
                if (c.Name == name)
                    return c;
            int j;
            return int.TryParse(v.GetAttribute("index"), out j) && j >= 0 && j < p.Cols.Count ? p.Col(j) : null;
        }

        private static double Attr(XmlElement e, string name)
        {
            return double.Parse(e.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        // The solutions of a file in the XML solution form, or null for a file it cannot read.
        private static XmlNodeList ReadSolutions(string name, out int status)
        {
            status = 0;
            if (!File.Exists(name)) {
                status = CPXERR_FAIL_OPEN_READ;
                return null;
            }
            try {
                XmlDocument doc = new XmlDocument();
                doc.Load(name);
                return doc.GetElementsByTagName("SELVATOSolution");
            }
            catch (XmlException e) {
                status = PackageError("not a solution file: " + name + ": " + e.Message);
                return null;
            }
        }

        // Adds the solutions of the file as MIP starts.
        private static int AddStarts(IntPtr env, IntPtr lp, SelvatoProblem p, XmlNodeList sols)
        {
            foreach (XmlElement sol in sols) {
                ArrayList ind = new ArrayList(), val = new ArrayList();
                foreach (XmlElement v in sol.GetElementsByTagName("variable")) {
                    SelvatoColumn c = ColumnOf(p, v);
                    if (c == null)
                        return CPXERR_NAME_NOT_FOUND;
                    ind.Add(c.Index);
                    val.Add(Attr(v, "value"));
                }
                XmlElement h = (XmlElement)sol.GetElementsByTagName("header")[0];
                string effort = h != null ? h.GetAttribute("MIPStartEffortLevel") : "";
                string sname = h != null && h.HasAttribute("solutionName") ? h.GetAttribute("solutionName") : null;
                int status = CPXaddmipstarts(env, lp, 1, ind.Count, new int[1], (int[])ind.ToArray(typeof(int)),
                                             (double[])val.ToArray(typeof(double)),
                                             new int[] { effort.Length > 0 ? int.Parse(effort, CultureInfo.InvariantCulture) : 0 },
                                             new string[] { sname == "incumbent" ? null : sname });
                if (status != 0)
                    return status;
            }
            return 0;
        }

        internal static int CPXreadcopymipstarts(IntPtr env, IntPtr lp, byte[] filename_str)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            int status;
            XmlNodeList sols = ReadSolutions(ParamString(filename_str), out status);
            return sols == null ? status : AddStarts(env, lp, p, sols);
        }
    }
}
