/*
 * A caption of several lines: at most NumMaxLines lines show; with HasScroll the rest can be
 * scrolled to, with the scroll bar hidden when HasScrollBarHidden is set; with MarkTextChange a
 * new text shows in bold.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class ucMultiLineCaption : UserControl
    {
        private bool hasScroll;
        private bool hasScrollBarHidden;

        public ucMultiLineCaption()
        {
            InitializeComponent();
        }

        public int NumMaxLines
        {
            get { return txt.MaxLines; }
            set { txt.MaxLines = value; }
        }

        public bool HasScroll
        {
            get { return hasScroll; }
            set
            {
                hasScroll = value;
                SetScrollBar();
            }
        }

        public bool HasScrollBarHidden
        {
            get { return hasScrollBarHidden; }
            set
            {
                hasScrollBarHidden = value;
                SetScrollBar();
            }
        }

        public bool MarkTextChange { get; set; }

        private void SetScrollBar()
        {
            txt.VerticalScrollBarVisibility = !hasScroll ? ScrollBarVisibility.Disabled : hasScrollBarHidden ? ScrollBarVisibility.Hidden : ScrollBarVisibility.Auto;
        }

        private void txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (MarkTextChange)
                txt.FontWeight = FontWeights.Bold;
        }
    }
}
