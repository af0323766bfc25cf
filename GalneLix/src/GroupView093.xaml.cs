/*
 * Group view holding only an empty BorderFrame border; the constructor loads the markup and does
 * nothing more.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupView093.xaml
    /// </summary>
    public partial class GroupView093 : gcBase
    {
        #region Public Constructors

        public GroupView093()
        {
            InitializeComponent();
        }

        #endregion Public Constructors
    }
}
