/*
 * Holds an expression with integer coefficients as two parts, a linear part (with its constant) in
 * _lin and a quadratic part in _quad, and forwards each call to the part that it concerns.
 * Quadratic adds and the quadratic enumerator go to _quad, while linear adds, the constant and the
 * linear enumerator go to _lin. Removing a variable touches both parts, quadratic first, so the
 * variable is gone from the whole expression. Both constructors fill both parts, so no forwarding
 * call meets an unset part.
 */
namespace ILOG.SELVATO
{

using System;
using ILOG.Concert;

[Serializable]
class CpxQLIntExpr : CpxQLExpr, ILQIntExpr {
  /// <summary>
  /// Starts with two empty parts, which MakeClone then replaces.
  /// </summary>
  internal CpxQLIntExpr() {
    _lin = new CpxLinearIntExpr();
    _quad = new CpxQuadIntExpr();
  }
  /// <summary>
  /// The linear arrays are read from lstart for lnum entries and the quadratic arrays from qstart
  /// for qnum entries, each range passed on unchanged to its part's constructor.
  /// </summary>
  protected internal CpxQLIntExpr(double[] lval,
                                  CpxNumVar[] lvar,
                                  int lstart, int lnum, double cnst,
                                  int[] qval,
                                  CpxNumVar[] var1, CpxNumVar[] var2,
                                  int qstart, int qnum)
  {
    _lin = new CpxLinearIntExpr(lval, lvar, lstart, lnum, cnst);
    _quad = new CpxQuadIntExpr(qval, var1, var2, qstart, qnum);
  }
  /// <summary>
  /// The default constructor's empty parts are discarded here and replaced by each part's own
  /// MakeClone result.
  /// </summary>
  public override CpxQLExpr MakeClone() {
    CpxQLIntExpr q = new CpxQLIntExpr();
    q._lin  = _lin.MakeClone();
    q._quad = _quad.MakeClone();
    return q;
  }

  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.Add']/*" />
  public virtual void Add(IQuadIntExpr sc) {
    ((IQuadIntExpr)_quad).Add(sc);
  }

  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.AddTerm1']/*" />
  public virtual void AddTerm(int coef, IIntVar var1, IIntVar var2) {
    // The cast to CpxNumVar throws InvalidCastException for any IIntVar that is not a CpxNumVar,
    // and AddCoef takes the coefficient last, unlike the public argument order.
    _quad.AddCoef((CpxNumVar)var1, (CpxNumVar)var2, coef);
  }

  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.AddTerms1']/*" />
  public virtual void AddTerms(int[]     coef,
                               IIntVar[] var1, IIntVar[] var2,
                               int start, int num) {
    ((IQuadIntExpr)_quad).AddTerms(coef, var1, var2, start, num);
  }

  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.AddTerms2']/*" />
  public virtual void AddTerms(int[]     coef,
                               IIntVar[] var1, IIntVar[] var2) {
    // Takes the term count from coef, so three coefficients give start 0 and num 3.
    AddTerms(coef, var1, var2, 0, coef.Length);
  }

  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.GetQuadEnumerator']/*" />
  public virtual IQuadIntExprEnumerator GetQuadEnumerator() {
    // Yields only the quadratic terms; linear terms and the constant come from GetLinearEnumerator
    // and Constant.
    return ((IQuadIntExpr)_quad).GetQuadEnumerator();
  }

  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.Constant']/*" />
  public int Constant {
    // The constant is stored only in the linear part, so it is not part of the quadratic part.
    get {
      return ((ILinearIntExpr)_lin).Constant;
    }
    // Writing the constant replaces the linear part's constant and leaves every term unchanged.
    set {
      ((ILinearIntExpr)_lin).Constant = value;
    }
  }

  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.Add']/*" />
  public virtual void Add(ILinearIntExpr lin) {
    ((ILinearIntExpr)_lin).Add(lin);
  }
  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.AddTerm']/*" />
  public virtual void AddTerm(int coef, IIntVar var) {
    ((ILinearIntExpr)_lin).AddTerm(coef, var);
  }
  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.AddTerm']/*" />
  public virtual void AddTerm(IIntVar var, int coef) {
    ((ILinearIntExpr)_lin).AddTerm(var, coef);
  }
  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.AddTerms']/*" />
  public virtual void AddTerms(int[] coef, IIntVar[] var, int start, int num) {
    ((ILinearIntExpr)_lin).AddTerms(coef, var, start, num);
  }
  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.AddTerms']/*" />
  public virtual void AddTerms(IIntVar[] var, int[] coef, int start, int num) {
    ((ILinearIntExpr)_lin).AddTerms(var, coef, start, num);
  }
  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.AddTerms']/*" />
  public virtual void AddTerms(int[] coef, IIntVar[] var) {
    ((ILinearIntExpr)_lin).AddTerms(coef, var);
  }
  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.AddTerms']/*" />
  public virtual void AddTerms(IIntVar[] var, int[] coef) {
    ((ILinearIntExpr)_lin).AddTerms(var, coef);
  }
  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.GetLinearEnumerator']/*" />
  public virtual ILinearIntExprEnumerator GetLinearEnumerator() {
    // Yields only the linear terms, not the quadratic ones.
    return ((ILinearIntExpr)_lin).GetLinearEnumerator();
  }

  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.Remove(v)']/*" />
  public virtual void Remove(IIntVar var)
  {
    ((IQuadIntExpr)_quad).Remove(var);
    ((ILinearIntExpr)_lin).Remove(var);
  }

  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.Remove(v[])']/*" />
  public virtual void Remove(IIntVar[] var)
  {
    ((IQuadIntExpr)_quad).Remove(var, 0, var.Length);
    ((ILinearIntExpr)_lin).Remove(var, 0, var.Length);
  }

  /// <include file="./ilog.concert.doc" path="cpx-net/doc[@id='ILQIntExpr.Remove(v[],start,num)']/*" />
  public virtual void Remove(IIntVar[] var, int start, int num)
  {
    ((IQuadIntExpr)_quad).Remove(var, start, num);
    ((ILinearIntExpr)_lin).Remove(var, start, num);
  }
}


} // END namespace ILOG.SELVATO
