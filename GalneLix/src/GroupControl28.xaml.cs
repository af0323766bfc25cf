/*
 * Panel with a minus and a plus button; OnBtnMenoClick and OnBtnPiuClick pass on their clicks to
 * the editor that holds the panel. Beside them the way a click changes the cells is chosen
 * (ApplicationStatus.CurrentMapModificationMode, 1 to 6) with its value
 * (CurrentMapModificationValue).
 */
using System;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per GroupControl28.xaml
    /// </summary>
    public partial class GroupControl28
    {
        public event EventHandler OnBtnMenoClick;
        public event EventHandler OnBtnPiuClick;

        public GroupControl28()
        {
            this.InitializeComponent();
        }

        private void Meno_OnBtnClick(object sender, EventArgs e)
        {
            OnBtnMenoClick?.Invoke(this, e);
        }

        private void Piu_OnBtnClick(object sender, EventArgs e)
        {
            OnBtnPiuClick?.Invoke(this, e);
        }
    }
}
