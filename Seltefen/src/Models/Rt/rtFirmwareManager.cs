/*
 * Tracks which firmware and loader the connected control unit carries and compares them with the
 * newest release. From that it exposes the update type, colours, button state and news text to the
 * views. Setting FirmwareReadCode parses fixed character positions into versions and dates, while
 * FirmwareLastAvail supplies the release to compare against. Most answers are recomputed on every
 * read from these, FirmwareInUse, FirmwareMissed and the session state on the shared Dispaccio
 * view model. Init must run once that view model exists.
 */
using Seltefen.Common;
using System;
using System.ComponentModel;

namespace Seltefen.Models.Rt
{
  /// <summary>
  /// Questa Classe si occupa di segnalare tutte le Informazioni utili per l'aggiornamento del Firmware
  /// </summary>
  public class rtFirmwareManager : IObserver, INotifyPropertyChanged
  {
    /// <summary>
    /// Helper used below for finding the firmware to write, reading the kit from the unit and
    /// turning news entries into text.
    /// </summary>
    readonly Shared sh = new Shared();

    /// <summary>
    /// Questo evento viene lanciato quando cambia una proprietà
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #region IObserver

    /// <summary>
    /// Registers this manager as an observer of the view model's ECU configuration; it needs
    /// ViewModelOneInstance to be set already.
    /// </summary>
    public void Init()
    {
      Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.CONFIG_ECU.Subscribe(this);
    }

    #endregion

    #region firmware/KIT read properties

    /// <summary>
    /// Informazioni del KIT in uso sulla centralina (Firmware, Mappe, Loader)
    /// </summary>
    private Firmware firmwareInUse;

    /// <summary>
    /// Informazioni del KIT in uso sulla centralina (Firmware, Mappe, Loader)
    /// </summary>
    public Firmware FirmwareInUse
    {
      get { return firmwareInUse; }
      set { firmwareInUse = value; }
    }

    private string firmwareReadVers = string.Empty;
    private string firmwareReadCode;

