using System;

namespace ILOG.Concert {

  public interface IloSetModeler : IModeler, IModel, IAddable, ICopyable {

   /// <summary>
   /// Builds a constant set, either from a min and max or from listed values. Sets built here feed
   /// the IloIntSet overloads of IntSetVar, Eq and Neq.
   /// </summary>
   IloIntSet IntSet(int min, int max);
   IloIntSet IntSet(int[] values);

   /// <overloads>
    /// <summary>
    /// Create int set variables
    /// </summary>
    /// </overloads>
    IloIntSetVar    IntSetVar(IloIntSet possible, String name);
    /// <summary>
    /// Overloads without a name argument create an unnamed variable. Each IloIntSet form has an
    /// int[] twin for callers holding plain arrays.
    /// </summary>
    IloIntSetVar    IntSetVar(IloIntSet possible);
    IloIntSetVar    IntSetVar(int min, int max);
    IloIntSetVar    IntSetVar(int min, int max, String name);

    IloIntSetVar    IntSetVar(int[] possible, String name);
    IloIntSetVar    IntSetVar(int[] possible);

    /// <summary>
    /// These overloads also give the required elements up front. The overloads above take only the
    /// possible elements.
    /// </summary>
    IloIntSetVar    IntSetVar(IloIntSet possible, IloIntSet required, String name);
    IloIntSetVar    IntSetVar(IloIntSet possible, IloIntSet required);

    IloIntSetVar    IntSetVar(int[] possibleArray, int[] requiredArray, String name);
    IloIntSetVar    IntSetVar(int[] possibleArray, int[] requiredArray);

    /// <summary>
    /// Only a length is passed, so no possible or required elements are given for the entries of
    /// the returned array.
    /// </summary>
    IloIntSetVar[]  IntSetVarArray(int size);

    /// <summary>
    /// Constraint { var1 and var2 not null } 
    /// </summary>
    IConstraint     Intersect(IloIntSetVar var1, IloIntSetVar var2);
    
    /// <summary>
    /// Constraint {var1 not in var2 }
    /// </summary>
    IConstraint     NullIntersect(IloIntSetVar var1, IloIntSetVar var2);
    
    /// <summary>
    /// Constraint (union = (var1 U var2))
    /// </summary>
    IConstraint     EqUnion(IloIntSetVar union,   IloIntSetVar var1, IloIntSetVar var2);

    /// <summary>
    /// Constraint (intersection = (var1 ^ var2))
    /// </summary>
    IConstraint     EqIntersection(IloIntSetVar intersection, IloIntSetVar var1, IloIntSetVar var2);

    /// <summary>
    /// Constraint (v1 in var)
    /// </summary>
    IConstraint     Member(int val, IloIntSetVar setVar);
    
    /// <summary>
    /// Constraint (v2 not in var)
    /// </summary>
    IConstraint     NotMember(int val, IloIntSetVar setVar);

    /// <summary>
    /// Constraint (var1 = var2)
    /// </summary>
    IConstraint     Eq(IloIntSetVar var1, IloIntSetVar var2);
    
    /// <summary>
    /// Constraint (var1 = set)
    /// </summary>
    IConstraint     Eq(IloIntSetVar var, IloIntSet set);
    
    /// <summary>
    /// Constraint (set = var1)
    /// </summary>
    IConstraint     Eq(IloIntSet set, IloIntSetVar var);

    /// <summary>
    /// Constraint var1 /= var2
    /// </summary>
    IConstraint     Neq(IloIntSetVar var1, IloIntSetVar var2);
    
    /// <summary>
    /// Constraint var /= set
    /// </summary>
    IConstraint     Neq(IloIntSetVar var, IloIntSet set);
    
    /// <summary>
    /// Constraint set /= var
    /// </summary>
    IConstraint     Neq(IloIntSet set, IloIntSetVar var);

    /// <summary>
    /// Constraint { var1 set is contained in (or equals) var2 }
    /// </summary>
    IConstraint     SubsetEq(IloIntSetVar var1, IloIntSetVar var2);


    /// <summary>
    /// Expression for cardinality of int set variable
    /// </summary>
    IIntExpr        Cardinality(IloIntSetVar var);
   
    /// <summary>
    /// Expression for maximal element in int set variable
    /// </summary>
    IIntExpr        Max(IloIntSetVar var);
    
    /// <summary>
    /// Expression for maximal element in int set variable
    /// </summary>
    IIntExpr        Max(IloIntSetVar var, IloIntToIntFunction func);
    
    /// <summary>
    /// Expression for minimal element in int set variable
    /// </summary>
    IIntExpr        Min(IloIntSetVar var);
    
    /// <summary>
    /// Expression for minimal element in int set variable
    /// </summary>
    IIntExpr        Min(IloIntSetVar var, IloIntToIntFunction func);

    /// <summary>
    /// Expression for sum of all the element in int set variable
    /// </summary>
    IIntExpr        Sum(IloIntSetVar var);

    /// <summary>
    /// Expression for sum of all the element in int set variable
    /// </summary>
    IIntExpr        Sum(IloIntSetVar var, IloIntToIntFunction func);

  }
}
