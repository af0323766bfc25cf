/*
 * Builds a panel holding one ucParaLabelDropDown named LVLFentalia; no behaviour.
 */
using Seltefen;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class gc144 : gcBase
    {
        public gc144()
        {
            InitializeComponent();
        }
    }
}
