/*
 * Builds a panel holding one ucParaLabelDropDown named exp; no added behaviour.
 */
using Seltefen;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class ContributionExpander : gcBase
    {
        public ContributionExpander()
        {
            InitializeComponent();
        }
    }
}
