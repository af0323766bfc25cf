/*
 * Lets the user add and remove five-character fault codes stored in the selective-error parameters
 * ERRORESELETTIVO_12 to ERRORESELETTIVO_23. Adding trims and upper-cases the typed text, checks
 * that it is a trouble code and whether listb already shows it, encodes it, and writes it into the first slot
 * holding 0. Removing decodes each slot above 0 and writes 0 into the first one that matches the
 * selected entry. Every failed check shows a translated alert and ends the handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per SelectiveErrorListEditorB.xaml
    /// </summary>
    public partial class SelectiveErrorListEditorB : gcBase
    {
        public SelectiveErrorListEditorB()
        {
            InitializeComponent();
        }

        private void btnRemove_OnBtnClick(object sender, EventArgs e)
        {
            if (this.listb.SelectedItem == null)
            {
                // With nothing selected, no slot is read or changed.
                Seltefen.Priv.Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_360"), true);
                return;
            }
            var shared = new Seltefen.Common.Shared();
            // Only slots 12 to 23 are visited; i.ToString("00") builds names such as
            // ERRORESELETTIVO_12.
            for (int i = 12; i < 24; i++)
            {
                var slot = Seltefen.Common.SELTEFENConvert.ToInt32(Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("ERRORESELETTIVO_" + i.ToString("00")).Value);
                if (slot > 0)
                {
                    if (shared.DecodDTSData(slot) == listb.SelectedItem.ToString())
                    {
                        // Writing 0 frees the slot for a later add. Only the first match is
                        // cleared, and when nothing matches the handler ends without a message.
                        Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("ERRORESELETTIVO_" + i.ToString("00")).UpdateValue(0);
                        return;
                    }
                }
            }
        }

        private void btnAdd_OnBtnClick(object sender, EventArgs e)
        {
            var text = txt.Text.Trim().ToUpper();
            var shared = new Seltefen.Common.Shared();
            // The code is checked after trimming, so " p0420 " passes as P0420, while a
            // four-character code or one that is no trouble code ("X1234") is rejected with txt_391.
            if (shared.EncodeDTSData(text) == 0)
            {
                Seltefen.Priv.Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_391"), true);
                return;
            }
            var valido = true;
            // Duplicates are judged against the entries shown in listb, not against the stored
            // slot values.
            for (int i = 0; i < listb.Items.Count; i++)
            {
                if (text == listb.Items[i].ToString())
                {
                    valido = false;
                }
            }
            if (!valido)
            {
                Seltefen.Priv.Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_392"), true);
                return;
            }
            valido = false;
            for (int i = 12; i < 24; i++)
            {
                var slot = Seltefen.Common.SELTEFENConvert.ToInt32(Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("ERRORESELETTIVO_" + i.ToString("00")).Value);
                if (slot == 0)
                {
                    // The first slot holding 0 takes the encoded code, and the text box is cleared
                    // only then. If all twelve slots are taken, txt_393 is shown.
                    Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("ERRORESELETTIVO_" + i.ToString("00")).UpdateValue(shared.EncodeDTSData(text));
                    this.txt.Text = string.Empty;
                    valido = true;
                    break;

                }
            }
            if (!valido)
            {
                Seltefen.Priv.Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_393"), true);
            }
        }
    }
}
