using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VelriRia.Tests
{
    /// <summary>
    /// Answers, as a user would, the modal dialogs that the program opens while an action runs.
    /// </summary>
    static class Dialogs
    {
        /// <summary>
        /// Runs the action; every modal dialog it opens is answered Yes and closed, unless the callback answers it.
        /// </summary>
        /// <returns>the dialogs that opened, by type name</returns>
        public static List<string> Answer(Action action, Action<Form> onDialog = null)
        {
            var opened = new List<string>();
            // This is a Windows Forms timer, which ticks on the UI thread. It fires while a modal
            // dialog of the action is pumping messages.
            var timer = new Timer { Interval = 100 };
            var answered = new HashSet<Form>();
            timer.Tick += (s, e) =>
            {
                // answered.Add is true only the first time, so each dialog is answered once.
                // ToList copies the list before any dialog closes.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && answered.Add(f)).ToList())
                {
                    opened.Add(form.GetType().Name);
                    // answered from the dialog's own loop, so that a dialog it opens in turn is answered too
                    form.BeginInvoke((Action)(() =>
                    {
                        if (onDialog != null)
                            onDialog(form);
                        // A result set by the callback is kept. Only an unanswered dialog gets
                        // Yes, and setting the result closes it.
                        if (form.DialogResult == DialogResult.None)
                            form.DialogResult = DialogResult.Yes;
                    }));
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // The timer stops even when the action throws, so it does not answer dialogs
                // opened later.
                timer.Stop();
                timer.Dispose();
            }
            return opened;
        }

        /// <summary>
        /// Opens the console on its Utils page and clicks the buttons in turn, taking the days that PickDateRangeForm offers.
        /// </summary>
        public static void ClickUtils(params string[] buttons)
        {
            using (var form = new ConsoleForm())
            {
                form.InitializeForm();
                form.Show();
                ClickLink(form, "Utils");
                foreach (var button in buttons)
                    Answer(() => Find<Button>(form, button).PerformClick(), dialog =>
                    {
                        // OK accepts the days that the form proposes.
                        if (dialog is PickDateRangeForm)
                            dialog.DialogResult = DialogResult.OK;
                    });
            }
        }

        /// <summary>
        /// Clicks the link of the navigation bar that has the text.
        /// </summary>
        public static void ClickLink(Control parent, string text)
        {
            var link = All(parent).OfType<LinkLabel>().Single(l => l.Text == text);
            // The protected OnLinkClicked is called by reflection, with the link's first part as
            // the clicked link.
            typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Single fails when the name is absent or matches more than one control.
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static T Find<T>(Control parent) where T : Control
        {
            return All(parent).OfType<T>().Single();
        }

        /// <summary>
        /// Depth first, each parent before its children.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var grandChild in All(child))
                    yield return grandChild;
            }
        }
    }
}
