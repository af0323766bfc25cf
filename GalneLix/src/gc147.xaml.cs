/*
 * Builds a panel from markup holding only an empty border; no behaviour.
 */
using Seltefen;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class gc147 : gcBase
    {
        public gc147()
        {
            InitializeComponent();
        }
    }
}
