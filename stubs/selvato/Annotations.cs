// Stands in for the native SELVATO callable library: long and double
// annotations (as Benders decomposition reads them): named, with a default
// value, and a value for each object of a kind (objective 0, columns 1, rows 2,
// SOS 3, indicator constraints 4, quadratic constraints 5). Values are kept
// with the objects, so deleting an object drops its value. The package does no
// Benders decomposition: the annotations are kept and answered back.
using System;
using System.Collections;

namespace ILOG.SELVATO
{
    /// <summary>An annotation: its name, default and the values set (object -> value).</summary>
    internal class SelvatoAnnotation
    {
        internal string Name;
        internal object Default;            // long or double
        internal readonly Hashtable Values = new Hashtable();
    }

    internal partial class SelvatoProblem
    {
        internal readonly ArrayList LongAnnotations = new ArrayList();     // SelvatoAnnotation
        internal readonly ArrayList DblAnnotations = new ArrayList();

        // The objects of an annotation object type.
        internal IList AnnotatedObjects(int objtype)
        {
            switch (objtype) {
            case 0: return new object[] { Objectives[0] };
            case 1: return Cols;
            case 2: return Rows;
            case 3: return Soss;
            case 4: return Indicators;
            case 5: return QConstrs;
            default: return null;
            }
        }
    }

    public partial class SelvatoStubs
    {
        private static int NewAnnotation(IntPtr env, IntPtr lp, ListOf list, string name, object defval)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            foreach (SelvatoAnnotation a in list(p))
                if (a.Name == name)
                    return CPXERR_DUP_ENTRY;
            SelvatoAnnotation n = new SelvatoAnnotation();
            n.Name = name;
            n.Default = defval;
            list(p).Add(n);
            return 0;
        }

        private static int Annotation(IntPtr env, IntPtr lp, ListOf list, int idx, out SelvatoAnnotation a)
        {
            a = null;
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            if (idx < 0 || idx >= list(p).Count)
                return CPXERR_INDEX_RANGE;
            a = (SelvatoAnnotation)list(p)[idx];
            return 0;
        }

        private static int AnnotationIndex(IntPtr env, IntPtr lp, ListOf list, string name, int[] index_p)
        {
            SelvatoProblem p = Prob(lp);
            if (p == null)
                return NoProblem(env);
            for (int i = 0; i < list(p).Count; i++) {
                if (((SelvatoAnnotation)list(p)[i]).Name == name) {
                    index_p[0] = i;
                    return 0;
                }
            }
            return CPXERR_NAME_NOT_FOUND;
        }

        private static int DelAnnotation(IntPtr env, IntPtr lp, ListOf list, int idx)
        {
            SelvatoAnnotation a;
            int status = Annotation(env, lp, list, idx, out a);
            if (status == 0)
                list(Prob(lp)).RemoveAt(idx);
            return status;
        }

        // The values of objects begin..end of the type (their default when not set).
        private static int GetAnnotations(IntPtr env, IntPtr lp, ListOf list, int idx, int objtype, Array values, int begin, int end)
        {
            SelvatoAnnotation a;
            int status = Annotation(env, lp, list, idx, out a);
            if (status != 0)
                return status;
            IList objs = Prob(lp).AnnotatedObjects(objtype);
            if (objs == null)
                return CPXERR_BAD_ARGUMENT;
            if (!InRange(objs, begin, end))
                return CPXERR_INDEX_RANGE;
            for (int i = begin; i <= end; i++)
                values.SetValue(a.Values.ContainsKey(objs[i]) ? a.Values[objs[i]] : a.Default, i - begin);
            return 0;
        }

        private static int SetAnnotations(IntPtr env, IntPtr lp, ListOf list, int idx, int objtype, int cnt, int[] indices, Array values)
        {
            SelvatoAnnotation a;
            int status = Annotation(env, lp, list, idx, out a);
            if (status != 0)
                return status;
            IList objs = Prob(lp).AnnotatedObjects(objtype);
            if (objs == null)
                return CPXERR_BAD_ARGUMENT;
            if (!InRange(objs, indices, cnt))
                return CPXERR_INDEX_RANGE;
            for (int k = 0; k < cnt; k++)
                a.Values[objs[indices[k]]] = values.GetValue(k);
            return 0;
        }

        private static ArrayList Longs(SelvatoProblem p)
        {
            return p.LongAnnotations;
        }

        private static ArrayList Doubles(SelvatoProblem p)
        {
            return p.DblAnnotations;
        }

        internal static int CPXnewlongannotation(IntPtr env, IntPtr lp, string annotationname_str, long defval)
        {
            return NewAnnotation(env, lp, Longs, annotationname_str, defval);
        }

        internal static int CPXnewdblannotation(IntPtr env, IntPtr lp, string annotationname_str, double defval)
        {
            return NewAnnotation(env, lp, Doubles, annotationname_str, defval);
        }

        internal static int CPXdellongannotation(IntPtr env, IntPtr lp, int idx)
        {
            return DelAnnotation(env, lp, Longs, idx);
        }

        internal static int CPXdeldblannotation(IntPtr env, IntPtr lp, int idx)
        {
            return DelAnnotation(env, lp, Doubles, idx);
        }

        internal static int CPXgetnumlongannotations(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.LongAnnotations.Count;
        }

        internal static int CPXgetnumdblannotations(IntPtr env, IntPtr lp)
        {
            SelvatoProblem p = Prob(lp);
            return p == null ? 0 : p.DblAnnotations.Count;
        }

        internal static int CPXgetlongannotationindex(IntPtr env, IntPtr lp, string annotationname_str, int[] index_p)
        {
            return AnnotationIndex(env, lp, Longs, annotationname_str, index_p);
        }

        internal static int CPXgetdblannotationindex(IntPtr env, IntPtr lp, string annotationname_str, int[] index_p)
        {
            return AnnotationIndex(env, lp, Doubles, annotationname_str, index_p);
        }

        internal static int CPXgetlongannotations(IntPtr env, IntPtr lp, int idx, int objtype, long[] annotation, int begin, int end)
        {
            return GetAnnotations(env, lp, Longs, idx, objtype, annotation, begin, end);
        }

        internal static int CPXgetdblannotations(IntPtr env, IntPtr lp, int idx, int objtype, double[] annotation, int begin, int end)
        {
            return GetAnnotations(env, lp, Doubles, idx, objtype, annotation, begin, end);
        }

        internal static int CPXsetlongannotations(IntPtr env, IntPtr lp, int idx, int objtype, int cnt, int[] indices, long[] values)
        {
            return SetAnnotations(env, lp, Longs, idx, objtype, cnt, indices, values);
        }

        internal static int CPXsetdblannotations(IntPtr env, IntPtr lp, int idx, int objtype, int cnt, int[] indices, double[] values)
        {
            return SetAnnotations(env, lp, Doubles, idx, objtype, cnt, indices, values);
        }
    }
}
