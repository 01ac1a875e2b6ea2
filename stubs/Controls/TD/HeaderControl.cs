// Stand-in for TD.Eyefinder.HeaderControl (third-party, not available here): a panel that draws its Text as a header
// above the controls it holds. See README.md.
using System.Drawing;
using System.Windows.Forms;

namespace TD.Eyefinder
{
    public class HeaderControl : Panel
    {
        private const int HeaderHeight = 24;
        private Font _headerFont;

        public HeaderControl()
        {
            Padding = new Padding(1, HeaderHeight + 1, 1, 1);
            BorderStyle = BorderStyle.FixedSingle;
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public Font HeaderFont
        {
            get { return _headerFont ?? Font; }
            set
            {
                _headerFont = value;
                Invalidate();
            }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var header = new Rectangle(0, 0, Width, HeaderHeight);
            e.Graphics.FillRectangle(SystemBrushes.ControlDark, header);
            TextRenderer.DrawText(e.Graphics, Text, HeaderFont, header, SystemColors.ControlLightLight, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
