/*
 * Group view made of a single empty Grid; its constructor only loads the markup, with no further
 * setup.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupView094.xaml
    /// </summary>
    public partial class GroupView094 : gcBase
    {
        #region Public Constructors

        public GroupView094()
        {
            InitializeComponent();
        }

        #endregion Public Constructors
    }
}
