using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel.Design.Serialization;

using ILOG.Views;
using ILOG.Views.Gantt.Data;

namespace ILOG.Views.Gantt.Windows.Forms {
  /// <summary> Represents a collection of <see cref="ActivityBarStyle"/> instances.
  /// This class supports multiple bars per activity by defining a collection of
  /// styles associated with an activity. A collection of activity bar styles can be
  /// defined for each sheet using the <see cref="GanttSheet.ActivityBarStyles"/>
  /// property.
  /// </summary>
  /// <seealso cref="ActivityBarStyle"/>
  /// <seealso cref="ILOG.Views.Gantt.Windows.Forms.GanttDiagramView"/>
  [System.ComponentModel.Design.Serialization.DesignerSerializer("ILOG.Views.Gantt.Windows.Forms.Design.ActivityBarStyleCollectionSerializer, ILOG.Gantt.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7906592bc7cc7340", typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
  public class ActivityBarStyleCollection : System.Collections.CollectionBase, IList<ActivityBarStyle> {

    private System.EventHandler _collectionChanged;
    /// <summary> Occurs when the collection changes.
    /// </summary>
    public event System.EventHandler CollectionChanged {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add {
        _collectionChanged += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove {
        _collectionChanged -= value;
      }
    }

    /// <summary> Creates a new instance of this class.
    /// </summary>
    public ActivityBarStyleCollection() {
    }


    /// <summary> Avoids infinite recursion on notification from an
    /// ActivityBarStyle to the collection and vice-versa.
    /// </summary>
    internal bool ListenToStylesModifications {
      get {
        return _listenToStyleModif;
      }
      set {
        _listenToStyleModif = value;
      }
    }

    private bool _listenToStyleModif;

    /// <summary> Gets or sets a style by index.
    /// </summary>
    /// <remarks> Indexes are zero based and use the current sort order. The
    /// index value must be in the interval [0, <c> collection.Count </c> -1].
    /// </remarks>
    /// <param name="index"> Index of access.
    /// </param>
    public ActivityBarStyle this[int index] {
      get {
        return (ActivityBarStyle)(List[index]);
      }
      set {
        List[index] = value;
      }
    }

    /// <summary> Gets the style with the given name, or <c> null </c>
    /// if there is no such style.
    /// </summary>
    /// <seealso cref ="ActivityBarStyle.Name"/>
    /// <param name="name"> The name of the style to get.
    /// </param>
    public ActivityBarStyle this[string name] {
      get {
        foreach (ActivityBarStyle style in this) {
          if (style.Name == name) {
            return style;
          }
        }
        return null;
      }
    }

    /// <summary> Listen to styles changes.
    /// </summary>
    private void StyleHasChanged(
      object sender,
      EventArgs e) {
      OnCollectionChanged(EventArgs.Empty);
    }

    /// <summary> Invoke <c>CollectionChanged</c> event.
    /// </summary>
    protected virtual void OnCollectionChanged(EventArgs e) {
      if (_collectionChanged != null) {
        _collectionChanged.Invoke(this, e);
      }
    }

    /// <summary> Sets the elements of the collection.
    /// </summary>
    /// <param name="collection"> Set of new elements.
    /// </param>
    public void Set(ActivityBarStyle[] collection) {
      OnClear();
      InnerList.Clear();
      AddRange(collection);
    }

    /// <summary> Sets the elements of the collection.
    /// </summary>
    /// <param name="collection"> Set of new elements.
    /// </param>
    public void Set(ActivityBarStyleCollection collection) {
      OnClear();
      InnerList.Clear();
      AddRange(collection);
    }

    /// <summary> Add a style to the collection.
    /// </summary>
    /// <param name="value"> New style value.
    /// </param>
    /// <returns> Index of the newly added style.
    /// </returns>
    public int Add(ActivityBarStyle value) {
      return List.Add(value);
    }
    /// <summary> Add an array of styles to the collection.
    /// </summary>
    /// <param name="value"> Styles collection.
    /// </param>
    public void AddRange(ActivityBarStyle[] value) {
      InsertRange(Count, value);
    }
    /// <summary> Add a collection of styles to the collection.
    /// </summary>
    /// <param name="value"> Styles collection.
    /// </param>
    public void AddRange(ActivityBarStyleCollection value) {
      ActivityBarStyle[] tab =
        new ActivityBarStyle[value.Count];
      value.CopyTo(tab, 0);
      InsertRange(Count, tab);
    }

    /// <summary> Test if the collection contains a specific style object.
    /// </summary>
    /// <param name="value"> Object to test.
    /// </param>
    /// <returns> <c>True</c> <c>if</c> the collection contains the value.
    /// </returns>
    public bool Contains(ActivityBarStyle value) {
      return List.Contains(value);
    }

    /// <summary> Copy the collection starting at the given index.
    /// </summary>
    /// <param name="array"> Destination array.
    /// </param>
    /// <param name="index"> Collection index.
    /// </param>
    public void CopyTo(
      ActivityBarStyle[] array,
      int index) {
      List.CopyTo(array, index);
    }

    /// <summary> Search for a specific style in the collection.
    /// </summary>
    /// <param name="value"> Object to test.
    /// </param>
    /// <returns> Position of the first emplacement of value or -1 if not found.
    /// </returns>
    public int IndexOf(ActivityBarStyle value) {
      return List.IndexOf(value);
    }

    /// <summary> Insert an element at a given index.
    /// </summary>
    /// <param name="index"> Insert position.
    /// </param>
    /// <param name="value"> Object to insert.
    /// </param>
    public void Insert(
      int index,
      ActivityBarStyle value) {
      List.Insert(index, value);
    }
    /// <summary> Remove an element in the collection.
    /// </summary>
    /// <param name="value"> Object to remove.
    /// </param>
    public void Remove(ActivityBarStyle value) {
      List.Remove(value);
    }

    /// <summary> Remove a range of elements in the collection.
    /// </summary>
    /// <param name="index"> index of the first element to remove.
    /// </param>
    /// <param name="count"> Number of elements to remove.
    /// </param>
    public void RemoveRange(int index, int count) {
      ActivityBarStyle[] removed = new ActivityBarStyle[count];
      InnerList.CopyTo(index, removed, 0, count);
      OnRemoveRange(index, removed);
      InnerList.RemoveRange(index, count);
      OnRemoveRangeComplete(index, removed);
    }

    /// <summary> Insert an array of elements at a given index.
    /// </summary>
    /// <param name="index"> Insert position.
    /// </param>
    /// <param name="value"> Objects to insert.
    /// </param>
    public void InsertRange(int index, ActivityBarStyle[] value) {
      OnInsertRange(index, value);
      InnerList.InsertRange(index, value);
      OnInsertRangeComplete(index, value);
    }

    /// <summary> OnClear event override
    /// </summary>
    /// <see cref="System.Collections.CollectionBase.OnClear"/>
    protected override void OnClear() {
      if (ListenToStylesModifications) {
        foreach (ActivityBarStyle style in this) {
          style.StyleChanged -= StyleHasChanged;
        }
      }
      base.OnClear();
    }

    /// <summary> OnClearComplete event override
    /// </summary>
    /// <see cref="System.Collections.CollectionBase.OnClearComplete"/>
    protected override void OnClearComplete() {
      base.OnClearComplete();
      OnCollectionChanged(EventArgs.Empty);
    }

    /// <summary> OnInsertComplete event override
    /// </summary>
    /// <see cref="System.Collections.CollectionBase.OnInsertComplete"/>
    protected override void OnInsertComplete(int index, object value) {
      base.OnInsertComplete(index, value);
      if (ListenToStylesModifications) {
        ActivityBarStyle style = (ActivityBarStyle)value;
        style.StyleChanged += StyleHasChanged;
      }
      OnCollectionChanged(EventArgs.Empty);
    }

    /// <summary> OnRemoveComplete event override.
    /// </summary>
    /// <see cref="System.Collections.CollectionBase.OnRemoveComplete"/>
    protected override void OnRemoveComplete(int index, object value) {
      if (ListenToStylesModifications) {
        ActivityBarStyle style = (ActivityBarStyle)value;
        style.StyleChanged -= StyleHasChanged;
      }
      base.OnRemoveComplete(index, value);
      OnCollectionChanged(EventArgs.Empty);
    }


    /// <summary> On<!-- -->SetComplete event override.
    /// </summary>
    /// <see cref="System.Collections.CollectionBase.OnSetComplete" />
    protected override void OnSetComplete(
      int index,
      object oldvalue,
      object newvalue) {
      if (ListenToStylesModifications) {
        ActivityBarStyle style = (ActivityBarStyle)oldvalue;
        style.StyleChanged -= StyleHasChanged;
        style = (ActivityBarStyle)newvalue;
        style.StyleChanged += StyleHasChanged;
      }
      base.OnSetComplete(index, oldvalue, newvalue);
      OnCollectionChanged(EventArgs.Empty);
    }

    /// <summary> Called after a range of elements has been inserted.
    /// </summary>
    protected virtual void OnInsertRangeComplete(int index, ActivityBarStyle[] objects) {
      if (ListenToStylesModifications) {
        foreach (ActivityBarStyle style in objects) {
          style.StyleChanged += StyleHasChanged;
        }
      }
      OnCollectionChanged(EventArgs.Empty);
    }

    /// <summary> Called after a range of elements has been removed.
    /// </summary>
    protected virtual void OnRemoveRangeComplete(int index, ActivityBarStyle[] objects) {
      if (ListenToStylesModifications) {
        foreach (ActivityBarStyle style in objects) {
          style.StyleChanged -= StyleHasChanged;
        }
      }
      OnCollectionChanged(EventArgs.Empty);
    }


    /// <summary> Called before a range of elements is inserted.
    /// </summary>
    protected virtual void OnInsertRange(int index,
                                         ICollection objects) {
    }
    /// <summary> Called before a range of elements is removed.
    /// </summary>
    protected virtual void OnRemoveRange(int index,
                                         ICollection objects) {
    }

    #region Internal behavior

    internal int NumberOfLines() {
      int topCount = 0;
      int bottomCount = 0;
      foreach (ActivityBarStyle style in this) {
        topCount = Math.Max(style.TopLinesCount, topCount);
        bottomCount = Math.Max(style.BottomLinesCount, bottomCount);
      }
      return 1 + topCount + bottomCount;
    }

    internal bool HasTopOrBottomText(
      IActivity activity,
      bool top) {
      foreach (ActivityBarStyle style in this) {
        ActivityBarText text = top ? style.TopText : style.BottomText;
        string str = text.GetText(activity);
        if (!(str == null || str.Length == 0)) {
          return true;
        }
      }
      return false;
    }

    internal int TopLinesCount() {
      int topCount = 0;
      foreach (ActivityBarStyle style in this) {
        topCount = Math.Max(style.TopLinesCount, topCount);
      }
      return topCount;
    }

    internal int BottomLinesCount() {
      int bottomCount = 0;
      foreach (ActivityBarStyle style in this) {
        bottomCount = Math.Max(style.BottomLinesCount, bottomCount);
      }
      return bottomCount;
    }


    internal void Paint(
      Graphics g,
      ActivityBarStyle.ActivityBarStylePaintContext context) {
      int topCount = TopLinesCount();
      int pos = context.verticalPos;
      bool rtl = context.sheet.IsRightToLeft();
      foreach (ActivityBarStyle style in this) {
        context.verticalPos =
          pos +
          (topCount - style.TopLinesCount) * context.sheet.GetFontHeight();
        context.barBounds = style.GetNormalBarBounds(
          g,
          context.Object,
          context.sheet,
          context.verticalPos,
          rtl);
        if (style.OwnerDraw) {
          style.OwnerDrawPaint(g, context);
        }
        else {
          style.Paint(g, context);
        }
      }
    }

    internal RectangleF GetBoundsForLinks(
      Graphics g,
      IActivity activity,
      GanttSheet sheet,
      int yPos) {
      int nlines = TopLinesCount();

      foreach (ActivityBarStyle style in this) {
        if (style.AllowConstraintLinkConnection) {
          int yy = yPos + (nlines - style.TopLinesCount) *
            sheet.GetFontHeight();
          RectangleF area = style.GetBarAndSymbolBounds(g,
                                     activity,
                                     sheet,
                                     yy);
          if (area.Width != 0) {
            return area;
          }
        }
      }

      return Rectangle.Empty;
    }


    internal ActivityBarStyle.HitTestInfo
      HitTest(Graphics g, object obj, GanttSheet sheet,
              int row, int offset, Point point) {
      int topLines = TopLinesCount();
      int yPos = sheet.GetRowPosition(row) + offset;

      for (int i = Count - 1; i >= 0; i--) { // Reverse
        ActivityBarStyle barStyle = this[i];
        if (!barStyle.Interactive) {
          continue;
        }
        int yy = yPos + (topLines - barStyle.TopLinesCount) *
          sheet.GetFontHeight();
        ActivityBarStyle.HitTestInfo res = barStyle.OwnerDraw
          ? barStyle.OwnerDrawHitTest(g, obj, sheet, row, yy, point)
          : barStyle.HitTest(g, obj, sheet, row, yy, point);
        if (res.Type != ActivityBarStyle.HitTestType.None) {
          return res;
        }
      }

      return new ActivityBarStyle.HitTestInfo(
                      ActivityBarStyle.HitTestType.None);

    }

    internal RectangleF
      GetBarAndSymbolBounds(
      Graphics g,
      object obj,
      GanttSheet sheet,
      int yPos) {
      RectangleF res = RectangleF.Empty;
      int nlines = TopLinesCount();
      bool first = true;
      foreach (ActivityBarStyle style in this) {
        int yy = yPos + (nlines - style.TopLinesCount) * sheet.GetFontHeight();
        RectangleF bnds = style.GetBarAndSymbolBounds(g, obj, sheet, yy);
        if (bnds.Width != 0.0F && bnds.Height != 0.0F) {
          if (first) {
            first = false;
            res = bnds;
          }
          else {
            res = RectangleF.Union(res, bnds);
          }
        }
      }
      return res;
    }
    internal RectangleF
      GetBounds(
      Graphics g,
      object obj,
      GanttSheet sheet,
      Font font,
      int yPos) {
      RectangleF res = RectangleF.Empty;
      int nlines = TopLinesCount();
      bool first = true;
      foreach (ActivityBarStyle style in this) {
        int yy = yPos + (nlines - style.TopLinesCount) * sheet.GetFontHeight();
        RectangleF bnds = style.GetBounds(g, obj, sheet, font, yy);
        if (bnds.Width != 0.0F && bnds.Height != 0.0F) {
          if (first) {
            first = false;
            res = bnds;
          }
          else {
            res = RectangleF.Union(res, bnds);
          }
        }
      }

      return res;
    }
    internal RectangleF
      GetTextBounds(
      Graphics g,
      object obj,
      GanttSheet sheet,
      Font font,
      int yPos,
      bool top) {
      RectangleF res = RectangleF.Empty;
      int nlines = TopLinesCount();
      bool first = true;
      foreach (ActivityBarStyle style in this) {
        ActivityBarText txt = top ? style.TopText : style.BottomText;
        string str = txt.GetText(obj);
        if (str != null && str.Length > 0) {
          int yy = yPos +
            (nlines - style.TopLinesCount) * sheet.GetFontHeight();
          RectangleF bnds = style.GetBounds(g, obj, sheet, font, yy, false, txt);
          if (bnds.Width != 0.0F && bnds.Height != 0.0F) {
            if (first) {
              first = false;
              res = bnds;
            }
            else {
              res = RectangleF.Union(res, bnds);
            }
          }
        }
      }

      return res;
    }

    #endregion Internal behavior

    void ICollection<ActivityBarStyle>.Add(ActivityBarStyle item) {
        Add(item);
    }

    bool ICollection<ActivityBarStyle>.IsReadOnly {
        get { return false; }
    }

    bool ICollection<ActivityBarStyle>.Remove(ActivityBarStyle item) {
        bool contained = Contains(item);
        Remove(item);
        return contained;
    }

    IEnumerator<ActivityBarStyle> IEnumerable<ActivityBarStyle>.GetEnumerator() {
        foreach (ActivityBarStyle item in InnerList) {
            yield return item;
        }
    }
} // ActivityBarStyleCollection

}
