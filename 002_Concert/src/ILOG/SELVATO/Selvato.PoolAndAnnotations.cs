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
