using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ILOG.Views.Windows.Forms;
using Xunit;

namespace Gantt.Tests
{
    // The tables are created behind the licence check, through TreeTable(false).
    public class TreeTableTests : IDisposable
    {
        public class Node
        {
            public Node(string name, int value, params Node[] children)
            {
                Name = name;
                Value = value;
                Children = new ArrayList(children);
            }
            public string Name { get; set; }
            public int Value { get; set; }
            public DateTime Start { get; set; }
            public TimeSpan Duration { get; set; }
            [TypeConverter(typeof(LevelConverter))]
            public int Level { get { return Value; } }
            [Editor(typeof(DoubleEditor), typeof(UITypeEditor))]
            public int Weight { get; set; }
            [Browsable(false)]
            public ArrayList Children { get; private set; }
            public override string ToString() { return Name; }
        }

        public class LevelConverter : TypeConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string);
            }
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                return "L" + value + " of " + ((Node)context.Instance).Name;
            }
        }

        public class DoubleEditor : UITypeEditor
        {
            public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
            {
                return UITypeEditorEditStyle.Modal;
            }
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                return ((Node)context.Instance).Value * 2;
            }
        }

        class Table : TreeTable
        {
            public Table() : base(false) { }
            public void Mouse(string what, int x, int y)
            {
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
                if (what == "down") OnMouseDown(e); else if (what == "move") OnMouseMove(e); else OnMouseUp(e);
            }
        }

        class KeyEditor : GenericValueEditor
        {
            public void Press(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
        }

        readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
        readonly Node a11 = new Node("a11", 3), a1, a2 = new Node("a2", 4), a, b = new Node("b", 5);
        readonly DefaultTreeModel _model;
        readonly Table _table = new Table();

        public TreeTableTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            a1 = new Node("a1", 2, a11);
            a = new Node("a", 1, a1, a2);
            _model = new DefaultTreeModel(new[] { a, b }, "Children");
            _table.TreeModel = _model;
        }

        public void Dispose()
        {
            _table.Dispose();
            Thread.CurrentThread.CurrentCulture = _culture;
        }

        object[] Rows()
        {
            return Enumerable.Range(0, _table.RowCount).Select(i => _table.GetValueAt(i)).ToArray();
        }

        [Fact]
        public void RowsFollowTheVisibleNodesAndTheirExpansion()
        {
            Assert.Equal(new object[] { a, a1, a11, a2, b }, Rows());
            List<string> log = new List<string>();
            _table.NodeStateChanging += (s, e) => log.Add("changing " + e.Node + " " + e.Expanded);
            _table.NodeStateChanged += (s, e) => log.Add("changed " + e.Node + " " + e.Expanded);
            _table.CollapseRow(0);
            Assert.Equal(new object[] { a, b }, Rows());
            Assert.Equal(new[] { "changing a False", "changed a False" }, log);
            NodeStateChangeEventHandler cancel = (s, e) => e.Cancel = true;
            _table.NodeStateChanging += cancel;
            _table.ExpandRow(a);
            Assert.Equal(new object[] { a, b }, Rows());
            _table.NodeStateChanging -= cancel;
            _table.ExpandRow(a);
            Assert.Equal(new object[] { a, a1, a11, a2, b }, Rows());
            Node b1 = new Node("b1", 6);
            _model.Add(b, b1);
            _model.Remove(a, a1);
            Assert.Equal(new object[] { a, a2, b, b1 }, Rows());
            _table.ShowOutlineLevel(1);
            Assert.Equal(new object[] { a, b }, Rows());
            _table.ExpandAll();
            Assert.Equal(new object[] { a, a2, b, b1 }, Rows());
            // switching AutoExpand off and on keeps the rows expanded or collapsed
            _table.CollapseRow(b);
            _table.AutoExpand = false;
            _table.AutoExpand = true;
            Assert.Equal(new[] { true, false }, new[] { _table.IsRowExpanded(a), _table.IsRowExpanded(b) });
        }

        [Fact]
        public void SelectionFollowsTheRowsAndRaisesSelectionChanged()
        {
            List<string> log = new List<string>();
            _table.SelectionChanged += (s, e) => log.Add(e.FirstIndex + "-" + e.LastIndex + (e.IsAdjusting ? " adjusting" : ""));
            _table.SetSelectionInterval(1, 2);
            _table.AddSelectionInterval(4, 4);
            Assert.Equal(new[] { 1, 2, 4 }, _table.GetSelection());
            _table.CollapseRow(a);
            Assert.Equal(new[] { 1 }, _table.GetSelection());
            Assert.Equal(new object[] { b }, _table.GetSelectedRows());
            Assert.Equal(new[] { "1-2", "4-4", "1-2" }, log);
            log.Clear();
            _table.Columns.Add(new TableColumn("Name", "Name"));
            Rectangle cell = _table.GetCellBounds(0, 0);
            _table.OnImageClick(new Point(cell.X + 5, cell.Y + 5));
            Assert.Equal(new[] { "0-1 adjusting", "0-1" }, log);
            Assert.Equal(new[] { 0 }, _table.GetSelection());
        }

        [Fact]
        public void ColumnChangesRaiseTheCollectionEvents()
        {
            List<string> log = new List<string>();
            _table.Columns.CollectionChanged += (s, e) => log.Add(e.Action + " " + string.Join(",", e.Columns.Select(c => c.HeaderText)));
            TableColumn name = new TableColumn("Name", "Name"), value = new TableColumn("Value", "Value"), level = new TableColumn("Level", "Level");
            _table.Columns.AddRange(new[] { name, value });
            Assert.Same(_table, name.Table);
            _table.Columns.Move(0, 1);
            _table.Columns[0] = level;
            Assert.Null(value.Table);
            _table.Columns.Remove(name);
            Assert.Null(name.Table);
            _table.Columns.Clear();
            Assert.Equal(new[] { "ColumnsAdded Name,Value", "ColumnMoved Name", "ColumnReplaced Level", "ColumnsRemoved Name", "ColumnsCleared Level" }, log);
        }

        [Fact]
        public void DraggingAHeaderMovesTheColumn()
        {
            TableColumn name = new TableColumn("Name", "Name"), value = new TableColumn("Value", "Value");
            _table.Columns.AddRange(new[] { name, value });
            List<TableColumnsChangeAction> log = new List<TableColumnsChangeAction>();
            _table.Columns.CollectionChanged += (s, e) => log.Add(e.Action);
            Rectangle header = _table.GetColumnBounds(0), next = _table.GetColumnBounds(1);
            _table.Mouse("down", header.X + 10, 5);
            _table.Mouse("move", next.Right - 5, 5);
            _table.Mouse("up", next.Right - 5, 5);
            Assert.Equal(new[] { value, name }, _table.Columns.ToArray());
            Assert.Equal(TableColumnsChangeAction.ColumnMoved, Assert.Single(log));
            Assert.Equal(1, _table.CurrentColumn);
            _table.CanMoveColumns = false;
            _table.Mouse("down", header.X + 10, 5);
            _table.Mouse("move", next.Right - 5, 5);
            _table.Mouse("up", next.Right - 5, 5);
            Assert.Equal(new[] { value, name }, _table.Columns.ToArray());
        }

        [Fact]
        public void AShownTableScrollsHorizontally()
        {
            for (int i = 0; i < 6; i++)
                _table.Columns.Add(new TableColumn("Name", "Name"));
            _table.CreateControl();
            Assert.True(_table.IsHandleCreated);
            _table.HorizontalOffset = 40;
            Assert.Equal(40, _table.HorizontalOffset);
            Assert.Equal(35 - 40, _table.GetColumnBounds(0).X);
        }

        [Fact]
        public void ColumnsFormatThePropertiesOfTheNodes()
        {
            a.Start = new DateTime(2024, 1, 31, 14, 5, 0);
            TableColumn value = new TableColumn("Value", "Value") { Format = "0.00" };
            TableColumn start = new TableColumn("Start", "Start") { Format = "yyyy WW HH:mm" };
            TableColumn level = new TableColumn("Level", "Level");
            TableColumn name = new TableColumn("Name", "Missing") { NullText = "-" };
            _table.Columns.AddRange(new[] { value, start, level, name });
            Assert.Equal("1.00", value.GetTextValue(0));
            Assert.Equal("2024 W5 14:05", start.GetTextValue(0));
            Assert.Equal("L2 of a1", level.GetTextValue(1));
            Assert.Equal("-", name.GetTextValue(0));
        }

        [Fact]
        public void TreeColumnIndentsByLevelAndItsButtonTogglesTheNode()
        {
            TreeColumn tree = new TreeColumn("Name", "Name") { Indent = 15 };
            _table.Columns.Add(tree);
            Assert.Equal(new[] { 0, 15, 30, 15, 0 }, Enumerable.Range(0, 5).Select(tree.GetIndentOffset));
            Assert.Equal("a1", tree.GetTextValue(1));
            Rectangle cell = _table.GetCellBounds(1, 0);
            _table.OnImageClick(new Point(cell.X + 15 + 8, cell.Y + 9));
            Assert.Equal(new object[] { a, a1, a2, b }, Rows());
            cell = _table.GetCellBounds(0, 0);
            _table.OnImageClick(new Point(cell.X + 15 + 8, cell.Y + 9));
            Assert.Equal(new object[] { a, a1, a2, b }, Rows());
        }

        [Fact]
        public void EditingCommitsTheParsedValueOrRefusesIt()
        {
            TableColumn value = new TableColumn("Value", "Value"), start = new TableColumn("Start", "Start"),
                duration = new TableColumn("Duration", "Duration"), level = new TableColumn("Level", "Level");
            _table.Columns.AddRange(new[] { value, start, duration, level });
            int validated = 0;
            _table.EditingValidated += (s, e) => validated++;
            Assert.True(_table.EditCell(0, 0));
            GenericValueEditor editor = _table.Controls.OfType<GenericValueEditor>().Single();
            Assert.Equal("1", editor.Text);
            editor.Text = "42";
            _table.CurrentRow = 1;
            Assert.False(_table.IsEditing());
            Assert.Equal(42, a.Value);
            Assert.Equal(1, validated);

            Assert.True(_table.EditCell(0, 0));
            editor.Text = "abc";
            TreeTableValidationException ex = Assert.Throws<TreeTableValidationException>(() => _table.EditCell(1, 0));
            Assert.IsType<FormatException>(ex.InnerException);
            Assert.True(_table.IsEditing());
            Assert.Equal(42, a.Value);
            _table.StopEditing();
            Assert.Equal(42, a.Value);

            a.Duration = new TimeSpan(1, 2, 30, 0);
            a.Start = new DateTime(2024, 1, 31, 14, 5, 7);
            Assert.True(_table.EditCell(0, 2));
            editor = _table.Controls.OfType<GenericValueEditor>().Single();
            Assert.Equal("1.02:30", editor.Text);
            editor.Text = "3:15:20";
            Assert.True(_table.EditCell(0, 1));
            Assert.Equal(new TimeSpan(3, 15, 20), a.Duration);
            editor = _table.Controls.OfType<GenericValueEditor>().Single();
            Assert.Equal("01/31/2024 14:05:07", editor.Text);
            editor.Text = "2024-03-05 10:30";
            Assert.True(_table.EditCell(0, 0));
            Assert.Equal(new DateTime(2024, 3, 5, 10, 30, 0), a.Start);
            _table.StopEditing();

            Assert.False(_table.EditCell(0, 3));
            value.ReadOnly = true;
            Assert.False(_table.EditCell(0, 0));
            value.ReadOnly = false;
            _table.ReadOnly = true;
            Assert.False(_table.EditCell(0, 0));
        }

        [Fact]
        public void ReturnCommitsMovesToTheNextRowOrKeepsARefusedText()
        {
            KeyEditor keys = new KeyEditor();
            TableColumn value = new TableColumn("Value", "Value") { CellEditor = new DefaultTreeTableCellEditor(keys) };
            _table.Columns.Add(value);
            Assert.True(_table.EditCell(0, 0));
            keys.Text = "x";
            keys.Press(Keys.Return);
            Assert.True(_table.IsEditing());
            keys.Text = "7";
            keys.Press(Keys.Return);
            Assert.False(_table.IsEditing());
            Assert.Equal(7, a.Value);
            Assert.Equal(1, _table.CurrentRow);
            Assert.Equal(new[] { 1 }, _table.GetSelection());
            Assert.True(_table.EditCell(1, 0));
            _table.Columns.Add(new TableColumn("Name", "Name"));
            Assert.False(_table.IsEditing());
            Assert.Equal(2, a1.Value);
        }

        [Fact]
        public void TheEditorOfThePropertyCommitsItsValue()
        {
            _table.Columns.Add(new TableColumn("Weight", "Weight"));
            Assert.True(_table.EditCell(1, 0));
            _table.Controls.OfType<GenericValueEditor>().Single().Controls.OfType<Button>().Single().PerformClick();
            Assert.False(_table.IsEditing());
            Assert.Equal(4, a1.Weight);
        }
    }
}
