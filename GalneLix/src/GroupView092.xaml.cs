/*
 * Frames one ucGridComp2 map. After loading the markup, the constructor sets the map's r1 height
 * and brd border thickness to zero, and each change to visible, never to hidden, is passed on to
 * the map.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupView092.xaml
    /// </summary>
    public partial class GroupView092 : gcBase
    {
        #region Public Constructors

        public GroupView092()
        {
            InitializeComponent();

            this.COMP_PRESS_GAS.r1.Height = new GridLength(0);
            this.COMP_PRESS_GAS.brd.BorderThickness = new Thickness(0);
        }

        #endregion Public Constructors

        #region Private Methods

        private void gcBase_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // The sender is null, so the map gets only this view's event args.
                COMP_PRESS_GAS.UcMapBase_IsVisibleChanged(null, e);

            }
        }
        #endregion Private Methods
    }
}
