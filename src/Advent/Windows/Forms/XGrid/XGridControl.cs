using System.Drawing;
using Xceed.Grid;

namespace Advent.Windows.Forms.XGrid
{
    /// <summary>
    /// The grid of the applications: an Xceed grid with helpers to show chosen columns only.
    /// </summary>
    public class XGridControl : GridControl
    {
        public void ApplyVisualStyleSheet3()
        {
            BackColor = SystemColors.Window;
            Font = new Font("Tahoma", 8.25F);
        }

        public void HideAllColumns()
        {
            foreach (Column column in Columns)
                column.Visible = false;
        }

        public Column ShowColumn(string fieldName, int visibleIndex, string title, int width)
        {
            var column = Columns[fieldName];
            column.Visible = true;
            column.VisibleIndex = visibleIndex;
            column.Title = title;
            column.Width = width;
            return column;
        }
    }
}
