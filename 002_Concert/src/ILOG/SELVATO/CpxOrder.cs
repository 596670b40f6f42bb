/*
 * Keeps per-column branching priorities and directions in three parallel arrays. Edits set
 * _changed, and Install pushes the table to the solver with CopyOrder only while that flag is set.
 * Read replaces the table with the solver's current order. The bulk getters and setters avoid a
 * search per column: they temporarily overwrite each passed column's index with the marker -i-1,
 * then restore the saved index in a finally block.
 */
namespace ILOG.SELVATO {
   // Internal Order structure: branching priorities and directions of columns.
   // A column without an entry has the default priority and direction (0).
   
   using System;
   
   internal class CpxOrder {
      /// <summary>
      /// _col, _pri and _dir are parallel arrays, and only the first _num slots are live. Removals
      /// null the freed _col slots.
      /// </summary>
      internal SelvatoIndex[] _col;
      internal int[] _pri;
      internal int[] _dir;
      internal int _num;
      /// <summary>
      /// Install calls CopyOrder only while this is true; both Install and Read reset it.
      /// </summary>
      internal bool _changed;
      
      internal void MarkChanged() {
         _changed = true;
      }
      /// <summary>
      /// Does a linear scan by reference, so the cost is O(_num) and a distinct SelvatoIndex object
      /// with equal contents is not found.
      /// </summary>
      internal int GetIndex(SelvatoIndex col) {
         for (int i = 0; i < _num; i++) {
            if (_col[i] == col) return i;
         }
         return -1;
      }
      /// <summary>
      /// Reads each stored column's current index at install time, so columns renumbered since they
      /// were added are sent correctly.
      /// </summary>
      internal void Install(SelvatoI cpx) {
         if (_changed) {
            _changed = false;
            int[] ind = new int[_num];
            for (int i = 0; i < _num; i++) {
               ind[i] = _col[i].GetIndex();
            }
            cpx.CopyOrder(ind, _pri, _dir);
         }
      }
      
      /// <summary>
      /// _num is zeroed before MakeSpace, so any growth allocates room for num entries without
      /// copying old contents, which are overwritten anyway.
      /// </summary>
      internal void Read(SelvatoI cpx) {
         int num = cpx._getOrderNum();
         _num = 0;
         MakeSpace(num);
         _num = num;
         int[] ind = new int[num];
         cpx._getOrder(ind, _pri, _dir);
         for (int i = 0; i < _num; i++) {
            _col[i] = cpx.GetVariable(ind[i]).GetVarIndex();
         }
         _changed = false;
      }
      
      internal CpxOrder() {
         _num = 0;
         _changed = false;
      }
      
      internal int GetPriority(SelvatoIndex col) {
         int i = GetIndex(col);
         if (i >= 0) {
            return _pri[i];
         } else {
            return 0;
         }
      }
      
      
      internal void GetPriorities(SelvatoIndex[] col, int[] pri, int start, int num) {
         int i;
         for (i = 0; i < num; ++i) {
            pri[i] = 0;
         }
         // MarkCols sets col[k]'s index to -k-1. Any stored column with a negative index is
         // therefore a requested one, and -j-1 recovers k. For example, col[5] is marked -6,
         // giving j = 5 and slot pri[5 - start]. Requested columns without an entry keep the 0
         // written above.
         int[] old = MarkCols(col, start, num);
         try {
            int n = _num;
            for (i = 0; i < n; i++) {
               int j = _col[i].GetIndex();
               if (j < 0) {
                  j = -j - 1;
                  pri[j - start] = _pri[i];
               }
            }
         } finally {
            // Restores the real indices even if the scan throws; otherwise the passed columns
            // would keep their negative markers.
            UnmarkCols(col, start, num, old);
         }
      }
      
      internal int GetDirection(SelvatoIndex col) {
         int i = GetIndex(col);
         if (i >= 0) {
            return _dir[i];
         } else {
            return 0;
         }
      }
      
      
      internal void GetDirections(SelvatoIndex[] col, int[] dir, int start, int num) {
         int i;
         for (i = 0; i < num; ++i) {
            dir[i] = 0;
         }
         int[] old = MarkCols(col, start, num);
         try {
            int n = _num;
            for (i = 0; i < n; i++) {
               int j = _col[i].GetIndex();
               if (j < 0) {
                  j = -j - 1;
                  dir[j - start] = _dir[i];
               }
            }
         } finally {
            UnmarkCols(col, start, num, old);
         }
      }
      
