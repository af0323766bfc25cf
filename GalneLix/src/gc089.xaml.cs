/*
 * Frame and empty panels that only load their markup, plus a progress panel whose button area
 * refreshes its nested content when resized.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seltefen;
using Seltefen.Priv;

namespace GalneLix
{
    public partial class FrameGroup : gcBase
    {
        public FrameGroup()
        {
            InitializeComponent();
        }
    }

    public partial class AdatProgressGroup : gcBase
    {
        public AdatProgressGroup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Collects btnAdat's children through ChildControls.GetChildren, passing 10, and calls
        /// Refresh on each one that implements IRefresh, so nested controls redraw at the new size.
        /// </summary>
        private void btnAdat_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ChildControls cc = new ChildControls();
            foreach (IRefresh child in cc.GetChildren(btnAdat, 10).OfType<IRefresh>())
            {
                child.Refresh();
            }
        }
    }

    public partial class PlainFrameGroup : gcBase
    {
        public PlainFrameGroup()
        {
            InitializeComponent();
        }
    }
    public partial class FrameOnlyGroup : gcBase
    {
        public FrameOnlyGroup()
        {
            InitializeComponent();
        }
    }

    public partial class EmptyGroup : gcBase
    {
        public EmptyGroup()
        {
            InitializeComponent();
        }
    }
}
