using System;

namespace ILOG.SELVATO
{

  //------------------------------------------------------------ SelvatoIndex
  /// <summary>
  /// A <code>SelvatoIndex</code> object is an object that an IndexableI uses to obtain the Selvato 
  /// index of a model object.
  /// </summary>
  [Serializable]
  public class SelvatoIndex
  {
    /// <summary>
    /// Internal, so code in this assembly may write it directly; no range is checked, so negative
    /// values are stored as given.
    /// </summary>
    internal int _index;
    /// <summary>
    /// Leaves _index at 0, the int default; only code in this assembly can create one this way.
    /// </summary>
    internal SelvatoIndex() { }
    /// <summary>
    /// Creates a new SelvatoIndex object with a given index.
    /// </summary>
    /// <param name="ind">The given index</param>
    public SelvatoIndex(int ind)
    {
      this._index = ind;
    }
    /// <summary>
    /// Sets the index of this SelvatoIndex to a given value.
    /// </summary>
    /// <param name="index">The given index</param>
    public void SetIndex(int index)
    {
      this._index = index;
    }
    /// <summary>
    /// Returns the value of the index of this SelvatoIndex.
    /// </summary>
    /// <returns>The value of the index.</returns>
    public int GetIndex()
    {
      return _index;
    }

    /// <summary>
    /// Returns the value of the index of this SelvatoIndex.
    /// </summary>
    /// <returns>The value of the index.</returns>
    public int GetValue()
    {
      // Reads the same field as GetIndex, so the two always agree.
      return this._index;
    }
  }

  //------------------------------------------------------------ SelvatoInitializer
  class SelvatoInitializer
  {
  }
}
