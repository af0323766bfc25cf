/*
 * Group view stacking two ucPulsanteText buttons and a ucParaLabelCheckDx; the constructor only
 * loads that markup.
 */
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupView091.xaml
    /// </summary>
    public partial class GroupView091 : gcBase
    {
        #region Public Constructors

        public GroupView091()
        {
            InitializeComponent();
        }

        #endregion Public Constructors
    }
}
