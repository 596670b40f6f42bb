/*
 * Keeps parallel arrays of extractables and their SelvatoIndex objects. AddIndex appends to both.
 * Both DeleteIndices forms compact the arrays and set each shifted index's _index to its new slot.
 * GetObject(SelvatoIndex) depends on this numbering, since it looks objects up by _index. Lookups
 * outside 0.._num-1 return null.
 */
namespace ILOG.SELVATO {
   using System;

   // IndexManager class manages a collection of CpxExtractable objects and
   // their indices. This class is not useful in maintaining the object identity,
   // and is not designed for that purpose.
   class IndexManager {
      private CpxExtractable[] _obj;
      private SelvatoIndex[] _ind;
      private int _num;
   
      internal IndexManager() {
         _num = 0;
         // Both arrays start with capacity 128.
         _ind = new SelvatoIndex[128];
         _obj = new CpxExtractable[128];
      }
      internal int GetNum() {
         return _num;
      }
      internal SelvatoIndex AddIndex(SelvatoIndex index, CpxExtractable obj) {
         MakeSpace(1);
         _obj[_num] = obj;
         return _ind[_num++] = index;
      }
   
      internal CpxExtractable GetObject(int i) {
         if (i < 0 || i >= _num) return null;
         else return _obj[i];
      }
      internal SelvatoIndex GetIndex(int i) {
         if (i < 0 || i >= _num) return null;
         else return _ind[i];
      }
      internal CpxExtractable GetObject(SelvatoIndex index) {
         return GetObject(index._index);
      }
      internal void DeleteNames() {
         for (int i = 0; i < _num; ++i) {
            _obj[i].SetExtractableName(null);
         }
      }
      /// <summary>
      /// Removes the inclusive range begin..end. For example, with _num 6, deleting 1..2 moves
      /// slots 3, 4 and 5 to 1, 2 and 3, sets their _index to those slots, and nulls slots 4 and 5.
      /// </summary>
      public void DeleteIndices(int begin, int end) {
         int i = begin;
         int j = end + 1;
         for (; j < _num; ++j) {
            _obj[i] = _obj[j];
            _ind[i] = _ind[j];
            _ind[i]._index = i;
            ++i;
         }
         j = _num;
         _num = i;
         for (; i < j; ++i) {
            _obj[i] = null;
            _ind[i] = null;
         }
      }
      public void DeleteIndices(SelvatoIndex begin, SelvatoIndex end) {
         DeleteIndices(begin._index, end._index);
      }
   
      /// <summary>
      /// mark is indexed by slot, and a nonzero value deletes that slot. Survivors keep their order
      /// and are renumbered to their new slots.
      /// </summary>
      public virtual void DeleteIndices(int[] mark) {
         int i, j, len;
         for (i = j = 0; j < _num; ++j) {
            if(mark[j] == 0) {
               _obj[i] = _obj[j];
               _ind[i] = _ind[j];
               _ind[i]._index = i;
               ++i;
            }
         }
         len = _num;
         _num = i;
         for (; i < len; ++i) {
            _obj[i] = null;
            _ind[i] = null;
         }
      }
      internal virtual void Clear() {
         for(int i = 0; i < _num; ++i) {
            _obj[i] = null;
            _ind[i] = null;
         }
         _num = 0;
      }
      
      private void MakeSpace(int n) {
         // Grows only when _num + n exceeds capacity, doubling until the capacity reaches n plus
         // the old length. For example, 128 full slots and n 1 give 256; both arrays are copied.
         if (_num + n > _ind.Length) { // too small - double it
            int newCap = ((_ind.Length > 0) ? _ind.Length : 8);
            for (; newCap < (n + _ind.Length); newCap *= 2) ;
            SelvatoIndex[] newInd = new SelvatoIndex[newCap];
            System.Array.Copy(_ind, 0, newInd, 0, _num);
            _ind = newInd;
            
            CpxExtractable[] newObj = new CpxExtractable[newCap];
            System.Array.Copy(_obj, 0, newObj, 0, _num);
            _obj = newObj;
         }
      }
   }
}
