/*
 * Builds composite column objects by chaining. Column.And links single columns into a list whose
 * Install calls each member on one variable. ColumnArray.And pairs two arrays of equal size, and
 * its Install hands the same variable array to both halves.
 */
namespace ILOG.Concert {
using System;
using ILOG.SELVATO;
 
public abstract
class Column {
    public
    abstract void Install (INumVar var);

    public
    virtual Column And (Column column) {
	// There are four cases, chosen by which operand is already a Link. Install walks a chain from
	// its head, so the entry added last is installed first: a.And(b) on two plain columns installs
	// b, then a.
	if ( !(column is Link) ) {
	    if ( !(this is Link) ) 
		return new Link (new Link (null, this), column);

	    return new Link ((Link)this, column);
	}
	if ( !(this is Link) ) 
	    return new Link ((Link)column, this);

	// Both operands are chains here. Each of column's entries is prepended onto this chain in
	// turn, and neither input is changed. If column holds [x, y], the result installs y, then x,
	// then this chain's entries.
	Link header = (Link)this;
	for (Link tobeadded = (Link) column; tobeadded != null; tobeadded = tobeadded._next) {
	    header = new Link(header, tobeadded._column);
	}

	return header;
    }

    protected Column () {}

    private class Link : Column {
	internal Link _next;
	internal Column _column;

	internal Link (Link next, Column column) {
	    _next = next;
	    _column = column;
	}

	public override
	void Install (INumVar var) {
	    for (Link ptr = this; ptr != null; ptr = ptr._next) {
		(ptr._column).Install (var);
	    }
	}
    }

}
}  // end of namespace Concert

namespace ILOG.Concert {
using System;

 
public abstract
class ColumnArray {
    public class SizeMismatchException : Concert.Exception {
  	public SizeMismatchException () {}
    }

    public abstract void Install (INumVar[] newvars);
    internal abstract int GetSize ();

    public int Size {
	get { return GetSize(); }
    }

    public virtual ColumnArray And (ColumnArray columnArray) {
	return new Link (this, columnArray);
    }

    protected ColumnArray () {}

    private class Link : ColumnArray {
	internal ColumnArray _c1, _c2;

	internal Link (ColumnArray c1, ColumnArray c2) {
	    // Sizes must agree. For nested Links, GetSize reports the first half's size, which the
	    // earlier check already matched to the second half.
	    if ( c1.GetSize() != c2.GetSize() )
		throw new SizeMismatchException();
	    
	    _c1 = c1; 
	    _c2 = c2;
	}
	    
	public override void Install (INumVar[] newvars) {
	    _c1.Install (newvars);
	    _c2.Install (newvars);
	}
  
	internal override int GetSize () { return _c1.GetSize(); }
    } 
}
}  // end of namespace Concert
