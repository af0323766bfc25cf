/*
 * Group view whose markup is an empty Grid; the constructor just loads that markup and adds no
 * behavior.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupView080.xaml
    /// </summary>
    public partial class GroupView080 : gcBase
    {
        #region Public Constructors

        public GroupView080()
        {
            InitializeComponent();
        }

        #endregion Public Constructors
    }
}
