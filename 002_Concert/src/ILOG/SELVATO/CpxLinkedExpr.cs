namespace ILOG.SELVATO {

using System;
using System.Text;
using ILOG.Concert;

/// <summary>
/// Sums of <c>CpxExpr</c>s that do not require copy.
/// </summary>
[Serializable]
public class CpxLinkedExpr : CpxNumExpr, CpxCopyable {
  [Serializable]
  internal class Link {
    internal Link   next;
    internal CpxNumExpr expr;
    internal Link() {
    }
    internal Link(CpxNumExpr e) {
      expr = e;
    }
  }

  internal Link first;
  internal Link last;
  internal bool isSubExpr;

  /// <summary>
  /// Accept routine for CpxLinkedExpr.
  /// This method is called by CpxExprVisitors.
  /// </summary>
  public virtual object Accept(CpxExprVisitor v) {
    return v.VisitLinkedExpr(this);
  }

  /// <summary>
  /// Visits the children of this object to facilitate copies and
  /// expression evaluation.
  /// </summary>
  public void VisitChildren(ICopyableVisitor visitor) {
  }

  /// <summary>
  /// Create a clone of this object that maintains any internal sharing
  /// relationships and duplicates other objects.
  /// </summary>
  /// <param name="copy">keeps maps of objects already copied</param>
  /// <returns>a clone of this object</returns>
  public virtual ICopyable MakeClone(CloneManager copy) {
    return MakeClone();
  }

  internal CpxLinkedExpr()
    : base()
  {
  }
  internal CpxLinkedExpr(Link l)
    : this()
  {
    first = last = l;
  }
  internal CpxLinkedExpr(CpxNumExpr e)
    : this()
  {
    first = last = new Link();
    first.expr = e;
  }
  /// <summary>
  /// Add another expression to this expression.
  /// The new expression is not copied.
  /// </summary>
  public void Add(CpxNumExpr e)
  {
    if (e is CpxLinkedExpr)     
    {
      CpxLinkedExpr ie = (CpxLinkedExpr)e;

      if(ie.isSubExpr)
      {
        //adding nuclear sub-expresion (have to copy it)
        Add(ie.MakeClone());
        return;
      }
      if (last == null) 
      {
        first = ie.first;
      }
      else
      {
        last.next = ie.first; 
      }
      if (ie.last != null)
        last  = ie.last;
      ie.isSubExpr = true;//old shell of linked expr
    }
    else
    {
      if (last != null) 
      {
        last.next = new Link(e);
        last = last.next;
      }
      else
      {
        first  = last = new Link(e);
      }
    }
  }
  /// <summary>
  /// Copy method for CpxLinkedExpr expressions.
  /// </summary>
  public new CpxLinkedExpr MakeClone() {
    CpxLinkedExpr copy = new CpxLinkedExpr();

    Link elem = first;
    for (; elem != last; elem = elem.next)
      copy.Add(elem.expr);
    if (last != null)
      copy.Add(last.expr);

    return copy;
  }
  /// <summary>
  /// Create a <c>String</c> representation of this expression.
  /// </summary>
  /// <returns>The <c>String</c> representation.</returns>
  public override System.String ToString()
  {
    System.Text.StringBuilder result = new System.Text.StringBuilder();
    result.Append("(");
    Link elem = null;
    for (elem = first; elem != null && elem != last; elem = elem.next) 
    {
      result.Append(elem.expr.ToString());
      result.Append(" + ");
    }
    if (last != null) 
    {
      result.Append(last.expr.ToString());
    }
    result.Append(")");
    return result.ToString();
  }
}
}
