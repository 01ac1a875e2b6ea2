using System;
using Advent.Windows.Forms;

namespace VelriRia
{
    /// <summary>
    /// Asks for the first and last day of a range of days.
    /// </summary>
    public partial class PickDateRangeForm : BaseForm
    {
        public PickDateRangeForm()
        {
            InitializeComponent();
            // Both pickers start at yesterday, so the default range is that single day.
            dateFromPicker.Value = DateTime.Today.AddDays(-1);
            dateToPicker.Value = DateTime.Today.AddDays(-1);
        }

        public DateTime DateFrom
        {
            // Date drops the time of day.
            get { return dateFromPicker.Value.Date; }
        }

        public DateTime DateTo
        {
            get { return dateToPicker.Value.Date; }
        }
    }
}
