using System;

using ILOG.Concert;


namespace ILOG.SELVATO {

  public partial class Selvato : SelvatoModeler, IDisposable {

      /// <summary>
      /// Generates further solutions of the active MIP into the solution pool.
      /// </summary>
      /// <returns>true if a feasible solution has been found</returns>
      public virtual bool Populate() {
        _cplexi.Populate();
        return _cplexi.IsPfeas();
      }

      /// <summary>Returns the number of solutions in the solution pool.</summary>
      public virtual int GetSolnPoolNsolns() {
        return _cplexi.GetSolnPoolNsolns();
      }

      /// <summary>Returns the number of solutions replaced in the solution pool.</summary>
      public virtual int GetSolnPoolNreplaced() {
        return _cplexi.GetSolnPoolNreplaced();
      }

      /// <summary>Returns the mean objective value of the solutions in the solution pool.</summary>
      public virtual double GetSolnPoolMeanObjValue() {
        return _cplexi.GetSolnPoolMeanObjValue();
      }

      /// <summary>Deletes num solutions from the solution pool, from the solution start on.</summary>
      public virtual void DelSolnPoolSolns(int start, int num) {
        _cplexi.DelSolnPoolSolns(start, num);
      }

      /// <summary>
      /// Adds a diversity filter: a solution enters the pool when the weighted
      /// distance of the variables to the reference values lies between the cutoffs.
      /// </summary>
      public virtual FilterIndex AddDiversityFilter(double lower_cutoff, double upper_cutoff, INumVar[] vars,
                                                    double[] weights, double[] refval, String fname) {
        return _cplexi.AddDiversityFilter(lower_cutoff, upper_cutoff, vars, weights, refval, fname);
      }

      /// <summary>
      /// Adds a range filter: a solution enters the pool when the weighted sum
      /// of the variables lies between lb and ub.
      /// </summary>
      public virtual FilterIndex AddRangeFilter(double lb, double ub, INumVar[] vars, double[] weights, String fname) {
        return _cplexi.AddRangeFilter(lb, ub, vars, weights, fname);
      }

      /// <summary>Deletes a filter of the solution pool.</summary>
      public virtual void DelFilter(FilterIndex filter) {
        _cplexi.DelFilter(filter);
      }

      /// <summary>Returns the filter of the given name.</summary>
      public virtual FilterIndex GetFilterIndex(String name) {
        return _cplexi.GetFilterIndex(name);
      }

      /// <summary>Returns the number of filters of the solution pool.</summary>
      public virtual int GetNfilters() {
        return _cplexi.GetNfilters();
      }

      /// <summary>Returns the type of a filter (FilterType.Diversity or FilterType.Range).</summary>
      public virtual int GetFilterType(FilterIndex filter) {
        return _cplexi.GetFilterType(filter);
      }

      /// <summary>Returns the lower bound (lower cutoff) of a filter.</summary>
      public virtual double GetFilterLowerBound(FilterIndex filter) {
        return _cplexi.GetFilterLowerBound(filter);
      }

      /// <summary>Returns the upper bound (upper cutoff) of a filter.</summary>
      public virtual double GetFilterUpperBound(FilterIndex filter) {
        return _cplexi.GetFilterUpperBound(filter);
      }

      /// <summary>Returns the variables of a filter.</summary>
      public virtual INumVar[] GetFilterVars(FilterIndex filter) {
        return _cplexi.GetFilterVars(filter);
      }

      /// <summary>Returns the weights of a filter.</summary>
      public virtual double[] GetFilterWeights(FilterIndex filter) {
        return _cplexi.GetFilterWeights(filter);
      }

      /// <summary>Returns the reference values of a diversity filter.</summary>
      public virtual double[] GetFilterRefVals(FilterIndex filter) {
        return _cplexi.GetFilterRefVals(filter);
      }

      /// <summary>Replaces the filters of the solution pool by those of a file.</summary>
      public virtual FilterIndex[] ReadFilters(String name) {
        return _cplexi.ReadFilters(name);
      }

      /// <summary>Writes the filters of the solution pool to a file.</summary>
      public virtual void WriteFilters(String name) {
        _cplexi.WriteFilters(name);
      }

      /// <summary>
      /// Computes a vector x that proves the quadratic objective is not convex
      /// (not concave for a maximization): x'Qx &lt; 0 (&gt; 0); vars receives the variables of x.
      /// </summary>
      public virtual void QpIndefCertificate(INumVar[] vars, double[] x) {
        _cplexi.QpIndefCertificate(vars, x);
      }

