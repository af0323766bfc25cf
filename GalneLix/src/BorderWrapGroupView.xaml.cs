/*
 * Group panel whose markup is a single empty border named MainBorder; its constructor does nothing
 * but load that markup.
 */
using Seltefen;
using Seltefen.Priv;
using Seltefen.ViewModels;
using System.Windows;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per BorderWrapGroupView.xaml
    /// </summary>
    public partial class BorderWrapGroupView : gcBase
    {

        public BorderWrapGroupView()
        {
            InitializeComponent();                        
        }

    }
}
