/*
 * Switches one shared area between the error map and the freeze-frame map by giving one of two
 * star columns all the width. The freeze button toggles the view and takes the translated caption
 * for the other view; the second button and the user-level check only return to the error map.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Seltefen.Priv;


namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per FreezeGroupControl32.xaml
    /// </summary>
    public partial class FreezeGroupControl32
    {
        public FreezeGroupControl32()
        {
            this.InitializeComponent();
        }

        protected override void VerifyUserLevel()
        {
            // Queued through the dispatcher so the column and caption changes run on the UI
            // thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                base.VerifyUserLevel();
                FirstColumn.Width = new GridLength(1, GridUnitType.Star);
                SecondColumn.Width = new GridLength(0, GridUnitType.Star);
                btnFreeze.Tx.lblTitle.Text = Dispaccio.Instance.GetTranslation("txt_138");
            }));
        }

        

        private void FreezeFrame_OnBtnClick(object sender, EventArgs e)
        {
           
            // A non-zero width means the error map is showing, so switch to freeze frames.
            if (FirstColumn.ActualWidth > 0)
            {
                FirstColumn.Width = new GridLength(0, GridUnitType.Star);
                SecondColumn.Width = new GridLength(1, GridUnitType.Star);
                btnFreeze.Tx.lblTitle.Text = Dispaccio.Instance.GetTranslation("txt_399");
            }
            else
            {
                FirstColumn.Width = new GridLength(1, GridUnitType.Star);
                SecondColumn.Width = new GridLength(0, GridUnitType.Star);
                btnFreeze.Tx.lblTitle.Text = Dispaccio.Instance.GetTranslation("txt_138");
            } 
        }

        private void Cancella_OnBtnClick(object sender, EventArgs e)
        {
           
            if (SecondColumn.ActualWidth > 0)
            {
                FirstColumn.Width = new GridLength(1, GridUnitType.Star);
                SecondColumn.Width = new GridLength(0, GridUnitType.Star);
                btnFreeze.Tx.lblTitle.Text = Dispaccio.Instance.GetTranslation("txt_138");
            }
        }
    }
}
