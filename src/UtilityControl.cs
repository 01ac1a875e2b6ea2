/*
 * Shows a panel of utility buttons that run maintenance jobs and data transfers, routing every
 * failure to the shared HandleError. The constructor reveals each source's button group (CBE,
 * EdgePoS, RS) only when ObjectStore holds config records for it. Handlers follow one pattern
 * inside try/catch/finally: confirm or pick a date range, call CursorBusy, run a static job, then
 * report the outcome. The finally block calls CursorDefault on every exit, including early
 * returns. The clean-up handlers read deletion thresholds from Program.gDBContext.Settings, which
 * they share.
 */
using System;

using Advent.Windows.Forms;

namespace VelriRia
{
    public partial class UtilityControl : ConsoleControlBase
    {
        /// <summary>
        /// The order of the steps below matters: the buttons must exist before their visibility can
        /// be set, and the hide-then-show blocks run once, at construction.
        /// </summary>
        public UtilityControl()
        {
            InitializeComponent();
            // InitializeComponent creates the buttons, so it must run before any Visible
            // assignment; otherwise those lines would hit null fields.
            InitializeControl(ConsoleControlType.Uitlity);

            // Hide CBE related buttons
            cbeInitButton.Visible = false;
            // Each group is hidden first and shown only if its store is non-empty, so visibility
            // depends only on the record count at construction time. For example, zero CBE configs
            // leaves all three CBE buttons hidden.
            cbeGetRetailButton.Visible = false;
            cbeGetFranchiseButton.Visible = false;

            // If there are data records to CBE, show the buttons
            if (ObjectStore.CBEGetConfigs.SelectAll().Count > 0)
            {
                // Any count of one or more shows the whole group; the buttons are not shown
                // individually.
                cbeInitButton.Visible = true;
                cbeGetRetailButton.Visible = true;
                cbeGetFranchiseButton.Visible = true;
            }

            // Hide EdgePoS related buttons
            edgePosInitButton.Visible = false;
            // The API data view button belongs to the EdgePoS group, so it shares that group's
            // visibility rule.
            edgePosGetRetailButton.Visible = false;
            edgePosGetFranchiseButton.Visible = false;
            edgePosAPIDataViewButton.Visible = false;

            // If there are data records to EdgePoS, show the buttons
            if (ObjectStore.EdgePoSGetConfigs.SelectAll().Count > 0)
            {
                // All four EdgePoS buttons, including the data view, appear together when at least
                // one EdgePoS config exists.
                edgePosInitButton.Visible = true;
                edgePosGetRetailButton.Visible = true;
                edgePosGetFranchiseButton.Visible = true;
                edgePosAPIDataViewButton.Visible = true;
            }

            // Hide RS related buttons
            rsInitButton.Visible = false;
            rsGetRetailButton.Visible = false;
            rsGetFranchiseButton.Visible = false;

            // If there are data records to RS, show the buttons
            if (ObjectStore.RSGetConfigs.SelectAll().Count > 0)
            {
                // The RS group follows the same rule, based on RSGetConfigs.
                rsInitButton.Visible = true;
                rsGetRetailButton.Visible = true;
                rsGetFranchiseButton.Visible = true;
            }
        }

