/*
 * Lets the user add and remove five-character fault codes kept in the selective-error parameters
 * from ERRORESELETTIVO_00 onward, with the slot count taken from the numeric value of
 * ADAPTIVITYOBDSELECTIVEERR. Adding trims and upper-cases the typed text, rejects it unless it is a
 * trouble code and is missing from listb, then encodes it into the first slot holding 0.
 * Removing decodes each slot above 0 and writes 0 into the first one that matches the selected
 * entry. Failures show a translated alert and stop the handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Seltefen;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per SelectiveErrorListEditorA.xaml
    /// </summary>
    public partial class SelectiveErrorListEditorA : gcBase
    {
        public SelectiveErrorListEditorA()
        {
            InitializeComponent();
        }

        private void btnRemove_OnBtnClick(object sender, EventArgs e)
        {
            if (this.listb.SelectedItem == null)
            {
                // With nothing selected, txt_390 is shown and every slot is left unchanged.
                Seltefen.Priv.Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_390"), true);
                return;
            }
            var shared = new Seltefen.Common.Shared();
            // The bound is read again on each loop test. With ValueDouble 4 the loop visits slots
            // 00 to 03, and with 0 it visits none, so nothing is removed.
            for (int i = 0; i < Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ADAPTIVITYOBDSELECTIVEERR.ValueDouble; i++)
            {
                var slot = Seltefen.Common.SELTEFENConvert.ToInt32(Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("ERRORESELETTIVO_" + i.ToString("00")).Value);
                if (slot > 0)
                {
                    // The match is on exact text, so the list entry must equal the decoded form of
                    // the slot value.
                    if (shared.DecodDTSData(slot) == listb.SelectedItem.ToString())
                    {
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
            // The check runs after trimming and upper-casing, so " p0420 " becomes P0420 and
            // passes; a text that is no trouble code (wrong length, "X1234") encodes to 0.
            if (shared.EncodeDTSData(text) == 0)
            {
                Seltefen.Priv.Dispaccio.Instance.CommonUseIntance.AlertMSGShow(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_391"), true);
                return;
            }
            var valido = true;
            // Every entry is scanned even after a match. Any match blocks the add with txt_392.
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
            // Fills the first slot holding 0 within the same range as removal. When every slot in
            // range is taken, or the range is empty, valido stays false and txt_393 is shown.
            for (int i = 0; i < Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ADAPTIVITYOBDSELECTIVEERR.ValueDouble; i++)
            {
                var slot = Seltefen.Common.SELTEFENConvert.ToInt32(Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("ERRORESELETTIVO_" + i.ToString("00")).Value);
                if (slot == 0)
                {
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
