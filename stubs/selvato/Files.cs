// Stands in for the native SELVATO callable library: model files. The package
// Google.OrTools writes and reads them, in LP or MPS form by the file type or
// the file's extension. The package writes LP files in the sectioned form
// (Maximize, Subject To, Bounds, Binaries, Generals, End) but reads only its
// own statement form: the stand-in rewrites the one into the other.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Google.OrTools.ModelBuilder;
using OperationsResearch;

namespace ILOG.SELVATO
{
    public partial class SelvatoStubs
    {
        // "lp" or "mps", or null for a form the package does not have.
        private static string FileType(string name, byte[] filetype)
        {
            string type = filetype != null ? ParamString(filetype) : Path.GetExtension(name).TrimStart('.');
            type = type.ToLowerInvariant();
            return type == "lp" || type == "mps" ? type : null;
        }

        private static readonly Regex _lpName = new Regex(@"^[A-Za-z_][\w.\[\]]*$");

        // The sectioned LP text in the statement form the package reads:
        // statements end with ';', variables are free unless bounded (in the
        // sectioned form they are at least 0), "int" lists the integer ones.
        // Null for quadratic terms, which the statement form does not have.
        internal static string PackageLp(string text)
        {
            StringBuilder b = new StringBuilder();
            ArrayList vars = new ArrayList(), ints = new ArrayList();
            Hashtable bounded = new Hashtable();
            string section = null;
            foreach (string raw in text.Split('\n')) {
                string line = raw.Trim(), key = line.ToLowerInvariant();
                if (line.Length == 0 || line.StartsWith("\\"))
                    continue;
                if (line.IndexOf('[') >= 0)
                    return null;
                if (key == "maximize" || key == "minimize" || key == "maximum" || key == "minimum") {
                    b.Append(key.Substring(0, 3)).Append(':');
                    section = "obj";
                }
                else if (key == "subject to" || key == "such that" || key == "st" || key == "s.t.") {
                    b.Append(";\n");
                    section = "rows";
                }
                else if (key == "bounds" || key == "binaries" || key == "binary" || key == "generals" || key == "general" || key == "integers")
                    section = key.Substring(0, 3);
                else if (key == "end")
                    break;
                else if (section == "obj" || section == "rows") {
                    int colon = line.IndexOf(':');
                    string expr = section == "obj" && colon >= 0 ? line.Substring(colon + 1) : line;
                    foreach (string w in expr.Substring(Math.Max(0, expr.IndexOf(':') + 1)).Split(' '))
                        if (_lpName.IsMatch(w) && !vars.Contains(w))
                            vars.Add(w);
                    b.Append(' ').Append(expr).Append(section == "rows" ? ";\n" : "");
                }
                else if (section == "bou") {
                    foreach (string v in line.Split(' '))
                        if (_lpName.IsMatch(v) && v != "free" && v != "inf")
                            bounded[v] = true;
                    line = Regex.Replace(line, @"^-inf\s*<=\s*|\s*<=\s*\+?inf$", "");
                    if (key.EndsWith(" free") || _lpName.IsMatch(line) || line.EndsWith(">= -inf"))
                        continue;
                    b.Append(line).Append(";\n");
                }
                else if (section == "bin" || section == "gen" || section == "int") {
                    foreach (string v in line.Split(' ')) {
                        ints.Add(v);
                        if (section == "bin") {
                            bounded[v] = true;
                            b.Append("0 <= ").Append(v).Append(" <= 1;\n");
                        }
                    }
                }
            }
            foreach (string v in vars)
                if (!bounded.ContainsKey(v))
                    b.Append(v).Append(" >= 0;\n");
            if (ints.Count > 0)
                b.Append("int ").Append(String.Join(", ", (string[])ints.ToArray(typeof(string)))).Append(";\n");
            return b.ToString();
        }

        internal static int CPXwriteprob(IntPtr env, IntPtr lp, byte[] filename, byte[] filetype)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            string name = ParamString(filename), type = FileType(name, filetype);
            if (type == null)
                return PackageError("Google.OrTools writes LP and MPS files, not " + name + ".");
            string unsupported;
            MPModelProto m = ToProto(p, null, out unsupported);
            if (unsupported != null)
                return PackageError("Google.OrTools cannot take " + unsupported + ".");
            string text;
            using (ModelBuilderHelper h = Helper(m))
                text = type == "lp" ? h.ExportToLpString(false) : h.ExportToMpsString(false);
            if (text.Length == 0)
                return PackageError("Google.OrTools cannot write this model in " + type.ToUpperInvariant() + " form.");
            return WriteFile(name, text);
        }

        // Writes the text to the file: 0, or CPXERR_FAIL_OPEN_WRITE when it cannot be opened.
        internal static int WriteFile(string name, string text)
        {
            try {
                File.WriteAllText(name, text);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
                return CPXERR_FAIL_OPEN_WRITE;
            }
            return 0;
        }

        // Replaces the model by the one in the file.
        internal static int CPXreadcopyprob(IntPtr env, IntPtr lp, byte[] filename, byte[] filetype)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            string name = ParamString(filename), type = FileType(name, filetype);
            if (type == null)
                return PackageError("Google.OrTools reads LP and MPS files, not " + name + ".");
            if (!File.Exists(name))
                return CPXERR_FAIL_OPEN_READ;
            using (ModelBuilderHelper h = new ModelBuilderHelper()) {
                string text = type == "lp" ? PackageLp(File.ReadAllText(name)) : null;
                if (type == "lp" && text == null)
                    return PackageError("Google.OrTools reads no quadratic terms in LP files: " + name + ".");
                if (!(type == "lp" ? h.ImportFromLpString(text) : h.ImportFromMpsFile(name)))
                    return PackageError("Google.OrTools cannot read " + name + ".");
                FromProto(p, Proto(h));
            }
            return 0;
        }
    }
}