    /// <summary>
    /// Informazioni sul KIT in uso sulla centralina (Versione firmware Base estratta dalla ECU)
    /// </summary>
    public string FirmwareReadCode
    {
      get
      {
        return firmwareReadCode;
      }
      // Parses only on a real change. Characters 0-3 give the version as two pairs (for example,
      // 0305 becomes 03.05), 4-11 give the firmware's day, month and year, 80-83 the loader
      // version, and 84-91 the loader date. Each part has its own fallback, so a code too short
      // for the loader fields still yields the firmware version and date.
      set
      {
        if (firmwareReadCode != value)
        {
          firmwareReadCode = value;

          // A null code skips parsing, so the previously parsed versions and dates stay in place.
          if (firmwareReadCode != null)
          {
            try
            {
              // Versione firmware
              firmwareReadDateVers = new DateTime(
                SELTEFENConvert.ToInt32(firmwareReadCode.Substring(8, 4)), // ANNO
                SELTEFENConvert.ToInt32(firmwareReadCode.Substring(6, 2)), // MESE
                SELTEFENConvert.ToInt32(firmwareReadCode.Substring(4, 2))); // GIORNO
            }
            catch
            {
              // A far-future date is used on failure, so UpdateFirmwareType never finds a release
              // dated later and offers no update.
              firmwareReadDateVers = new DateTime(2100, 1, 1);
            }

            try
            {
              // Data Loader
              firmwareReadDateLoad = new DateTime(
                SELTEFENConvert.ToInt32(firmwareReadCode.Substring(88, 4)), // ANNO
                SELTEFENConvert.ToInt32(firmwareReadCode.Substring(86, 2)), // MESE
                SELTEFENConvert.ToInt32(firmwareReadCode.Substring(84, 2))); // GIORNO
            }
            catch
            {
              // Without a readable loader date the firmware date stands in, so after any non-null
              // code LoaderReadDate is never left at MinValue.
              firmwareReadDateLoad = firmwareReadDateVers;
            }

            try
            {
              // Versione Loader
              firmwareReadLoadVersion = $"{firmwareReadCode.Substring(80, 2)}.{firmwareReadCode.Substring(82, 2)}";
            }
            catch
            {
              firmwareReadLoadVersion = "00.00";
            }

            try
            {
              firmwareReadVers = $"{firmwareReadCode.Substring(0, 2)}.{firmwareReadCode.Substring(2, 2)}";
            }
            catch
            {
              firmwareReadVers = "00.00";
            }
          }
          // Raised on every change, null included; only the combined version-and-date string is
          // announced.
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FirmwareReadVerAndDate)));
        }
      }
    }

    /// <summary>
    /// MinValue marks a date that was never parsed; the combined strings below then show the
    /// version alone.
    /// </summary>
    private DateTime firmwareReadDateVers = DateTime.MinValue;

    /// <summary>
    /// Data di prodotto del Firmware attualmente in uso sull'ECU
    /// </summary>
    public DateTime FirmwareReadDate
    {
      get
      {
        return firmwareReadDateVers;
      }
    }
    private DateTime firmwareReadDateLoad = DateTime.MinValue;

    /// <summary>
    /// Data di prodotto del Loader attualmente in uso sull'ECU
    /// </summary>
    public DateTime LoaderReadDate
    {
      get
      {
        return firmwareReadDateLoad;
      }
    }

    /// <summary>
    /// Versione base Firmware attualmente installato sull'ECU (xx.xx)
    /// </summary>
    public string FirmwareReadVersion
    {
      get
      {
        return firmwareReadVers;
      }
    }

    /// <summary>
    /// Versione e Data di prodotto Firmware attualmente installato sull'ECU (xx.xx - yyyy-MM-dd)
    /// </summary>
    public string FirmwareReadVerAndDate
    {
      // For example, version 03.05 with a parsed date gives 03.05, a dash and the date as
      // year-month-day; before any parse only the version is shown, which starts empty.
      get
      {
        if (firmwareReadDateVers == DateTime.MinValue)
        {
          return firmwareReadVers;
        }
        return $"{firmwareReadVers} - {firmwareReadDateVers:yyyy-MM-dd}";
      }
    }

    private string firmwareReadLoadVersion = string.Empty;

    /// <summary>
    /// Versione base Loader attualmente installato sull'ECU (xx.xx)
    /// </summary>
    public string LoaderReadVersion
    {
      get
      {
        return firmwareReadLoadVersion;
      }
    }

    /// <summary>
    /// Versione e Data di prodotto Loader attualmente installato sull'ECU (xx.xx - yyyy-MM-dd)
    /// </summary>
    public string FirmwareReadLoadAndDate
    {
      get
      {
        if (firmwareReadDateLoad == DateTime.MinValue)
        {
          return firmwareReadLoadVersion;
        }
        return $"{firmwareReadLoadVersion} - {firmwareReadDateLoad:yyyy-MM-dd}";
      }
    }
    #endregion

    /// <summary>
    /// Informazioni sull'ultimo firmware Disponibile
    /// </summary>
    private Firmware firmwareLastAvail;

    /// <summary>
    /// Informazioni sull'ultimo firmware Disponibile
    /// </summary>
    public Firmware FirmwareLastAvail
    {
      get
      {
        return firmwareLastAvail;
      }
      // Stores the latest release and announces only its formatted version-and-date string.
      set
      {
        firmwareLastAvail = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FirmwareLastAvailVerAndDate)));
      }
    }

    /// <summary>
    /// Versione e Data di prodotto Firmware ultimo disponilbile
    /// </summary>
    public string FirmwareLastAvailVerAndDate
    {
      get
      {
        if (firmwareLastAvail == null)
        {
          return string.Empty;
        }

        return $"{firmwareLastAvail.Version} - {firmwareLastAvail.Date:yyyy-MM-dd}";
      }
    }

    /// <summary>
    /// Versione e Data di prodotto Loader ultimo disponilbile
    /// </summary>
    public string FirmwareLastAvailLoadAndDate
    {
      // Reads the loader fields of the release's CodFirmware from the same positions the setter
      // above uses. If the parts do not form a valid date, they are added as offsets from year 1,
      // so an out-of-range month or day rolls over: month 13 becomes January of the following
      // year.
      get
      {
        if (firmwareLastAvail != null)
        {
          var loadYear = SELTEFENConvert.ToInt32(firmwareLastAvail.CodFirmware.Substring(88, 4)); // ANNO
          var loadMonth = SELTEFENConvert.ToInt32(firmwareLastAvail.CodFirmware.Substring(86, 2)); // MESE
          var loadDay = SELTEFENConvert.ToInt32(firmwareLastAvail.CodFirmware.Substring(84, 2)); // GIORNO

          DateTime loadDate;
          try
          {
            loadDate = new DateTime(loadYear, loadMonth, loadDay);
          }
          catch
          {
            loadDate = new DateTime(1, 1, 1)
              .AddYears(loadYear - 1)
              .AddMonths(loadMonth - 1)
              .AddDays(loadDay - 1);
          }

          return $"{firmwareLastAvail.CodFirmware.Substring(80, 2)}.{firmwareLastAvail.CodFirmware.Substring(82, 2)} - {loadDate.Date:yyyy-MM-dd}";
        }
        return string.Empty;
      }
    }

    /// <summary>
    /// Codice KIT attualmente in uso nell'ECU
    /// </summary>
    public string KitCodKit { get; set; }

    /// <summary>
    /// Configurazione ECU attualmente in uso
    /// </summary>
    public int KitConfigEcu { get; set; }

    private string kitVersion;

    /// <summary>
    /// Versione KIT attualmente in uso
    /// </summary>
    public string KitVersion
    {
      get
      {
        return kitVersion;
      }
      set
      {
        // Stored trimmed, so surrounding spaces never reach the bindings.
        kitVersion = value.Trim();
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(KitVersion)));
      }
    }

    private decimal pbValue;

    /// <summary>
    /// Serve per pilotare la porgress bar dello stato del firmware
    /// </summary>
    public decimal PBValue
    {
      get { return pbValue; }
      set
      {
        pbValue = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PBValue)));
      }
    }

    private string progressTradCode = string.Empty;
    /// <summary>
    /// Codice di traduzione del messaggio da visualizzare nella finestra di stato dell'aggiornamento del firmware
    /// </summary>
    public string ProgressTradCode
    {
      // The setter stores a translation code, but the getter returns the translated text for it,
      // so reading back never yields the code itself.
      get
      {
        return Seltefen.Priv.Dispaccio.Instance.GetTranslation(progressTradCode);
      }
      set
      {
        progressTradCode = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ProgressTradCode)));
      }
    }

    /// <summary>
    /// Ritorna se è disponibile un nuovo firmware e se è o meno mandatorio
    /// </summary>
    public EnumFirmwareUpdateType UpdateFirmwareType
    {
      // With both the firmware in use and the latest release known, an update exists only when the
      // release date is strictly later than the parsed firmware date, and equal dates give None.
      // Whether it is mandatory comes from the firmware in use, not from the release. If either is
      // missing, Mandatory is returned only when the firmware is reported missing.
      get
      {
        var updType = EnumFirmwareUpdateType.None;
        if (FirmwareInUse != null && firmwareLastAvail != null)
        {
          if (firmwareLastAvail.Date > firmwareReadDateVers)
          {
            if (FirmwareInUse.UpdateMandatory)
            {
              updType = EnumFirmwareUpdateType.Mandatory;
            }
            else
            {
              updType = EnumFirmwareUpdateType.Optional;
            }
          }
        }
        else
        {
          if (FirmwareMissed)
          {
            updType = EnumFirmwareUpdateType.Mandatory;
          }
        }
        return updType;
      }
      set
      {
        // The assigned value is ignored; any assignment just announces that the computed type
        // should be read again.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UpdateFirmwareType)));
      }
    }

    /// <summary>
    /// Propriet per abilitare l'aggiornamento del firmware
    /// </summary>
    public bool UpdateFirmwareEnabled
    {
      // Built in steps whose order matters. Nothing is enabled unless the unit is past NotWorking
      // or the view model's manager reports the firmware missing. One specific distribution code
      // enables only optional updates, while others enable any update. Next, having no firmware to
      // write disables it. Then Expert level or higher, by the enum's order, enables it
      // regardless. Finally, a distribution with NoPasswordLevel set, used at NoPassword level,
      // always disables it.
      get
      {
        var isEnabled = false;

        if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance != null)
        {
          if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode != EnumWorkingMode.NotWorking // in attesa di collegamento
              || Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareMissed)
          {
            if (Seltefen.Priv.Dispaccio.Instance.DistributionInUse.CodDistribution == "01FENTALIA_GIOTTO")
            {
              isEnabled = UpdateFirmwareType != EnumFirmwareUpdateType.None && UpdateFirmwareType != EnumFirmwareUpdateType.Mandatory;
            }
            else
            {
              isEnabled = UpdateFirmwareType != EnumFirmwareUpdateType.None;
            }

            var latestFirmware = sh.GetLastFirmwareToWrite();
            if (latestFirmware == null)
            {
              isEnabled = false;
            }

            isEnabled = isEnabled || Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel >= EnumUserLevel.Expert;

            if (Seltefen.Priv.Dispaccio.Instance.DistributionInUse.NoPasswordLevel // utenze di sola lettura senza possibilità di modifica
                && Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel == EnumUserLevel.NoPassword)
            {
              isEnabled = false;
            }
          }
        }
        return isEnabled;
      }
    }

    /// <summary>
    /// Maschera attualmente presente sull'ecu
    /// </summary>
    public Masking MaskRead { get; set; }

    #region PROPRIETA SOLO PER BINDING SULLA GRID DEI FIRMWARE PER CAPIRE LE NUOVE FUNZIONALITA'

    /// <summary>
    /// Re-reads the kit through the helper, then asks bindings to re-evaluate NewFeaturesAvail,
    /// which recomputes the update decision.
    /// </summary>
    public void ForceUPropertyChangedEvent()
    {
      sh.KitGetFromECU();
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NewFeaturesAvail)));
    }

    public bool IsUpdatingFirmware { get; set; }

    /// <summary>
    /// indica se il firmware dovrebbe essere presente ma è stato rilevato che è assente (per evitare l'oscuramento di tutti gli elementi grafici)
    /// </summary>
    public bool FirmwareMissed { get; set; }

    /// <summary>
    /// colore della scritta del dispponibile nuovo firmware (aggiornamento o riscrittura)
    /// </summary>
    public string UpdateFirmwareTypeColor
    {
      // Chosen by precedence: a pending software update and a mandatory update give "RossoAcceso",
      // and an optional update gives "GialloAcceso". "GialloAcceso" is also used when online with
      // firmware dated later than the latest release; otherwise the result is transparent.
      get
      {
        if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == EnumWorkingMode.ReqUpdSoftware)
        {
          return "RossoAcceso";
        }

        if (UpdateFirmwareType == EnumFirmwareUpdateType.Optional)
        {
          return "GialloAcceso";
        }

        if (UpdateFirmwareType == EnumFirmwareUpdateType.Mandatory)
        {
          return "RossoAcceso";
        }

        if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == EnumWorkingMode.Online
           && Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareLastAvail != null
           && Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareReadDate > Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareLastAvail.Date)
        {
          return "GialloAcceso";
        }

        return "Transparent";
      }
    }

    public Firmware FirmwareUpdateFrom { get; set; }

    /// <summary>
    /// mostra le novità tradotte disponibili, se un aggiornamento é disponibile
    /// </summary>
    public string NewFeaturesTranslated
    {
      // Formats the latest release's news through the helper; empty when no release is known.
      get
      {
        if (firmwareLastAvail != null)
        {
          return sh.FirmwareNewsToString(firmwareLastAvail.NewFeatures);
        }

        return string.Empty;
      }
    }

    /// <summary>
    /// indica se qualcosa di nuovo é disponibile
    /// </summary>
    public bool NewFeaturesAvail
    {
      // True only when updating is enabled and the news text has visible content; whitespace-only
      // news counts as none.
      get
      {
        return UpdateFirmwareEnabled && !string.IsNullOrWhiteSpace(NewFeaturesTranslated);
      }
    }
    #endregion
  }
}
