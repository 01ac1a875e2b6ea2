// Stand-in for DevExpress.XtraNavBar (commercial, not available here): a navigation bar drawn with plain
// System.Windows.Forms link labels, one per item link of each group. See README.md.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraNavBar.ViewInfo
{
    public class NavigationPaneViewInfoRegistrator
    {
    }
}

namespace DevExpress.XtraNavBar
{
    public class NavBarLinkEventArgs : EventArgs
    {
    }

    public delegate void NavBarLinkEventHandler(object sender, NavBarLinkEventArgs e);

    public class NavBarItem : Component
    {
        private bool _enabled = true;

        public event NavBarLinkEventHandler LinkClicked;

        internal event EventHandler Changed;

        public NavBarItem()
        {
            Appearance = new AppearanceObject();
        }

        public AppearanceObject Appearance { get; private set; }

        public string Name { get; set; }

        public string Caption { get; set; }

        public Image SmallImage { get; set; }

        public object Tag { get; set; }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                if (Changed != null)
                    Changed(this, EventArgs.Empty);
            }
        }

        internal void RaiseLinkClicked()
        {
            if (_enabled && LinkClicked != null)
                LinkClicked(this, new NavBarLinkEventArgs());
        }
    }

    public class NavBarItemLink
    {
        public NavBarItemLink(NavBarItem item)
        {
            Item = item;
        }

        public NavBarItem Item { get; private set; }
    }

    public class NavBarItemLinkCollection : List<NavBarItemLink>
    {
    }

    public class NavBarGroup : Component
    {
        public NavBarGroup()
        {
            ItemLinks = new NavBarItemLinkCollection();
        }

        public string Name { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// Expanded, NavigationPaneVisible and GroupClientHeight are only stored here, and every
        /// group is drawn open, unlike DevExpress.
        /// </summary>
        public bool Expanded { get; set; }

        public bool NavigationPaneVisible { get; set; }

        public int GroupClientHeight { get; set; }

        public NavBarItemLinkCollection ItemLinks { get; private set; }
    }

    public class NavOptionsNavPane
    {
        public int ExpandedWidth { get; set; }

        public bool ShowOverflowPanel { get; set; }

        public bool ShowSplitter { get; set; }
    }

    public class NavBarControl : Control, ISupportInitialize
    {
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel();

        public NavBarControl()
        {
            Groups = new List<NavBarGroup>();
            Items = new List<NavBarItem>();
            OptionsNavPane = new NavOptionsNavPane();
            _panel.Dock = DockStyle.Fill;
            _panel.FlowDirection = FlowDirection.TopDown;
            _panel.WrapContents = false;
            _panel.BackColor = SystemColors.Window;
            Controls.Add(_panel);
        }

        public List<NavBarGroup> Groups { get; private set; }

        public List<NavBarItem> Items { get; private set; }

        public NavBarGroup ActiveGroup { get; set; }

        public BorderStyles BorderStyle { get; set; }

        public string ContentButtonHint { get; set; }

        public int LinkInterval { get; set; }

        /// <summary>
        /// OptionsNavPane, View, BorderStyle and ActiveGroup are only stored and change nothing
        /// that is drawn here, whereas DevExpress lays out and styles the bar by them.
        /// </summary>
        public NavOptionsNavPane OptionsNavPane { get; private set; }

        public object View { get; set; }

        public void BeginInit()
        {
        }

        /// <summary>
        /// Draws the groups and their links as they were set up.
        /// </summary>
        public void EndInit()
        {
            // The bar is built only here, so groups, links or captions changed after EndInit are
            // not shown, unlike DevExpress, which redraws on change. Only an item's Enabled state
            // follows later changes.
            _panel.Controls.Clear();
            foreach (var group in Groups)
            {
                _panel.Controls.Add(new Label { Text = group.Caption, AutoSize = true, Font = new Font(Font, FontStyle.Bold), Margin = new Padding(6, 8, 3, 3) });
                foreach (var link in group.ItemLinks)
                    _panel.Controls.Add(CreateLinkLabel(link));
            }
        }

        private Control CreateLinkLabel(NavBarItemLink link)
        {
            var row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(6, LinkInterval, 3, 0) };
            if (link.Item.SmallImage != null)
                row.Controls.Add(new PictureBox { Image = link.Item.SmallImage, Size = link.Item.SmallImage.Size, Margin = new Padding(0, 2, 2, 0) });
            var label = new LinkLabel { Text = link.Item.Caption, AutoSize = true, Enabled = link.Item.Enabled, Margin = new Padding(0, 2, 0, 0) };
            label.LinkClicked += (s, e) => link.Item.RaiseLinkClicked();
            link.Item.Changed += (s, e) => label.Enabled = link.Item.Enabled;
            row.Controls.Add(label);
            return row;
        }
    }
}
