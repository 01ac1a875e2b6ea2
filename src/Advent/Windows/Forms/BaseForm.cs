/*
 * Base form with helpers that switch to a wait cursor and report an exception in an error box.
 */
using System;
using System.Windows.Forms;

namespace Advent.Windows.Forms
{
    public class BaseForm : Form
    {
        /// <summary>
        /// Resets the cursor first, so a wait cursor left by the failed work is not shown over the
        /// box.
        /// </summary>
        protected void HandleError(Exception ex)
        {
            CursorDefault();
            MyMessageBox.ErrorBox(ex.Message);
        }

        protected void CursorBusy()
        {
            Cursor = Cursors.WaitCursor;
        }

        protected void CursorDefault()
        {
            Cursor = Cursors.Default;
        }
    }
}
