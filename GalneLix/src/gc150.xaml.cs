/*
 * Builds a panel holding one ucPulsanteText named btnAdv; no added behaviour.
 */
using Seltefen;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    public partial class gc150 : gcBase
    {
        public gc150()
        {
            InitializeComponent();
        }
    }
}
