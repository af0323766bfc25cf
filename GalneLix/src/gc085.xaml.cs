/*
 * Two-column panel of petrol and gas progress bars; the constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using Seltefen;

namespace GalneLix
{
    public partial class BenzineGasBarsGroup : gcBase
    {
        public BenzineGasBarsGroup()
        {
            InitializeComponent();
        }
    }
}
