/*
 * Temporarily replaces the index of a variable or range with this one and keeps the replaced index
 * in _orig. Uninstall puts the original back and clears _orig. Each Install must be undone before
 * the next one, because a second Install would overwrite the saved index.
 */
using System;
using ILOG.Concert;

namespace ILOG.SELVATO {

     
[System.Serializable]
class TmpIndex : SelvatoIndex {
    internal SelvatoIndex _orig;
    internal TmpIndex(int i) : base(i) {}
    
    internal virtual void Install(CpxNumVar var) {
        _orig = var._varIndex;
        var._varIndex = this;
    }
    internal virtual void Uninstall(CpxNumVar var) {
	var._varIndex = _orig;
	_orig = null;
    }
    
    internal virtual void Install(CpxRange rng) {
        _orig = rng.GetIndex();
	rng.OverwriteIndex(this);
    }
    
    internal virtual void Uninstall(CpxRange rng) {
        rng.OverwriteIndex(_orig);
	_orig = null;
    }
} // class TmpIndex
  
}//namespace
