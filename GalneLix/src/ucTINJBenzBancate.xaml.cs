/*
 * Builds a panel from markup holding only a title label; adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class ucTINJBenzBancate : ucBase
    {
        public ucTINJBenzBancate()
        {
            InitializeComponent();
        }
    }
}
