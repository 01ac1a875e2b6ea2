/*
 * A read-only grid in a dialog. The constructor lays out the grid and a Close button;
 * InitializeForm must then be given the rows to show.
 */
using System.Windows.Forms;
using Advent.Windows.Forms.XGrid;

namespace Advent.Windows.Forms
{
    /// <summary>
    /// Shows a list of objects in a read-only grid.
    /// </summary>
    public class DataViewerForm : BaseForm
    {
        private readonly XGridControl _grid = new XGridControl();

        public DataViewerForm()
        {
            Text = Application.ProductName;
            Size = new System.Drawing.Size(640, 400);
            StartPosition = FormStartPosition.CenterParent;
            _grid.Dock = DockStyle.Fill;
            // As the CancelButton, this button also answers Escape, and it closes the dialog with
            // DialogResult.Cancel.
            var closeButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(_grid);
            // The Fill grid is added before the bottom-docked button, so the button is laid out
            // first and the grid takes only the space that is left.
            Controls.Add(closeButton);
            CancelButton = closeButton;
        }

        public XGridControl XGridControl
        {
            get { return _grid; }
        }

        /// <summary>
        /// The ref argument is only read; the caller's variable is never reassigned.
        /// </summary>
        public void InitializeForm(ref object dataSource)
        {
            _grid.DataSource = dataSource;
            _grid.ReadOnly = true;
            _grid.ApplyVisualStyleSheet3();
        }
    }
}
