/*
 * Static wrappers over MessageBox. Every box is captioned with Application.ProductName, and each
 * method picks its own buttons and icon.
 */
using System.Windows.Forms;

namespace Advent.Windows.Forms
{
    /// <summary>
    /// The message boxes of the applications, captioned with the product name.
    /// </summary>
    public static class MyMessageBox
    {
        public static void Show(string message)
        {
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The arguments are applied with string.Format, so literal braces must be doubled; for
        /// example, Show("Saved {0} rows", 3) shows "Saved 3 rows".
        /// </summary>
        public static void Show(string format, params object[] args)
        {
            Show(string.Format(format, args));
        }

        public static void ErrorBox(string message)
        {
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static bool IsConfirmed(string question)
        {
            // Returns true only when the user answers Yes.
            return MessageBox.Show(question, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public static void SaveCompleted()
        {
            Show("The changes were saved.");
        }
    }
}