      internal void SetPriority(SelvatoIndex col, int pri) {
         MarkChanged();
         int i = GetIndex(col);
         if (i < 0) {
            AddOrder(col, pri, 0);
         } else if (pri == 0 && _dir[i] == 0) {
            DeleteOrder(i);
         } else {
            _pri[i] = pri;
         }
      }
      internal void SetDirection(SelvatoIndex col, int dir) {
         MarkChanged();
         int i = GetIndex(col);
         if (i < 0) {
            AddOrder(col, 0, dir);
         } else if (dir == 0 && _pri[i] == 0) {
            DeleteOrder(i);
         } else {
            _dir[i] = dir;
         }
      }
      // after bulk setting of priorities and directions,
      // remove priorities and directions for which
      // both the default values were specified
      private void DelDefaults() {
         int i, j;
         int n = _num;
         // Compacts in place and keeps order: j counts the kept entries, and slots from j to the
         // old count are nulled afterwards.
         for (i = j = 0; i < n; i++) {
            if (_dir[i] != 0 ||
                _pri[i] != 0) {              
               if (i != j) {
                  _col[j] = _col[i];
                  _pri[j] = _pri[i];
                  _dir[j] = _dir[i];
               }
               j++;
            }
         }
         for (i = j; i < n; i++) {
            _col[i] = null;
         }
         _num = j;
      }       
      /// <summary>
      /// old has start+num slots and is indexed by absolute position, so slots below start stay
      /// unused. UnmarkCols must receive this same array.
      /// </summary>
      private int[] MarkCols(SelvatoIndex[] col, int start, int num) {
         int n = start + num;
         int[] old = new int[n];
         for (int i = start; i < n; i++) {              
            old[i] = col[i].GetIndex();
            col[i].SetIndex(-i - 1);            
         }
         return old;
      }
      private void UnmarkCols(
         SelvatoIndex[] col, int start, int num, int[] old) {
         for (int i = start, n = start + num; i < n; i++) {
            col[i].SetIndex(old[i]);
         }
      }
      internal void SetDirections(
         SelvatoIndex[] col, int[] dir, int start, int num)
      { 
         MarkChanged();
         int i, n = start + num;         
         // The first pass updates existing entries and restores each one's index at once. The
         // second pass therefore sees only columns that are still marked, meaning new ones, and
         // appends them with priority 0.
         int[] old = MarkCols(col, start, num);
         try {
            n = _num;
            for (i = 0; i < n; i++) {
               int j = _col[i].GetIndex();
               if (j < 0) {
                  j = -j - 1;
                  _col[i].SetIndex(old[j]);
                  _dir[i] = dir[j];
               }
            }
            n = start + num;
            for (i = start; i < n; i++) {
               if (col[i].GetIndex() < 0) {
                  col[i].SetIndex(old[i]);
                  AddOrder(col[i], 0, dir[i]);
               }
            }
         } finally {
            UnmarkCols(col, start, num, old);
         }
         // Runs after all indices are restored, dropping every entry whose direction and priority
         // both ended up 0.
         DelDefaults();
      }
      internal void SetPriorities(
         SelvatoIndex[] col, int[]pri, int start, int num) {
         MarkChanged();
         int i, n = start + num;
         int[] old = MarkCols(col, start, num);
         try {
            n = _num;
            for (i = 0; i < n; i++) {
               int j = _col[i].GetIndex();
               if (j < 0) {
                  j = -j - 1;
                  _col[i].SetIndex(old[j]);
                  // Same two-pass scheme as SetDirections, with new columns appended with
                  // direction 0.
                  _pri[i] = pri[j];
               }
            }
            n = start + num;
            for (i = start; i < n; i++) {
               if (col[i].GetIndex() < 0) {
                  col[i].SetIndex(old[i]);
                  AddOrder(col[i], pri[i], 0);
               }
            }
         } finally {
            UnmarkCols(col, start, num, old);
         }
         DelDefaults();
      }
      internal void AddOrder(SelvatoIndex col, int pri, int dir) {
         MarkChanged();
         MakeSpace(1);
         _col[_num] = col;
         _pri[_num] = pri;
         _dir[_num] = dir;
         _num++;
      }
      internal void DeleteOrder(int i) {
         MarkChanged();
         // Shifts later entries left to keep order, then nulls the freed last slot; i must be
         // below _num.
         int n = --_num;
         for (; i < n; i++) {
            _col[i] = _col[i+1];
            _pri[i] = _pri[i+1];
            _dir[i] = _dir[i+1];
         }
         _col[_num] = null;
      }
      internal void DeleteColumn(SelvatoIndex col) {
         int n = _num;
         for (int i = 0; i < n; i++) {
            if (_col[i] == col) {
               DeleteOrder(i);
               break;
            }
         }
      }
      /// <summary>
      /// mark is indexed by each stored column's current solver index. Entries whose mark is
      /// nonzero are dropped, and the survivors keep their order.
      /// </summary>
      internal virtual void DeleteColumns(int[] mark) {
         int i, j, n;
         for (i = j = 0, n = _num; i < n; i++) {
            if (mark[_col[i].GetIndex()] == 0) {
               if (i != j) {
                  _col[j] = _col[i];
                  _pri[j] = _pri[i];
                  _dir[j] = _dir[i];
               }
               j++;
            }
         }
         _num = j;
         for (i = j; i < n; i++) {
            _col[i] = null;
         }
      }
      internal virtual void Clear() {
         for (int i = 0; i < _num; i++) {
            _col[i] = null;
         }
         _num = 0;
      }
      /// <summary>
      /// Grows all three arrays together, starting at 8 and doubling until _num + n fits. For
      /// example, capacity 8 with _num 8 and n 1 grows to 16; existing entries are copied across.
      /// </summary>
      private void MakeSpace(int n) {
         if (_col == null || _num + n > _col.Length) {
            int newSize = (_col == null) ? 8 : _col.Length;
            for ( ; newSize < (_num + n); newSize *= 2) ;
            SelvatoIndex[] newCol = new SelvatoIndex[newSize];
            int[] newPri = new int[newSize];
            int[] newDir = new int[newSize];
            if (_col != null) {
               Array.Copy(_col, 0, newCol, 0, _num);
               Array.Copy(_pri, 0, newPri, 0, _num);
               Array.Copy(_dir, 0, newDir, 0, _num);
            }
            _col = newCol;
            _pri = newPri;
            _dir = newDir;
         }
      }
   }
}
