// Stand-in for Xceed.Grid.GridControl (commercial, not available here): the members the program calls, drawn by a
// plain System.Windows.Forms.DataGridView. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Xceed.Grid
{
    public class Group
    {
        public Group(string groupByFieldName)
        {
            GroupBy = groupByFieldName;
        }

        public string GroupBy { get; private set; }
    }

    public class RowSelectorPane
    {
        private readonly DataGridView _view;

        internal RowSelectorPane(DataGridView view)
        {
            _view = view;
        }

        public bool Visible
        {
            get { return _view.RowHeadersVisible; }
            set { _view.RowHeadersVisible = value; }
        }
    }

    public class Column
    {
        internal readonly DataGridViewColumn ViewColumn;
        internal readonly PropertyDescriptor Property;

        internal Column(PropertyDescriptor property, DataGridViewColumn viewColumn)
        {
            Property = property;
            ViewColumn = viewColumn;
        }

        public string FieldName
        {
            get { return Property.Name; }
        }

        public string Title
        {
            get { return ViewColumn.HeaderText; }
            set { ViewColumn.HeaderText = value; }
        }

        public bool Visible
        {
            get { return ViewColumn.Visible; }
            set { ViewColumn.Visible = value; }
        }

        public int Width
        {
            get { return ViewColumn.Width; }
            set { ViewColumn.Width = Math.Max(value, ViewColumn.MinimumWidth); }
        }

        public int VisibleIndex
        {
            get { return ViewColumn.DisplayIndex; }
            set { ViewColumn.DisplayIndex = Math.Min(value, ViewColumn.DataGridView.Columns.Count - 1); }
        }

        public bool ReadOnly
        {
            get { return ViewColumn.ReadOnly; }
            set { ViewColumn.ReadOnly = value || Property.IsReadOnly; }
        }
    }

    public class ColumnList : IEnumerable<Column>
    {
        private readonly List<Column> _columns = new List<Column>();

        public Column this[int index]
        {
            get { return _columns[index]; }
        }

        public Column this[string fieldName]
        {
            get { return _columns.FirstOrDefault(c => c.FieldName == fieldName); }
        }

        internal void Clear()
        {
            _columns.Clear();
        }

        internal void Add(Column column)
        {
            _columns.Add(column);
        }

        public IEnumerator<Column> GetEnumerator()
        {
            return _columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GridControl : UserControl
    {
        private readonly DataGridView _view = new DataGridView();
        private readonly ColumnList _columns = new ColumnList();
        private readonly List<Group> _groupTemplates = new List<Group>();
        private object _dataSource;
        private IBindingList _bindingList;
        private bool _readOnly;

        public GridControl()
        {
            _view.Dock = DockStyle.Fill;
            _view.AllowUserToAddRows = false;
            _view.AllowUserToDeleteRows = false;
            _view.AutoGenerateColumns = false;
            _view.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _view.CurrentCellDirtyStateChanged += (s, e) => { if (_view.IsCurrentCellDirty) _view.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            _view.CellValueChanged += View_CellValueChanged;
            Controls.Add(_view);
            RowSelectorPane = new RowSelectorPane(_view);
        }

        public RowSelectorPane RowSelectorPane { get; private set; }

        public ColumnList Columns
        {
            get { return _columns; }
        }

        public IList<Group> GroupTemplates
        {
            get { return _groupTemplates; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                foreach (var column in _columns)
                    column.ReadOnly = value;
            }
        }

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (_bindingList != null)
                    _bindingList.ListChanged -= BindingList_ListChanged;

                _dataSource = value;
                _bindingList = ListBindingHelper.GetList(value) as IBindingList;
                if (_bindingList != null)
                    _bindingList.ListChanged += BindingList_ListChanged;

                if (!ColumnProperties().Select(p => p.Name).SequenceEqual(_columns.Select(c => c.FieldName)))
                    BuildColumns();
                FillRows();
            }
        }

        public void UpdateGrouping()
        {
            FillRows();
        }

        private void BuildColumns()
        {
            _view.Columns.Clear();
            _columns.Clear();

            foreach (var property in ColumnProperties())
            {
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                DataGridViewColumn viewColumn = type == typeof(bool) ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                viewColumn.Name = property.Name;
                viewColumn.HeaderText = property.DisplayName;
                _view.Columns.Add(viewColumn);
                _columns.Add(new Column(property, viewColumn) { ReadOnly = _readOnly });
            }
        }

        private IEnumerable<PropertyDescriptor> ColumnProperties()
        {
            return ListBindingHelper.GetListItemProperties(_dataSource).Cast<PropertyDescriptor>().Where(p =>
            {
                var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                return type == typeof(string) || type.IsValueType;
            }).ToList();
        }

        private void FillRows()
        {
            _view.Rows.Clear();

            var list = ListBindingHelper.GetList(_dataSource) as IEnumerable;
            if (list == null)
                return;

            var items = list.Cast<object>().ToList();
            // Only the first group template is read here, so grouping by several fields gives a
            // single level; Xceed's grid nests one group level for each template.
            var group = _groupTemplates.Count > 0 ? _columns[_groupTemplates[0].GroupBy] : null;
            if (group == null)
            {
                foreach (var item in items)
                    AddRow(item);
                return;
            }

            foreach (var grouping in items.GroupBy(i => Convert.ToString(group.Property.GetValue(i))))
            {
                // Each group appears as an ordinary bold, read-only row showing "Title: key" in
                // the first visible column, whereas Xceed shows a group header that can collapse
                // and expand its rows.
                var header = _view.Rows[_view.Rows.Add()];
                header.ReadOnly = true;
                header.DefaultCellStyle.Font = new Font(_view.Font, FontStyle.Bold);
                header.DefaultCellStyle.BackColor = SystemColors.Control;
                var firstVisible = _columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault();
                if (firstVisible != null)
                    header.Cells[firstVisible.ViewColumn.Index].Value = string.Format("{0}: {1}", group.Title, grouping.Key);

                foreach (var item in grouping)
                    AddRow(item);
            }
        }

        private void AddRow(object item)
        {
            var row = _view.Rows[_view.Rows.Add()];
            row.Tag = item;
            foreach (var column in _columns)
                row.Cells[column.ViewColumn.Index].Value = column.Property.GetValue(item);
        }

        private void View_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            var row = _view.Rows[e.RowIndex];
            var column = _columns.FirstOrDefault(c => c.ViewColumn.Index == e.ColumnIndex);
            if (row.Tag == null || column == null || column.Property.IsReadOnly)
                return;

            var value = row.Cells[e.ColumnIndex].Value;
            if (!Equals(column.Property.GetValue(row.Tag), value))
                column.Property.SetValue(row.Tag, value);
        }

        private void BindingList_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType != ListChangedType.ItemChanged)
                FillRows();
        }
    }
}
