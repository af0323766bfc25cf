/*
 * A text label. Given a translation code (TradCode) it shows that code's text in the language in
 * use, and shows it again in the new language on Refresh; code may also set lblTitle's text.
 */
using Seltefen.Priv;

namespace GalneLix
{
    public partial class ucLabel : System.Windows.Controls.UserControl, IRefresh
    {
        private string tradCode;

        public ucLabel()
        {
            InitializeComponent();
        }

        public string TradCode
        {
            get { return tradCode; }
            set
            {
                tradCode = value;
                Refresh();
            }
        }

        public void Refresh()
        {
            if (tradCode != null)
                lblTitle.Text = Dispaccio.Instance.GetTranslation(tradCode);
        }
    }
}
