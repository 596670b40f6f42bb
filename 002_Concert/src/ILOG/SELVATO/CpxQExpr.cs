using System;
using System.Text;
using ILOG.Concert;
using ILOG.SELVATO;

namespace ILOG.SELVATO
{
	/// <summary>
	/// This class is the root for expressions that contain more than linear
	/// terms.
	/// </summary>
	[Serializable()]
	public abstract class CpxQExpr : CpxNumExpr
  , CpxCopyable
  {
    internal int _num;
    internal double[] _val;
    internal CpxNumVar[] _var1;
    internal CpxNumVar[] _var2;
    private const int INITIAL_BUFFER_SIZE = 8;

    /// <summary>
    /// Use clone to make a copy of an expression.
    /// In subclasses, make sure that the covariant result type is appropriate. 
    /// for instance, CpxL/Q/QLNumExpr should return CpxL/Q/QLNumExpr.
    /// </summary>
    /// <returns> the clone expression</returns>
    abstract public CpxQExpr MakeClone();

    abstract public ICopyable MakeClone(CloneManager copy);

    /// <summary>
    /// default constructor
    /// </summary>
    public CpxQExpr()
    {
      _num = 0;
      _val = new double[INITIAL_BUFFER_SIZE];
      _var1 = new CpxNumVar[INITIAL_BUFFER_SIZE];
      _var2 = new CpxNumVar[INITIAL_BUFFER_SIZE];
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="val"> array of coefficients</param>
    /// <param name="var1"> array of cpxVar</param>
    /// <param name="var2"> array of cpxVar</param>
    /// <param name="start"> beginning of valid range in val</param>
    /// <param name="num"> number of valid terms in val</param>
    public CpxQExpr(double[] val, CpxNumVar[] var1, CpxNumVar[] var2, int start, int num) :
      this()
    {
      // this() runs first, so the buffers exist before terms are appended.
      AddCoefs(var1, var2, val, start, num);
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="val"> array of integer coefficients</param>
    /// <param name="var1"> array of cpxVar</param>
    /// <param name="var2"> array of cpxVar</param>
    /// <param name="start"> beginning of valid range in val</param>
    /// <param name="num"> number of valid terms in val</param>
    public CpxQExpr(int[] val, CpxNumVar[] var1, CpxNumVar[] var2, int start, int num) :
      this()
    {
      AddCoefs(var1, var2, val, start, num);
    }

    public void VisitChildren(ICopyableVisitor visitor)
    {
    }

    public virtual Object Accept(CpxExprVisitor v)
    {
      return v.VisitQExpr(this);
    }

    /// <summary>
    /// Remove all the terms associated with marked sub variables.
    /// </summary>
    /// <param name="mark"> </param>
    internal virtual void RemoveVars(SelvatoIndex mark)
    {
      int j, i;
      // Stable in-place compaction: i is the next write slot, j the read slot, and kept terms keep
      // their relative order.
      for (j = i = 0; j < _num; ++j)
      {
        // Sub variables are purged of the mark first, before their own index is tested.
        if (_var1[j] is CpxSubVar)
          _var1[j].RemoveVars(mark);
        if (_var2[j] is CpxSubVar)
          _var2[j].RemoveVars(mark);
        // A term is dropped when either of its variables carries the mark.
        if (_var1[j]._varIndex != mark && _var2[j]._varIndex != mark)
        {
          if (i < j)
          {
            _var1[i] = _var1[j];
            _var2[i] = _var2[j];
            _val[i] = _val[j];
          }
          ++i;
        }
      }
      // Tail slots are cleared so the arrays no longer reference removed variables.
      for (int k = i; k < _num; ++k)
      {
        _var1[k] = null;
        _var2[k] = null;
        _val[k] = 0.0;
      }
      _num = i;
    }

    /// <summary>
    /// Get the number of quadratic terms.
    /// </summary>
    /// <returns> number of quadratic terms in expression</returns>
    public int GetNum()
    {
      return _num;
    }

    /// <summary>
    /// Get the quadratic coefficients of this quadratic expression.
    /// </summary>
    /// <returns> the array of quadratic coefficients.</returns>
    public double[] GetValues()
    {
      // Returns the internal buffer. Its length is the capacity, only the first GetNum() entries
      // are terms, and writes through it change this expression.
      return _val;
    }

    /// <summary>
    /// Get the first variables of the quadratic part of the expression.
    /// </summary>
    /// <returns> array of the first variables in the quadratic part of the
    /// expression.</returns>
    public CpxNumVar[] GetNumVar1()
    {
      // Same as GetValues: the internal buffer, of which only the first GetNum() entries are live.
      return _var1;
    }

    /// <summary>
    /// Get the second variables of the quadratic part of the expression.
    /// </summary>
    /// <returns> array of the second variables in the quadratic part of the
    /// expression.</returns>
    public CpxNumVar[] GetNumVar2()
    {
      return _var2;
    }

    /// <summary>
    /// Make space for n new terms.
    /// </summary>
    internal virtual void MakeSpace(int n)
    {
      // Callers must call this before writing at _val[_num]. Afterwards at least n + 1 free slots
      // remain.
      int newsize = _val.Length;
      if (_num + n >= newsize)
      {
        // Doubles the capacity until it exceeds _num + n. The test is strict, so a buffer that
        // would become exactly full still grows. Example: capacity 8, 6 terms and n = 2 gives 8 >=
        // 8, so capacity becomes 16. With n = 12 it goes 8, 16, 32.
        for (; _num + n >= newsize; newsize *= 2) ;
        double[] newv = new double[newsize];
        CpxNumVar[] newv1 = new CpxNumVar[newsize];
        CpxNumVar[] newv2 = new CpxNumVar[newsize];
        // Only the first _num entries are live, so only those are copied. The rest of the new
        // arrays start as 0.0 and null.
        Array.Copy(_val, 0, newv, 0, _num);
        Array.Copy(_var1, 0, newv1, 0, _num);
        Array.Copy(_var2, 0, newv2, 0, _num);
        _val = newv;
        _var1 = newv1;
        _var2 = newv2;
      }
    }

    /// <summary>
    /// Copy the internals of this expression to another.
    /// In subclasses make sure to redefine the contravariant type of the
    /// argument.
    /// For instance CpxQLNumExpr should define CopyTo(q:CpxQLNumExpr)
    /// even though it is perfectly valid to define it as CopyTo(q:CpxQExpr)
    /// from a Java type safety standpoint.
    /// </summary>
    /// <param name="q"> the target expression</param>
    /// <returns> the target expression after it is modified</returns>
    public virtual CpxQExpr CopyTo(CpxQExpr q)
    {
      // The target gets fresh arrays of the same capacity, so later edits to either expression do
      // not affect the other. The variables themselves are shared.
      q._num = _num;
      q._val = new double[_val.Length];
      q._var1 = new CpxNumVar[_var1.Length];
      q._var2 = new CpxNumVar[_var2.Length];
      Array.Copy(_val, 0, q._val, 0, _num);
      Array.Copy(_var1, 0, q._var1, 0, _num);
      Array.Copy(_var2, 0, q._var2, 0, _num);
      return q;
    }

    internal void Add(CpxQExpr quad)
    {
      AddCoefs(quad._var1, quad._var2, quad._val, 0, quad._num);
    }

    /// <summary>
    /// Add one quadratic term.
    /// </summary>
    /// <param name="var1"> the first variable</param>
    /// <param name="var2"> the second variable</param>
    /// <param name="val"> the value of coefficient</param>
    internal virtual void AddCoef(CpxNumVar var1, CpxNumVar var2, double val)
    {
      MakeSpace(1);
      _var1[_num] = var1;
      _var2[_num] = var2;
      _val[_num] = val;
      ++_num;
    }

    /// <summary>
    /// Add multiple terms together
    /// </summary>
    /// <param name="var1"> array of cpxVar</param>
    /// <param name="var2"> array of cpxVar</param>
    /// <param name="val"> array of coefficients</param>
    /// <param name="start"> beginning of valid range in val</param>
    /// <param name="num"> number of valid terms in val</param>
    internal virtual void AddCoefs(CpxNumVar[] var1, CpxNumVar[] var2, double[] val,
      int start, int num)
    {
      // Zero or negative num adds nothing and leaves capacity unchanged. start + num must lie
      // within all three source arrays.
      if (num > 0)
      {
        MakeSpace(num);
        Array.Copy(var1, start, _var1, _num, num);
        Array.Copy(var2, start, _var2, _num, num);
        Array.Copy(val, start, _val, _num, num);
        _num += num;
      }
    }

    /// <summary>
    /// Add multiple quadratic terms together.
    /// </summary>
    /// <param name="var1"> array of cpxVar</param>
    /// <param name="var2"> array of cpxVar</param>
    /// <param name="val"> array of integer coefficients</param>
    /// <param name="start"> beginning of valid range in val</param>
    /// <param name="num"> number of valid terms in val</param>
    internal virtual void AddCoefs(CpxNumVar[] var1, CpxNumVar[] var2, int[] val,
      int start, int num)
    {
      if (num > 0)
      {
        MakeSpace(num);
        Array.Copy(var1, start, _var1, _num, num);
        Array.Copy(var2, start, _var2, _num, num);
        // Integer coefficients are widened one by one into the double buffer.
        for (int k = 0; k < num; ++k)
          _val[_num + k] = val[start + k];
        _num += num;
      }
    }

    internal virtual void AddCoefs(CpxQExpr quad)
    {
      AddCoefs(quad._var1, quad._var2, quad._val, 0, quad._num);
    }

    /// <summary>
    /// Multiply each coefficient by x.
    /// </summary>
    /// <param name="x"> the scaling factor</param>
    internal virtual void ScaleBy(double x)
    {
      for (int k = 0; k < _num; ++k)
        _val[k] *= x;
    }

    /// <summary>
    /// Remove the term at position i from the expression.
    /// </summary>
    /// <param name="i"> the position of the term to be removed</param>
    internal void Remove(int i)
    {
      // Moves the last term into slot i instead of shifting the others. This is constant time, but
      // it changes term order. i must lie in [0, _num); when i is the last slot, the term is
      // simply dropped.
      int last = --_num;
      _val[i] = _val[last];
      _var1[i] = _var1[last];
      _var2[i] = _var2[last];
      _var1[last] = null;
      _var2[last] = null;
    }

    /// <summary>
    /// Remove all marked variables.
    /// </summary>
    internal void RemoveMarked()
    {
      int i = 0;
      // Same stable compaction as RemoveVars, keeping only terms whose two variables are both
      // unmarked.
      for (int j = 0; j < _num; ++j)
        if (!_var1[j].IsMarked() && !_var2[j].IsMarked())
        {
          _var1[i] = _var1[j];
          _var2[i] = _var2[j];
          _val[i] = _val[j];
          ++i;
        }
      for (int k = i; k < _num; ++k)
      {
        _var1[k] = null;
        _var2[k] = null;
      }
      _num = i;
    }

    /// <summary>
    /// Remove an array of variables.
    /// </summary>
    /// <param name="var"> </param>
    /// <param name="start"> beginning of valid range in var</param>
    /// <param name="num"> number of valid terms in var</param>
    public virtual void Remove(INumVar[] var, int start, int num)
    {
      // Marks every listed variable, drops all terms touching a marked one in a single pass, then
      // unmarks them so the marks do not carry into later calls. Every element in [start, start +
      // num) must be a CpxNumVar, or the cast throws.
      int end = start + num;
      for (int j = start; j < end; ++j)
        ((CpxNumVar) var[j]).Mark(-1);
      RemoveMarked();
      for (int j = start; j < end; ++j)
        ((CpxNumVar) var[j]).Unmark();
    }

    /// <summary>
    /// Remove all terms that involve the argument variable.
    /// </summary>
    /// <param name="var"> </param>
    internal virtual void Remove(CpxNumVar var)
    {
      int j = 0;
      int k;
      for (k = 0; k < _num; ++k)
        if (_var1[k] != var && _var2[k] != var)
        {
          _val[j] = _val[k];
          _var1[j] = _var1[k];
          _var2[j] = _var2[k];
          ++j;
        }
      for (k = j; k < _num; ++k)
      {
        _var1[k] = null;
        _var2[k] = null;
      }
      _num = j;
    }

    /// <summary>
    /// Removes all the quadratic terms from this quadratic expression.
    /// </summary>
    public virtual void Clear()
    {
      // Capacity is kept; only the references held by live terms are cleared.
      for (int j = 0; j < _num; ++j)
      {
        _var1[j] = null;
        _var2[j] = null;
      }
      _num = 0;
    }

    /// <summary>
    /// Shell sort with gaps num/2, num/4, ..., 1. It orders terms by the index value of x1, then by
    /// that of x2, and moves val, x1 and x2 together so each triple stays one term.
    /// </summary>
    internal static int SortQ(int num, double[] val, CpxNumVar[] x1,
      CpxNumVar[] x2)
    {
      // Zero or one term needs neither sorting nor merging, so the count is returned unchanged.
      if (num < 2)
        return num;
      int i, j;
      double h;
      int k;
      for (k = num / 2; k > 0; k /= 2)
        for (j = 0; j < num - k; ++j)
        {
          for (i = j; i >= 0;)
          {
            int l = i + k;
            // Stops sinking once the pair at i is not greater than the pair at i + k; equal pairs
            // stay where they are.
            if (x1[i].GetVarIndexValue() <= x1[l].GetVarIndexValue() && (x1[i].GetVarIndexValue()
                                                                         != x1[l].GetVarIndexValue() ||
                x2[i].GetVarIndexValue() <= x2[l].GetVarIndexValue()))
              break;
            h = val[i];
            val[i] = val[l];
            val[l] = h;
            CpxNumVar tempVar = x1[i];
            x1[i] = x1[l];
            x1[l] = tempVar;
            tempVar = x2[i];
            x2[i] = x2[l];
            x2[l] = tempVar;
            i = i - k;
          }
        }

      // Merges each run of equal (x1, x2) pairs into the first term of the run by summing the
      // coefficients. Example: (a,b,2), (a,b,3), (a,c,1) becomes (a,b,5), (a,c,1), and 2 is
      // returned. A merged term whose sum is 0.0 is kept.
      i = 0;
      for (j = 1; j < num; ++j)
        if (x2[j].GetVarIndexValue() != x2[i].GetVarIndexValue()
            || x1[j].GetVarIndexValue() != x1[i].GetVarIndexValue())
        {
          ++i;
          val[i] = val[j];
          x1[i] = x1[j];
          x2[i] = x2[j];
        }
        else
        {
          val[i] += val[j];
        }
      // Returns the new count. Entries at and past it are left as they were, and the caller must
      // ignore them.
      return i + 1;
    }

    /// <summary>
    /// Brings every term into one canonical order and merges repeated variable pairs, so (x, y) and
    /// (y, x) become a single term with the summed coefficient.
    /// </summary>
    internal virtual void RemoveDuplicates()
    {
      int k;
      for (k = 0; k < _num; ++k)
      {
        // A variable gets a TmpIndex only at its first occurrence, so later occurrences of the
        // same variable compare with the same value. The numbers k + 1 are positive and -k - 1
        // negative, and each k is used once per side, so no two installs get the same number.
        if (!(_var1[k].GetVarIndex() is TmpIndex))
          new TmpIndex(k + 1).Install(_var1[k]);
        if (!(_var2[k].GetVarIndex() is TmpIndex))
          new TmpIndex(-k - 1).Install(_var2[k]);
        // Putting the larger index value first makes a pair and its mirror compare equal in SortQ.
        if (_var1[k].GetVarIndexValue() < _var2[k].GetVarIndexValue())
        {
          CpxNumVar temp = _var1[k];
          _var1[k] = _var2[k];
          _var2[k] = temp;
        }
      }
      // Sorting has to happen while the TmpIndex values are still installed, because SortQ
      // compares them.
      _num = SortQ(_num, _val, _var1, _var2);
      // Each variable that received a TmpIndex still appears in some kept term, because merged
      // terms share both variables with the term they merged into. This pass therefore reaches all
      // of them.
      for (k = 0; k < _num; ++k)
      {
        if (_var1[k].GetVarIndex() is TmpIndex)
          ((TmpIndex) _var1[k].GetVarIndex()).Uninstall(_var1[k]);
        if (_var2[k].GetVarIndex() is TmpIndex)
          ((TmpIndex) _var2[k].GetVarIndex()).Uninstall(_var2[k]);
      }
    }

    /// <summary>
    /// Finds the position of the term between 2 variables in the quadratic
    /// expression.
    /// </summary>
    /// <param name="var1"> the first variable</param>
    /// <param name="var2"> the second variable</param>
    /// <param name="start"> the position to start from</param>
    public int FindCoef(CpxNumVar var1, CpxNumVar var2, int start)
    {
      // Returns -1 when no term matches at or after start. Passing the previous result plus one
      // finds further duplicates.
      for (int j = start; j < _num; ++j)
        if (_var1[j] == var1 && _var2[j] == var2)
          return j;
      return -1;
    }

    /// <summary>
    /// Set the value of the term at position i of the quadratic expression.
    /// </summary>
    /// <param name="i"> the position of the target term</param>
    /// <param name="val"> the new value</param>
    public void SetCoef(int i, double val)
    {
      _val[i] = val;
    }

    /// <summary>
    /// Set the value of the term between two variables in the quadratic
    /// expression.
    /// </summary>
    /// <param name="var1"> the first variable</param>
    /// <param name="var2"> the second variable</param>
    /// <param name="val"> the new value</param>
    public void SetCoef(CpxNumVar var1, CpxNumVar var2, double val)
    {
      // Matches only the exact (var1, var2) order, not (var2, var1), and only the first match is
      // changed. A zero value removes that term, or adds nothing when no term exists.
      int i = FindCoef(var1, var2, 0);
      if (i < 0)
      {
        if (val != 0.0)
          AddCoef(var1, var2, val);
      }
      else
      if (val == 0.0)
        Remove(i);
      else
        _val[i] = val;
    }

    /// <summary>
    /// Finds the position of the term between 2 symmetric variables in the
    /// quadratic expression.
    /// </summary>
    /// <param name="var1"> the first variable</param>
    /// <param name="var2"> the second variable</param>
    /// <param name="start"> the position to start from</param>
    public int FindSymmetricCoef(CpxNumVar var1, CpxNumVar var2, int start)
    {
      for (int j = start; j < _num; ++j)
        if ((_var1[j] == var1 && _var2[j] == var2) || (_var1[j] == var2 && _var2[j] == var1))
          return j;
      return -1;
    }

    /// <summary>
    /// Display the quadratic expression.
    /// </summary>
    public override string ToString()
    {
      StringBuilder buf = new StringBuilder();
      if (_num > 0)
      {
        buf.Append("(");
        for (int k = 0; k < _num; ++k)
        {
          double val = _val[k];
          // The first coefficient is printed with its own sign; later negative ones print as " - "
          // followed by the magnitude. Example: coefficients 2 and -3 on variables printing as x*y
          // and y*z give "(2*x*y - 3*y*z)". An empty expression gives an empty string.
          if (k == 0)
            buf.Append(val);
          else
          if (val < 0.0)
          {
            buf.Append(" - ");
            buf.Append(-val);
          }
          else
          {
            buf.Append(" + ");
            buf.Append(val);
          }
          buf.Append("*");
          buf.Append(_var1[k]);
          buf.Append("*");
          buf.Append(_var2[k]);
        }
        buf.Append(")");
      }
      return buf.ToString();
    }

    /// <summary>
    /// This is the class to traverse all terms in a quadratic expression.
    /// </summary>
    public class QuadEnumerator
    {
      internal CpxQExpr _qe;
      internal int _i;

      public QuadEnumerator(CpxQExpr qepxr)
      {
        _qe = qepxr;
        // Starts before the first term, so MoveNext or a Next method must be called before
        // reading.
        _i = -1;
      }

      public virtual double GetCpxValue()
      {
        // Reads outside the live range throw instead of returning leftover buffer entries.
        if (_qe != null && _i >= 0 && _i < _qe._num)
          return _qe._val[_i];
        throw new IndexOutOfRangeException();
      }

      public virtual void SetCpxValue(double coef)
      {
        if (_qe != null && _i >= 0 && _i < _qe._num)
          _qe._val[_i] = coef;
        else
          throw new IndexOutOfRangeException();
      }

      public virtual CpxNumVar GetCpxVar1()
      {
        if (_qe != null && _i >= 0 && _i < _qe._num)
          return _qe._var1[_i];
        throw new IndexOutOfRangeException();
      }

      public virtual CpxNumVar GetCpxVar2()
      {
        if (_qe != null && _i >= 0 && _i < _qe._num)
          return _qe._var2[_i];
        throw new IndexOutOfRangeException();
      }

      public virtual CpxNumVar NextCpxVar1()
      {
        // Advances first, so reading past the last term throws IndexOutOfRangeException.
        ++_i;
        return GetCpxVar1();
      }

      public virtual CpxNumVar NextCpxVar2()
      {
        ++_i;
        return GetCpxVar2();
      }

      public virtual bool HasNext()
      {
        // True when a term exists after the current position; it does not advance.
        return _qe != null && _i + 1 < _qe._num;
      }

      public virtual void Remove()
      {
        if (_qe != null && 0 <= _i && _i < _qe._num)
          _qe.Remove(_i--);
        else
          throw new InvalidOperationException();
      }

      public virtual bool MoveNext()
      {
        ++_i;
        return _qe != null && _i < _qe._num;
      }

      public virtual object Current
      {
        get
        {
          // Unlike the getters, Current returns null outside the live range.
          if (_qe != null && _i >= 0 && _i < _qe._num)
            return _qe._var1[_i];
          return null;
        }
      }

      public virtual void Reset()
      {
        _i = -1;
      }


      public virtual void SetNumVar1(INumVar var)
      {
        if (_qe != null && 0 <= _i && _i < _qe._num)
        {
          CpxNumVar v = (CpxNumVar) var;
          _qe._var1[_i] = v;
        }
        else
          throw new InvalidOperationException();
      }

      public virtual void SetNumVar2(INumVar var)
      {
        if (_qe != null && 0 <= _i && _i < _qe._num)
        {
          CpxNumVar v = (CpxNumVar) var;
          _qe._var2[_i] = v;
        }
        else
          throw new InvalidOperationException();
      }
    }
  }

  /// <summary>
  /// This class is to be used exclusively for quadratic numeric expressions.
  /// </summary>
  [Serializable()]
  class CpxQuadNumExpr : CpxQExpr
  , IQuadNumExpr
  {
    public virtual IQuadNumExprEnumerator GetQuadEnumerator()
    {
      return new QuadNumEnumerator(this);
    }

    /// <summary>
    /// Default constructor
    /// </summary>
    internal CpxQuadNumExpr() :
      base()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="vals"> array of coefficients</param>
    /// <param name="var1"> array of cpxVar</param>
    /// <param name="var2"> array of cpxVar</param>
    /// <param name="start"> beginning of valid range in val</param>
    /// <param name="num"> number of valid terms in val</param>
    protected internal CpxQuadNumExpr(double[] vals, CpxNumVar[] var1, CpxNumVar[] var2,
      int start, int num) : base(vals, var1, var2, start, num)
    {
    }

    public override CpxQExpr MakeClone()
    {
      return (CpxQuadNumExpr) CopyTo(new CpxQuadNumExpr());
    }

    public override ICopyable MakeClone(CloneManager copy)
    {
      // Builds the copy through the clone manager's modeler, mapping each variable to its clone.
      // Only live terms are copied, and an empty expression yields an empty new one.
      IQuadNumExpr r = ((IMPModeler) copy.Modeler).QuadNumExpr();
      if (_num > 0)
      {
        INumVar[] newVar1 = new INumVar[_num];
        INumVar[] newVar2 = new INumVar[_num];
        double[] newVal = new double[_num];
        for (int k = 0; k < _num; ++k)
        {
          newVar1[k] = (INumVar) copy.GetClone(_var1[k]);
          newVar2[k] = (INumVar) copy.GetClone(_var2[k]);
          newVal[k] = _val[k];
        }
        r.AddTerms(newVal, newVar1, newVar2, 0, _num);
      }
      return r;
    }

    public virtual void Add(IQuadNumExpr sc)
    {
      IQuadNumExprEnumerator enu = sc.GetQuadEnumerator();
      while (enu.MoveNext())
      {
        INumVar v1 = enu.NumVar1;
        INumVar v2 = enu.NumVar2;
        AddTerm(enu.Value, v1, v2);
      }
    }

    public virtual void AddTerm(double coef, INumVar var1, INumVar var2)
    {
      AddCoef((CpxNumVar) var1, (CpxNumVar) var2, coef);
    }

    public virtual void AddTerms(double[] coef, INumVar[] var1, INumVar[] var2, int start,
      int num)
    {
      if (num > 0)
      {
        MakeSpace(num);
        // Coefficients are bulk-copied starting at _val[_num] before _num moves. The variables are
        // then written one by one as _num advances, so both land in matching slots.
        Array.Copy(coef, start, _val, _num, num);
        int end = start + num;
        for (int j = start; j < end; ++j)
        {
          _var1[_num] = (CpxNumVar) var1[j];
          _var2[_num] = (CpxNumVar) var2[j];
          ++_num;
        }
      }
    }

    public virtual void AddTerms(double[] coef, INumVar[] var1, INumVar[] var2)
    {
      // Uses coef.Length as the count, so var1 and var2 must be at least that long.
      AddTerms(coef, var1, var2, 0, coef.Length);
    }

    /// <summary>
    /// Remove all the terms associated with a given variable from this expression.
    /// </summary>
    /// <param name="var"> the target variable</param>
    public virtual void Remove(INumVar var)
    {
      base.Remove((CpxNumVar) var);
    }

    /// <summary>
    /// Remove all the terms associated with any variables in an array from this
    /// expression.
    /// </summary>
    /// <param name="var"> the target variables</param>
    public virtual void Remove(INumVar[] var)
    {
      Remove(var, 0, var.Length);
    }

    /// <summary>
    /// Remove all the terms associated with any variables in an array from this
    /// expression.
    /// </summary>
    /// <param name="var"> the target variables</param>
    /// <param name="start"> beginning of valid range in var</param>
    /// <param name="num"> number of valid terms in var</param>
    public override void Remove(INumVar[] var, int start, int num)
    {
      int end = start + num;
      for (int j = start; j < end; ++j)
        ((CpxNumVar) var[j]).Mark(-1);
      RemoveMarked();
      for (int j = start; j < end; ++j)
        ((CpxNumVar) var[j]).Unmark();
    }

    /// <summary>
    /// Class to enumerate the terms of a CpxQuadNumExpr expression
    /// </summary>
    internal class QuadNumEnumerator : QuadEnumerator
    , IQuadNumExprEnumerator
    {
      internal QuadNumEnumerator(CpxQuadNumExpr sp) :
        base(sp)
      {
      }

      public virtual INumVar GetNumVar1()
      {
        return GetCpxVar1();
      }

      public virtual INumVar GetNumVar2()
      {
        return GetCpxVar2();
      }

      public virtual object Next()
      {
        return NextCpxVar1();
      }

      public override void SetNumVar1(INumVar var)
      {
        base.SetNumVar1(var);
      }

      public override void SetNumVar2(INumVar var)
      {
        base.SetNumVar2(var);
      }

      public virtual double GetValue()
      {
        return GetCpxValue();
      }

      public virtual void SetValue(double coef)
      {
        SetCpxValue(coef);
      }

      public double Value
      {
        get { return GetValue(); }

        set { SetValue(value); }
      }

      public INumVar NumVar1
      {
        get { return GetNumVar1(); }

        set { SetNumVar1(value); }
      }

      public INumVar NumVar2
      {
        get { return GetNumVar2(); }

        set { SetNumVar2(value); }
      }
    }
  }

  /// <summary>
  /// This class is to be used exclusively for quadratic integer expressions.
  /// </summary>
  [Serializable()]
  class CpxQuadIntExpr : CpxQExpr
  , IQuadIntExpr
  {
    public virtual IQuadIntExprEnumerator GetQuadEnumerator()
    {
      return new QuadIntEnumerator(this);
    }

    /// <summary>
    /// Default constructor for this class
    /// </summary>
    internal CpxQuadIntExpr() :
      base()
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="vals"> array of integer coefficients</param>
    /// <param name="var1"> array of cpxVar</param>
    /// <param name="var2"> array of cpxVar</param>
    /// <param name="start"> beginning of valid range in val</param>
    /// <param name="num"> number of valid terms in val</param>
    protected internal CpxQuadIntExpr(int[] vals, CpxNumVar[] var1, CpxNumVar[] var2,
      int start, int num) : base(vals, var1, var2, start, num)
    {
    }

    public override CpxQExpr MakeClone()
    {
      return (CpxQuadIntExpr) CopyTo(new CpxQuadIntExpr());
    }

    public override ICopyable MakeClone(CloneManager copy)
    {
      IQuadIntExpr r = ((IMPModeler) copy.Modeler).QuadIntExpr();
      if (_num > 0)
      {
        IIntVar[] newVar1 = new IIntVar[_num];
        IIntVar[] newVar2 = new IIntVar[_num];
        int[] newVal = new int[_num];
        for (int k = 0; k < _num; ++k)
        {
          newVar1[k] = (IIntVar) copy.GetClone(_var1[k]);
          newVar2[k] = (IIntVar) copy.GetClone(_var2[k]);
          // The cast truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
          newVal[k] = (int) _val[k];
        }
        r.AddTerms(newVal, newVar1, newVar2, 0, _num);
      }
      return r;
    }

    public virtual void Add(IQuadIntExpr sc)
    {
      IQuadIntExprEnumerator enu = sc.GetQuadEnumerator();
      while (enu.MoveNext())
      {
        IIntVar v1 = enu.IntVar1;
        IIntVar v2 = enu.IntVar2;
        AddTerm(enu.Value, v1, v2);
      }
    }

    public virtual void AddTerm(int coef, IIntVar var1, IIntVar var2)
    {
      AddCoef((CpxNumVar) var1, (CpxNumVar) var2, coef);
    }

    public virtual void AddTerms(int[] coef, IIntVar[] var1, IIntVar[] var2, int start,
      int num)
    {
      if (num > 0)
      {
        MakeSpace(num);
        int end = start + num;
        for (int j = start; j < end; ++j)
        {
          _val[_num] = coef[j];
          _var1[_num] = (CpxNumVar) var1[j];
          _var2[_num] = (CpxNumVar) var2[j];
          ++_num;
        }
      }
    }

    public virtual void AddTerms(int[] coef, IIntVar[] var1, IIntVar[] var2)
    {
      AddTerms(coef, var1, var2, 0, coef.Length);
    }

    /// <summary>
    /// Remove all the terms associated with a given variable from this expression.
    /// </summary>
    /// <param name="var"> the target variable</param>
    public virtual void Remove(IIntVar var)
    {
      base.Remove((CpxNumVar) var);
    }

    /// <summary>
    /// Remove all the terms associated with any variables in an array from this
    /// expression.
    /// </summary>
    /// <param name="var"> the target variables</param>
    public virtual void Remove(IIntVar[] var)
    {
      Remove(var, 0, var.Length);
    }

    /// <summary>
    /// Remove all the terms associated with any variables in an array from this
    /// expression.
    /// </summary>
    /// <param name="var"> the target variables</param>
    /// <param name="start"> beginning of valid range in var</param>
    /// <param name="num"> number of valid terms in var</param>
    public virtual void Remove(IIntVar[] var, int start, int num)
    {
      int end = start + num;
      for (int j = start; j < end; ++j)
        ((CpxNumVar) var[j]).Mark(-1);
      RemoveMarked();
      for (int j = start; j < end; ++j)
        ((CpxNumVar) var[j]).Unmark();
    }

    /// <summary>
    /// Class to enumerate the terms of a CpxQuadIntExpr expression.
    /// </summary>
    internal class QuadIntEnumerator : QuadEnumerator
    , IQuadIntExprEnumerator
    {
      internal QuadIntEnumerator(CpxQuadIntExpr sp) :
        base(sp)
      {
      }

      public virtual IIntVar GetIntVar1()
      {
        return (IIntVar) GetCpxVar1();
      }

      public virtual IIntVar GetIntVar2()
      {
        return (IIntVar) GetCpxVar2();
      }

      public virtual object Next()
      {
        return NextCpxVar1();
      }

      public virtual void SetIntVar1(IIntVar var)
      {
        SetNumVar1(var);
      }

      public virtual void SetIntVar2(IIntVar var)
      {
        SetNumVar2(var);
      }

      public virtual int GetValue()
      {
        // Same truncation toward zero as in MakeClone.
        return (int) GetCpxValue();
      }

      public virtual void SetValue(int coef)
      {
        SetCpxValue(coef);
      }

      public int Value
      {
        get { return GetValue(); }

        set { SetValue(value); }
      }

      public IIntVar IntVar1
      {
        get { return GetIntVar1(); }

        set { SetIntVar1(value); }
      }

      public IIntVar IntVar2
      {
        get { return GetIntVar2(); }

        set { SetIntVar2(value); }
      }
    }
  }

  /// <summary>
  /// This class is the base for quadratic mixed expressions.
  /// </summary>
  [Serializable()]
  public abstract class CpxQLExpr : CpxNumExpr
  , CpxCopyable
  {
    internal CpxLinearExpr _lin;
    internal CpxQExpr _quad;

    /// <summary>
    /// Use MakeClone to make a copy of an expression.
    /// This base implementation introduces only one level of indirection to the
    /// underlying variables.
    /// </summary>
    /// <returns> the clone expression</returns>
    abstract public CpxQLExpr MakeClone();

    public void VisitChildren(ICopyableVisitor visitor)
    {
    }

    public virtual Object Accept(CpxExprVisitor v)
    {
      return v.VisitQLExpr(this);
    }

    public virtual ICopyable MakeClone(CloneManager copy)
    {
      IMPModeler modeler = (IMPModeler) copy.Modeler;
      ILinearNumExpr lin = (ILinearNumExpr) copy.GetClone(_lin);
      IQuadNumExpr quad = (IQuadNumExpr) copy.GetClone(_quad);
      // Each part is cloned through the manager and the result is rebuilt as a sum by the target
      // modeler.
      return modeler.Sum(lin, quad);
    }

    /// <summary>
    /// Clear all the terms from this expression.
    /// </summary>
    public virtual void Clear()
    {
      _lin.Clear();
      _quad.Clear();
    }

    /// <summary>
    /// Remove all the terms associated with a given variable from this expression.
    /// </summary>
    /// <param name="var"> the target variable</param>
    public virtual void Remove(CpxNumVar var)
    {
      // Removes the variable from both the quadratic and the linear part.
      _quad.Remove(var);
      _lin.Remove(var);
    }

    internal void RemoveDuplicates()
    {
      _lin.RemoveDuplicates();
      _quad.RemoveDuplicates();
    }

    internal void RemoveMarked()
    {
      _lin.RemoveMarked();
      _quad.RemoveMarked();
    }

    internal virtual void RemoveVars(SelvatoIndex mark)
    {
      _lin.RemoveVars(mark);
      _quad.RemoveVars(mark);
    }

    /// <summary>
    /// Get the constant part of the expression
    /// </summary>
    /// <returns> value of constant in the expression</returns>
    internal double GetConst()
    {
      return _lin.GetConst();
    }

    /// <summary>
    /// Get the number of linear terms.
    /// </summary>
    /// <returns> number of terms in linear expression</returns>
    internal int GetLinearNum()
    {
      return _lin.GetNum();
    }

    /// <summary>
    /// Get the linear coefficients of CpxLinearExpr.
    /// </summary>
    /// <returns> array of linear coefficients</returns>
    internal double[] GetLinearVals()
    {
      return _lin.GetValues();
    }

    /// <summary>
    /// Get the variables of linear part of the expression.
    /// </summary>
    /// <returns> array of cpxVar</returns>
    internal CpxNumVar[] GetLinearVars()
    {
      return _lin.GetNumVars();
    }

    public void AddCoef(CpxNumVar var, double coef)
    {
      _lin.AddCoef(var, coef);
    }

    public void AddCoefs(CpxNumVar[] var, double[] coef, int start, int num)
    {
      _lin.AddCoefs(var, coef, start, num);
    }

    /// <summary>
    /// Get the number of quadratic terms.
    /// </summary>
    /// <returns> number of quadratic terms in expression</returns>
    internal int GetQuadNum()
    {
      return _quad.GetNum();
    }

    /// <summary>
    /// Get the quadratic coefficients of this quadratic expression.
    /// </summary>
    /// <returns> the array of quadratic coefficients.</returns>
    internal double[] GetQuadVals()
    {
      return _quad.GetValues();
    }

    /// <summary>
    /// Get the first variables of the quadratic part of the expression.
    /// </summary>
    /// <returns> array of the first variables in the quadratic part of the
    /// expression.</returns>
    internal CpxNumVar[] GetQuadVar1()
    {
      return _quad.GetNumVar1();
    }

    /// <summary>
    /// Get the second variables of the quadratic part of the expression.
    /// </summary>
    /// <returns> array of the second variables in the quadratic part of the
    /// expression.</returns>
    internal CpxNumVar[] GetQuadVar2()
    {
      return _quad.GetNumVar2();
    }

    /// <summary>
    /// Display the quadratic expression.
    /// </summary>
    public override string ToString()
    {
      // Parentheses and " + " appear only when both parts are present. A nonzero constant on its
      // own counts as a linear part.
      if (GetQuadNum() > 0)
        if (GetLinearNum() > 0 || GetConst() != 0.0)
          return "(" + _lin + " + " + _quad + ")";
        else
          return _quad.ToString();
      else
        return _lin.ToString();
    }

    protected CpxQLExpr() : base()
    {
    }
  }

  /// <summary>
  /// This class is to be used exclusively for mixed quadratic numeric
  /// expressions.
  /// </summary>
  [Serializable()]
  class CpxQLNumExpr : CpxQLExpr
  , ILQNumExpr
  {
    /// <summary>
    /// Default constructor for this class.
    /// </summary>
    internal CpxQLNumExpr() : base()
    {
      // Both parts start empty, so every method can delegate to them directly.
      _lin = new CpxLinearNumExpr();
      _quad = new CpxQuadNumExpr();
    }

    /// <summary>
    /// Takes the given parts as they are, without copying, so they stay shared with the caller.
    /// </summary>
    internal CpxQLNumExpr(CpxLinearExpr lin, CpxQExpr quad) : base()
    {
      _lin = lin;
      _quad = quad;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="lval"> array of linear coefficients</param>
    /// <param name="lvar"> array of linear terms</param>
    /// <param name="lstart"> beginning of valid range in val</param>
    /// <param name="lnum"> number of valid terms in val</param>
    /// <param name="cnst"> constant term</param>
    /// <param name="qval"> array of quadratic coefficients</param>
    /// <param name="var1"> array of first CpxVar</param>
    /// <param name="var2"> array of second CpxVar</param>
    /// <param name="qstart"> beginning of valid range in lval</param>
    /// <param name="qnum"> number of valid terms in lval</param>
    protected internal CpxQLNumExpr(double[] lval, CpxNumVar[] lvar, int lstart, int lnum,
      double cnst,
      double[] qval, CpxNumVar[] var1, CpxNumVar[] var2, int qstart, int qnum)
    {
      _lin = new CpxLinearNumExpr(lval, lvar, lstart, lnum, cnst);
      _quad = new CpxQuadNumExpr(qval, var1, var2, qstart, qnum);
    }

    /// <summary>
    /// Use MakeClone to make a copy of an expression.
    /// </summary>
    /// <returns> the clone expression</returns>
    public override CpxQLExpr MakeClone()
    {
      CpxQLNumExpr qlne =
        new CpxQLNumExpr();
      // The parts created by the default constructor are replaced by clones.
      qlne._lin = _lin.MakeClone();
      qlne._quad = _quad.MakeClone();
      return qlne;
    }

    public virtual void Add(IQuadNumExpr sc)
    {
      ((IQuadNumExpr) _quad).Add(sc);
    }

    public virtual void AddTerm(double coef, INumVar var1, INumVar var2)
    {
      _quad.AddCoef((CpxNumVar) var1, (CpxNumVar) var2, coef);
    }

    public virtual void AddTerms(double[] coef, INumVar[] var1, INumVar[] var2, int start,
      int num)
    {
      ((IQuadNumExpr) _quad).AddTerms(coef, var1, var2, start, num);
    }

    public virtual void AddTerms(double[] coef, INumVar[] var1, INumVar[] var2)
    {
      AddTerms(coef, var1, var2, 0, coef.Length);
    }

    public virtual IQuadNumExprEnumerator GetQuadEnumerator()
    {
      return ((IQuadNumExpr) _quad).GetQuadEnumerator();
    }

    public double Constant
    {
      get { return ((ILinearNumExpr) _lin).Constant; }

      set { ((ILinearNumExpr) _lin).Constant = value; }
    }

    public virtual void Add(ILinearNumExpr lin)
    {
      ((ILinearNumExpr) _lin).Add(lin);
    }

    public virtual void AddTerm(double coef, INumVar var)
    {
      ((ILinearNumExpr) _lin).AddTerm(coef, var);
    }

    public virtual void AddTerm(INumVar var, double coef)
    {
      ((ILinearNumExpr) _lin).AddTerm(var, coef);
    }

    public virtual void AddTerms(double[] coef, INumVar[] var, int start, int num)
    {
      ((ILinearNumExpr) _lin).AddTerms(coef, var, start, num);
    }

    public virtual void AddTerms(INumVar[] var, double[] coef, int start, int num)
    {
      ((ILinearNumExpr) _lin).AddTerms(var, coef, start, num);
    }

    public virtual void AddTerms(double[] coef, INumVar[] var)
    {
      ((ILinearNumExpr) _lin).AddTerms(coef, var);
    }

    public virtual void AddTerms(INumVar[] var, double[] coef)
    {
      ((ILinearNumExpr) _lin).AddTerms(var, coef);
    }

    public virtual ILinearNumExprEnumerator GetLinearEnumerator()
    {
      return ((ILinearNumExpr) _lin).GetLinearEnumerator();
    }

    /// <summary>
    /// Remove all the terms associated with a given variable from this expression.
    /// </summary>
    /// <param name="var"> the target variable</param>
    public virtual void Remove(INumVar var)
    {
      ((IQuadNumExpr) _quad).Remove((INumVar) (CpxNumVar) var);
      ((ILinearNumExpr) _lin).Remove((INumVar) (CpxNumVar) var);
    }

    /// <summary>
    /// Remove all the terms associated with any variables in an array from this
    /// expression.
    /// </summary>
    /// <param name="var"> the target variables</param>
    public virtual void Remove(INumVar[] var)
    {
      ((IQuadNumExpr) _quad).Remove(var, 0, var.Length);
      ((ILinearNumExpr) _lin).Remove(var, 0, var.Length);
    }

    /// <summary>
    /// Remove all the terms associated with any variables in an array from this
    /// expression.
    /// </summary>
    /// <param name="var"> the target variables</param>
    /// <param name="start"> beginning of valid range in var</param>
    /// <param name="num"> number of valid terms in var</param>
    public virtual void Remove(INumVar[] var, int start, int num)
    {
      ((IQuadNumExpr) _quad).Remove(var, start, num);
      ((ILinearNumExpr) _lin).Remove(var, start, num);
    }
  } // class CpxQLNumExpr
}
