/*
 * Represents a bound kind as one of two shared instances: Upper with type value 1 and Lower with
 * type value -1. ToString returns their names.
 */
namespace ILOG.Concert {
using System;

[Serializable]
public abstract class NumVarBoundType {
    public static readonly NumVarBoundType Upper = new _Upper ();
    public static readonly NumVarBoundType Lower = new _Lower ();

    [Serializable]
    private class _Upper : NumVarBoundType {
	public override
	String ToString () { return "Upper"; }
	public override
	int GetTypeValue () { return 1; }
    }

    [Serializable]
    private class _Lower : NumVarBoundType {
	public override
	String ToString () { return "Lower"; }
	public override
	int GetTypeValue () { return -1; }
    }

    public abstract int GetTypeValue ();
}
}  //end of namespace