        /// <summary>
        /// Deletes files under local folders, with the age thresholds taken from Settings. The
        /// confirmation resource is formatted with NewLine, the log threshold and the archive
        /// threshold as arguments 0, 1 and 2.
        /// </summary>
        private void runCleanUpButton_Click(object sender, EventArgs e)
        {
            try
            {
                CursorBusy();

                // Check the Configurations are valid
                if (Program.gDBContext.Settings.DeleteLogOlderThan == 0 
                    && Program.gDBContext.Settings.DeleteArchivesOlderThan == 0)
                {
                    // The job is refused only when both thresholds are zero; for example, logs 0
                    // and archives 30 passes this check. Throwing sends the message through
                    // HandleError and skips the deletion.
                    throw new Exception("Settings: [Delete Logs Older Than...] and [Delete Archives Older Than...] are both set to zero, no file will be deleted!");
                }

                // Confirmation message
                if (!MyMessageBox.IsConfirmed(string.Format(
                    Properties.Resources.ConfirmationMessage_RunCleanUp, 
                    Environment.NewLine,
                    Program.gDBContext.Settings.DeleteLogOlderThan, 
                    Program.gDBContext.Settings.DeleteArchivesOlderThan)))
                {
                    // Declining the confirmation returns early, but finally still runs
                    // CursorDefault, so the busy cursor set above is reset.
                    return;
                }

                // Perform the Folder Clean up
                var deleteFiles = Component.CleanUpFolders();

                // Display no of records effected 
                MyMessageBox.Show("{0} File(s) where Deleted!", deleteFiles.ToString());
            }
            catch (Exception ex)
            {
                // HandleError runs before the finally block, so the error is reported while the
                // busy cursor is still showing.
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        /// <summary>
        /// Deletes old log files remotely through FTPService, using only DeleteLogOlderThan in the
        /// confirmation text, as argument 1 after NewLine.
        /// </summary>
        private void runRemoteCleanUpButton_Click(object sender, EventArgs e)
        {
            try
            {
                CursorBusy();

                // Confirmation message
                if (!MyMessageBox.IsConfirmed(string.Format(
                    Properties.Resources.ConfirmationMessage_RunRemoteCleanUp, 
                    Environment.NewLine,
                    Program.gDBContext.Settings.DeleteLogOlderThan)))
                {
                    return;
                }

                // Run Remote folder Clean up
                var deletedFiles = FTPService.DeleteOldLogs();

                // A count of zero is raised as an exception, so "nothing found" is reported
                // through HandleError rather than as an information message.
                if (deletedFiles == 0)
                {
                    throw new Exception("No old log files found to delete");
                }

                MyMessageBox.Show(string.Format("{0} old log files were deleted", deletedFiles));
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        private void runProcessButton_Click(object sender, EventArgs e)
        {
            try
            {
                CursorBusy();

                // Confirmation message
                if (!MyMessageBox.IsConfirmed(Properties.Resources.ConfirmationMessage_RunProcess))
                {
                    return;
                }

                // Run Silent mode
                var sManager = new SilentModeManager();
                // Run returns a bool, and that value alone selects between the information message
                // and the error box below.
                var result = sManager.Run(string.Empty);

                // A false result is not thrown, so it never reaches HandleError; the user only
                // sees the error box.
                if (result)
                {
                    MyMessageBox.Show("Process completed, please inspect the log file for more details!");
                }
                else
                {
                    MyMessageBox.ErrorBox("Process completed with errors, please refer to log file for Error details.!");
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return;
            }
            finally
            {
                CursorDefault();
            }
        }

        /// <summary>
        /// Runs CBE initialization after confirmation; the busy cursor is set before the prompt, so
        /// it stays busy while the dialog is open.
        /// </summary>
        private void cbeInitButton_Click(object sender, EventArgs e)
        {
            try
            {
                CursorBusy();

                if (!MyMessageBox.IsConfirmed("Do you wish to run the CBE Initialization scripts?"))
                {
                    return;
                }

                // The call runs synchronously on the UI thread. The success message below appears
                // only if it returns without throwing.
                EPoSLink.EPoSLink.Initialize(true);
                MyMessageBox.Show("Initialization Data has been successfully imported into ConnectDT");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        private void cbeGetRetailButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The date form is shown before CursorBusy, so the cursor is normal while the user
                // picks dates.
                var dateForm = new PickDateRangeForm();

                // Any result other than OK, such as closing the dialog, cancels the transfer;
                // finally still runs CursorDefault.
                if (dateForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                CursorBusy();

                // DateFrom and DateTo are passed exactly as picked; the literal "Retail" is the
                // only thing that differs from the Franchise handler.
                EPoSLink.EPoSLink.Get("Retail", dateForm.DateFrom, dateForm.DateTo);
                MyMessageBox.Show("Retail Data Transferred");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        private void cbeGetFranchiseButton_Click(object sender, EventArgs e)
        {
            try
            {
                var dateForm = new PickDateRangeForm();

                if (dateForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                CursorBusy();

                // This matches the CBE Retail handler except for the literal "Franchise" and the
                // message text.
                EPoSLink.EPoSLink.Get("Franchise", dateForm.DateFrom, dateForm.DateTo);
                MyMessageBox.Show("Franchise Data Transferred");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        private void edgePosInitButton_Click(object sender, EventArgs e)
        {
            try
            {
                CursorBusy();

                if (!MyMessageBox.IsConfirmed("Do you wish to run the EdgePoS Initialization scripts?"))
                {
                    return;
                }

                // This mirrors the CBE initialization handler, using EdgePoSLink instead of
                // EPoSLink.
                EdgePoSLink.EdgePoSLink.Initialize(true);
                MyMessageBox.Show("Initialization Data has been successfully imported into ConnectDT");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        private void edgePosGetRetailButton_Click(object sender, EventArgs e)
        {
            try
            {
                var dateForm = new PickDateRangeForm();

                if (dateForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                CursorBusy();

                // Same date-range flow as the CBE Retail handler, sent to EdgePoSLink with
                // "Retail".
                EdgePoSLink.EdgePoSLink.Get("Retail", dateForm.DateFrom, dateForm.DateTo);
                MyMessageBox.Show("Retail Data Transferred");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        private void edgePosGetFranchiseButton_Click(object sender, EventArgs e)
        {
            try
            {
                var dateForm = new PickDateRangeForm();

                if (dateForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                CursorBusy();

                // Same date-range flow, sent to EdgePoSLink with "Franchise".
                EdgePoSLink.EdgePoSLink.Get("Franchise", dateForm.DateFrom, dateForm.DateTo);
                MyMessageBox.Show("Franchise Data Transferred");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        private void rsInitButton_Click(object sender, EventArgs e)
        {
            try
            {
                CursorBusy();

                if (!MyMessageBox.IsConfirmed("Do you wish to run the RS Initialization scripts?"))
                {
                    return;
                }

                // This mirrors the other initialization handlers, using RSLink.
                RSLink.RSLink.Initialize(true);
                MyMessageBox.Show("Initialization Data has been successfully imported into ConnectDT");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        private void rsGetRetailButton_Click(object sender, EventArgs e)
        {
            try
            {
                var dateForm = new PickDateRangeForm();

                if (dateForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                CursorBusy();

                // Same date-range flow, sent to RSLink with "Retail".
                RSLink.RSLink.Get("Retail", dateForm.DateFrom, dateForm.DateTo);
                MyMessageBox.Show("Retail Data Transferred");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        private void rsGetFranchiseButton_Click(object sender, EventArgs e)
        {
            try
            {
                var dateForm = new PickDateRangeForm();

                if (dateForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                CursorBusy();

                // Same date-range flow, sent to RSLink with "Franchise".
                RSLink.RSLink.Get("Franchise", dateForm.DateFrom, dateForm.DateTo);
                MyMessageBox.Show("Franchise Data Transferred");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }

        /// <summary>
        /// Opens the EdgePoS data view as a modal dialog; this handler never calls CursorBusy.
        /// </summary>
        private void edgePosAPIDataViewButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Open data view form
                var dataForm = new EdgePosDataViewForm();
                dataForm.ShowDialog();
                // Forms shown with ShowDialog are not disposed when closed, so the form is
                // disposed here once the dialog returns.
                dataForm.Dispose();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
            finally
            {
                CursorDefault();
            }
        }
    }
}
