/*
 * Group view whose markup holds only an empty BorderFrame; the constructor just loads that markup
 * and adds nothing.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupView096.xaml
    /// </summary>
    public partial class GroupView096 : gcBase
    {
        #region Public Constructors

        public GroupView096()
        {
            InitializeComponent();
        }

        #endregion Public Constructors
    }
}