      /// <summary>Creates a long annotation with the given default value.</summary>
      public virtual LongAnnotation NewLongAnnotation(String name, long defval) {
        return longAnnotations.Create(_cplexi, name, defval);
      }

      /// <summary>Creates a long annotation with default value 0.</summary>
      public virtual LongAnnotation NewLongAnnotation(String name) {
        return NewLongAnnotation(name, 0L);
      }

      /// <summary>Creates a double annotation with the given default value.</summary>
      public virtual DoubleAnnotation NewDoubleAnnotation(String name, double defval) {
        return doubleAnnotations.Create(_cplexi, name, defval);
      }

      /// <summary>Creates a double annotation with default value 0.</summary>
      public virtual DoubleAnnotation NewDoubleAnnotation(String name) {
        return NewDoubleAnnotation(name, 0.0);
      }

      /// <summary>Deletes a long annotation.</summary>
      public virtual void Delete(LongAnnotation annotation) {
        longAnnotations.Del(_cplexi, annotation);
      }

      /// <summary>Deletes a double annotation.</summary>
      public virtual void Delete(DoubleAnnotation annotation) {
        doubleAnnotations.Del(_cplexi, annotation);
      }

      /// <summary>Returns the long annotation of the given name.</summary>
      public virtual LongAnnotation FindLongAnnotation(String name) {
        return longAnnotations.GetByName(_cplexi, name);
      }

      /// <summary>Returns the double annotation of the given name.</summary>
      public virtual DoubleAnnotation FindDoubleAnnotation(String name) {
        return doubleAnnotations.GetByName(_cplexi, name);
      }

      /// <summary>Returns the long annotation of the given index.</summary>
      public virtual LongAnnotation GetLongAnnotation(int index) {
        return longAnnotations.GetAnnotationAt(index);
      }

      /// <summary>Returns the double annotation of the given index.</summary>
      public virtual DoubleAnnotation GetDoubleAnnotation(int index) {
        return doubleAnnotations.GetAnnotationAt(index);
      }

      /// <summary>Returns the number of long annotations.</summary>
      public virtual int GetNumLongAnnotations() {
        return longAnnotations.Size();
      }

      /// <summary>Returns the number of double annotations.</summary>
      public virtual int GetNumDoubleAnnotations() {
        return doubleAnnotations.Size();
      }

      /// <summary>Returns the name of a long annotation.</summary>
      public virtual String GetName(LongAnnotation annotation) {
        return longAnnotations.GetName(_cplexi, annotation);
      }

      /// <summary>Returns the name of a double annotation.</summary>
      public virtual String GetName(DoubleAnnotation annotation) {
        return doubleAnnotations.GetName(_cplexi, annotation);
      }

      /// <summary>Returns the default value of a long annotation.</summary>
      public virtual long GetDefaultValue(LongAnnotation annotation) {
        return longAnnotations.GetDefault(_cplexi, annotation);
      }

      /// <summary>Returns the default value of a double annotation.</summary>
      public virtual double GetDefaultValue(DoubleAnnotation annotation) {
        return doubleAnnotations.GetDefault(_cplexi, annotation);
      }

      /// <summary>Returns the value of a long annotation for the objective, a variable, a range or an SOS.</summary>
      public virtual long GetAnnotation(LongAnnotation annotation, IAddable obj) {
        return longAnnotations.GetAnnotation(this, annotation, obj);
      }

      /// <summary>Returns the value of a double annotation for the objective, a variable, a range or an SOS.</summary>
      public virtual double GetAnnotation(DoubleAnnotation annotation, IAddable obj) {
        return doubleAnnotations.GetAnnotation(this, annotation, obj);
      }

      /// <summary>Sets the values of a long annotation for modeling objects.</summary>
      public virtual void SetAnnotation(LongAnnotation annotation, IAddable[] objs, long[] values) {
        longAnnotations.SetAnnotation(this, annotation, objs, values);
      }

      /// <summary>Sets the value of a long annotation for a modeling object.</summary>
      public virtual void SetAnnotation(LongAnnotation annotation, IAddable obj, long value) {
        SetAnnotation(annotation, new IAddable[] { obj }, new long[] { value });
      }

      /// <summary>Sets the values of a double annotation for modeling objects.</summary>
      public virtual void SetAnnotation(DoubleAnnotation annotation, IAddable[] objs, double[] values) {
        doubleAnnotations.SetAnnotation(this, annotation, objs, values);
      }

      /// <summary>Sets the value of a double annotation for a modeling object.</summary>
      public virtual void SetAnnotation(DoubleAnnotation annotation, IAddable obj, double value) {
        SetAnnotation(annotation, new IAddable[] { obj }, new double[] { value });
      }
  }
}
