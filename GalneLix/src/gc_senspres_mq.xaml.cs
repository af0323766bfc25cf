/*
 * Loads markup holding one empty Border named brd; the class adds no fields or behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per gc_SensPRES_MQ.xaml
    /// </summary>
    public partial class gc_SensPRES_MQ : gcBase
    {
        public gc_SensPRES_MQ()
        {
            InitializeComponent();
        }
    }
}
