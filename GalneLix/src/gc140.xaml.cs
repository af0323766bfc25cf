/*
 * Builds a panel from markup holding only an empty border; no behaviour.
 */
using Seltefen;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class gc140 : gcBase
    {
        public gc140()
        {
            InitializeComponent();
        }
    }
}
