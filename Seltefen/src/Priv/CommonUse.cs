/*
 * The bridge from the library to the user interface: dialogs, refreshes, windows and the command
 * grammar ("MENU=#=X", "FUNC=#=Y#p1#p2", "LANGUAGE=#=cod", ...). The program implements it
 * (CommonUseWin) and hands it to Dispaccio.CommonUseIntance.
 */
using System.Data;
using Seltefen.Models;

namespace Seltefen.Priv
{
    public abstract class CommonUse
    {
        /// <summary>True while a window opened by a MENU command is being created.</summary>
        protected bool canOpenWin;

        /// <summary>Whether the update message may be closed by the user.</summary>
        public bool CanCloseUpdateMessage { get; set; }

        /// <summary>The program's main window.</summary>
        public System.Windows.Window MainWindow => System.Windows.Application.Current?.MainWindow;

        public abstract void ExecuteCommand(object parametro);
        public abstract T CreateDistributionFunctionInstance<T>(DistributionFunction distributionFunction);
        public abstract DistributionFunction FindDistributionFunction(string funcCode);
        public abstract void OpenFormDialog(string formName);
        public abstract void CloseWindow(string formName);
        public abstract void CloseWindow(string formName, string risultato);
        public abstract void CloseSoftware();
        public abstract void FocusMain();
        public abstract void SetMainWindowTitle();
        public abstract void RefreshMainWindow(bool forced);
        public abstract void RefreshWindow(string wName, bool forced);
        public abstract void CreatePath();
        public abstract object GetColorFromARGB(string argb);
        public abstract void PlayBeep(int freq, int duration);
        public abstract bool CheckBatteryForUpdate();

        public abstract void AlertMSGShow(string text, bool closeButton);
        public abstract void AlertMSGClose();
        public abstract bool RequestConfirmMSGShow(string text);
        public abstract bool RequestConfirmMSGShow(string text, int btnType);
        /// <summary>1 = yes, 2 = no, 0 = none.</summary>
        public abstract int RequestConfirmCancelMSGShow(string text);
        public abstract bool RequestConfirmMSGTableShow(string text, DataTable dt, int btnType);
        public abstract void MessageProgressShow(string text, bool closeButton, int progMax);
        public abstract void MessageProgressUpdate(string text, bool closeButton, int progVal);
        public abstract void UpdateMSGShow();
        public abstract void UpdateMSGClose();
        public abstract void RequestPressureReading();
        public abstract void UnlokCode(string c, string v, EnumUserLevel toGo);

        /// <summary>Marks the messages of the parameters bound on screen for polling.</summary>
        public abstract void BindingsSetLoopMessage();
        public abstract void BindingsClear(object v);
    }
}
