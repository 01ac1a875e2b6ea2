// Stand-in for DevExpress.XtraEditors (commercial, not available here): the editors the program uses, each a plain
// System.Windows.Forms control with the members the program calls. See README.md.
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }

    public enum SearchMode { OnlyInPopup, AutoFilter, AutoComplete }

    public class ButtonPressedEventArgs : EventArgs
    {
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class LookUpColumnInfo
    {
        /// <summary>
        /// The field name and width are dropped here; in DevExpress they set the column's FieldName
        /// and Width.
        /// </summary>
        public LookUpColumnInfo(string fieldName, int width)
        {
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        /// <summary>
        /// This does nothing here, unlike DevExpress, where BeginInit holds back updates until
        /// EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private readonly TextBox _owner;

        internal RepositoryItemTextEdit(TextBox owner)
        {
            _owner = owner;
        }

        public char PasswordChar
        {
            get { return _owner.PasswordChar; }
            set { _owner.PasswordChar = value; }
        }

        public bool ReadOnly
        {
            get { return _owner.ReadOnly; }
            set { _owner.ReadOnly = value; }
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckBox _owner;

        internal RepositoryItemCheckEdit(CheckBox owner)
        {
            _owner = owner;
        }

        public string Caption
        {
            get { return _owner.Text; }
            set { _owner.Text = value; }
        }
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        private readonly ComboBox _owner;

        internal RepositoryItemComboBox(ComboBox owner)
        {
            _owner = owner;
        }

        public ComboBox.ObjectCollection Items
        {
            get { return _owner.Items; }
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItem
    {
        private readonly ComboBox _owner;
        private object _dataSource;

        internal RepositoryItemLookUpEdit(ComboBox owner)
        {
            _owner = owner;
            Columns = new LookUpColumnInfoCollection();
        }

        /// <summary>
        /// The rows to choose from; a query is read when it is set.
        /// </summary>
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                var rows = value as IEnumerable;
                // The rows are copied once when they are set, so the list does not follow later
                // changes to the source, as a bound DevExpress lookup does.
                _owner.DataSource = rows == null ? null : new ArrayList(rows.Cast<object>().ToList());
                _owner.SelectedIndex = -1;
            }
        }

        public string DisplayMember
        {
            get { return _owner.DisplayMember; }
            set { _owner.DisplayMember = value; }
        }

        public string ValueMember
        {
            get { return _owner.ValueMember; }
            set { _owner.ValueMember = value; }
        }

        /// <summary>
        /// Columns, AutoSearchColumnIndex and SearchMode are only stored here. DevExpress shows and
        /// searches the popup by them, while this drop-down shows only DisplayMember.
        /// </summary>
        public LookUpColumnInfoCollection Columns { get; private set; }

        public int AutoSearchColumnIndex { get; set; }

        public int PopupWidth
        {
            get { return _owner.DropDownWidth; }
            set { _owner.DropDownWidth = value; }
        }

        public int DropDownRows
        {
            get { return _owner.MaxDropDownItems; }
            set { _owner.MaxDropDownItems = Math.Max(1, value); }
        }

        public SearchMode SearchMode { get; set; }

        /// <summary>
        /// This does nothing here; DevExpress sizes the popup columns to their content.
        /// </summary>
        public void BestFit()
        {
        }
    }

    public class LookUpColumnInfoCollection : CollectionBase
    {
        public void Add(LookUpColumnInfo column)
        {
            List.Add(column);
        }
    }
}

namespace DevExpress.XtraEditors
{
    public class PanelControl : Panel, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class SimpleButton : Button
    {
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
        }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit(this);
        }

        public RepositoryItemCheckEdit Properties { get; private set; }
    }

    public class TextEdit : UserControl
    {
        protected readonly TextBox Box = new TextBox { Dock = DockStyle.Fill };

        public event EventHandler EditValueChanged;

        public TextEdit()
        {
            Height = 20;
            Controls.Add(Box);
            Box.TextChanged += (s, e) =>
            {
                OnTextChanged(e);
                if (EditValueChanged != null)
                    EditValueChanged(this, e);
            };
            Properties = new RepositoryItemTextEdit(Box);
        }

        public RepositoryItemTextEdit Properties { get; private set; }

        public override string Text
        {
            get { return Box.Text; }
            set { Box.Text = value; }
        }

        [Bindable(true)]
        public object EditValue
        {
            // Always returns the text as a string, unlike DevExpress, which keeps the type of the
            // value that was assigned.
            get { return Text; }
            set { Text = value == null ? string.Empty : Convert.ToString(value); }
        }
    }

    public class ButtonEdit : TextEdit
    {
        public event ButtonPressedEventHandler ButtonClick;

        public ButtonEdit()
        {
            var button = new Button { Text = "...", Dock = DockStyle.Right, Width = 24 };
            button.Click += (s, e) => { if (ButtonClick != null) ButtonClick(this, new ButtonPressedEventArgs()); };
            Controls.Add(button);
            button.BringToFront();
            Box.BringToFront();
        }
    }

    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Properties = new RepositoryItemComboBox(this);
        }

        public RepositoryItemComboBox Properties { get; private set; }
    }

    public class LookUpEdit : ComboBox
    {
        public LookUpEdit()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Properties = new RepositoryItemLookUpEdit(this);
        }

        public RepositoryItemLookUpEdit Properties { get; private set; }

        public object EditValue
        {
            get { return SelectedIndex < 0 || string.IsNullOrEmpty(ValueMember) ? null : SelectedValue; }
            set
            {
                if (value == null)
                    SelectedIndex = -1;
                else
                    SelectedValue = value;
            }
        }
    }
}
