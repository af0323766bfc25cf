/*
 * Group view made of a single empty BorderFrame; its constructor only loads the markup, with no
 * further setup.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupView095.xaml
    /// </summary>
    public partial class GroupView095 : gcBase
    {
        #region Public Constructors

        public GroupView095()
        {
            InitializeComponent();
        }

        #endregion Public Constructors
    }
}
