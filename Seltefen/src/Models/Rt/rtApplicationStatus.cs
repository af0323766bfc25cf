/*
 * Holds the live session state that the WPF views bind to: user level with its label and icons,
 * connection mode with its status style, diagnostic text and LED styles, map-editing settings, and
 * many plain tuning, installer and back-office values. Only some properties raise PropertyChanged,
 * and only on a real change. Derived getters are announced by the setter of the value they depend
 * on. Several getters read the shared Dispaccio instance for translations, the distribution in use
 * and the firmware manager, so that instance must be set up before they are read.
 */
using System.ComponentModel;

namespace Seltefen.Models.Rt
{
  /// <summary>
  /// This class contains all the application run time informations.
  ///   - Security Informations
  ///   - Program Mode Informations
  ///   - Diagnostic Informations
  /// </summary>
  public partial class rtApplicationStatus : INotifyPropertyChanged
  {
    #region NotifyPropertyChanged

    /// <summary>
    /// Raised synchronously on the thread of the setter, to every handler in turn; plain
    /// auto-properties never raise it.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    #endregion
    //======== PUBLIC ========
    #region PublicData

    public double PERIODOPWM { get; set; }
    public double PERCENTUALEPWM { get; set; }

    public uint PID00 { get; set; }
    public uint PID20 { get; set; }

    public string PCCode { get; set; }

    #region User Level

    /// <summary>
    /// Backing fields for the diagnostic LED style properties below; they start at zero.
    /// </summary>
    private int diagStyleLed1;
    private int diagStyleLed2;
    private int diagStyleLed3;
    private int diagInjStyleLed1;
    private int keyUserLevel;
    /// <summary>
    /// Sessions start at Standard until KeyUserLevel or a direct assignment changes it.
    /// </summary>
    private EnumUserLevel _userLevel = EnumUserLevel.Standard;
    public EnumUserLevel UserLevel
    {
      get { return _userLevel; }
      set
      {
        // Reassigning the same level raises nothing. On a real change the label and both icons are
        // announced too, since UserLevelDescription, UserLevelBtnImg and UserLevelBtnImg_sp are
        // computed from the level.
        if (_userLevel != value)
        {
          _userLevel = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("UserLevel"));
            PropertyChanged(this, new PropertyChangedEventArgs("UserLevelDescription"));
            PropertyChanged(this, new PropertyChangedEventArgs("UserLevelBtnImg"));
            PropertyChanged(this, new PropertyChangedEventArgs("UserLevelBtnImg_sp"));
          }
        }
      }
    }

    /// <summary>
    /// Translated label for the current level, with the enum name as the fallback for any level the
    /// switch does not list. For Standard, Expert and SuperExpert the text depends on whether the
    /// distribution code contains a given substring. For example, Expert with a code lacking it
    /// returns the translation of txt_568. SuperExpert joins two translated texts with a space, or
    /// the brand name and one text when the substring is present.
    /// </summary>
    public string UserLevelDescription
    {
      get
      {
        var retVal = _userLevel.ToString();
        switch (_userLevel)
        {
          case EnumUserLevel.NoPassword:
            retVal = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_571");
            break;

          case EnumUserLevel.Lite:
            retVal = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_692");
            break;

          case EnumUserLevel.Standard:
            // For these three levels a distribution in use must already be loaded, since its code
            // is read directly.
            if (Seltefen.Priv.Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("02NGV"))
            {
              retVal = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_577");
            }
            else
            {
              retVal = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_567");
            }
            break;

          case EnumUserLevel.Expert:
            if (Seltefen.Priv.Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("02NGV"))
            {
              retVal = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_578");
            }
            else
            {
              retVal = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_568");
            }
            break;

          case EnumUserLevel.SuperExpert:
            if (Seltefen.Priv.Dispaccio.Instance.DistributionInUse.CodDistribution.Contains("02NGV"))
            {
              retVal = Seltefen.Priv.Dispaccio.Instance.DistributionInUse.BrandName + " " + Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_568");
            }
            else
            {
              retVal = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_569") + " " + Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_568");
            }
            break;

          case EnumUserLevel.Fentalia:
            retVal = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_570");
            break;
        }
        return retVal;
      }
    }

    /// <summary>
    /// Icon file name for the level button: Standard and Expert have their own images, and every
    /// other level, NoPassword and Lite included, gets the third.
    /// </summary>
    public string UserLevelBtnImg
    {
      get
      {
        if (_userLevel == EnumUserLevel.Standard)
        {
          return "Gear.png";
        }
        else if (_userLevel == EnumUserLevel.Expert)
        {
          return "GearR.png";
        }
        else
        {
          return "GearG.png";
        }
      }
    }

    /// <summary>
    /// Same three-way choice as UserLevelBtnImg, using the alternate icon set.
    /// </summary>
    public string UserLevelBtnImg_sp
    {
      get
      {
        if (_userLevel == EnumUserLevel.Standard)
        {
          return "sp_Key.png";
        }
        else if (_userLevel == EnumUserLevel.Expert)
        {
          return "sp_KeyExp.png";
        }
        else
        {
          return "sp_KeySExp.png";
        }
      }
    }

    public bool UserLevelExpertAvail { get; set; }

    public bool UserLevelSuperExpertAvail { get; set; }

    /// <summary>
    /// Setting the key's raw level also sets UserLevel by threshold: up to 10 gives Standard (zero
    /// and negatives included), 11 to 20 gives Expert, and above 20 gives SuperExpert. For example,
    /// 15 gives Expert and 21 gives SuperExpert. The raw value is always stored; notifications
    /// follow only if the mapped level differs.
    /// </summary>
    public int KeyUserLevel
    {
      get { return keyUserLevel; }
      set
      {
        keyUserLevel = value;

        if (keyUserLevel <= 10)
        {
          UserLevel = EnumUserLevel.Standard;
        }
        else if (keyUserLevel <= 20)
        {
          UserLevel = EnumUserLevel.Expert;
        }
        else
        {
          UserLevel = EnumUserLevel.SuperExpert;
        }
      }
    }

    public int KeyCustomerCode { get; set; }

    public string KeyChipID { get; set; }

    public string KeyReadPassword { get; set; }

    /// <summary>
    /// True whenever a chip ID has been set; an empty string counts as present, and only null means
    /// no key.
    /// </summary>
    public bool KeyPresent { get { return KeyChipID != null; } }

    #endregion User Level

    #region Connection

    /// <summary>
    /// Maps the working mode to a style code. Online gives 1; connecting, reading data or a pending
    /// firmware update give 2. NotWorking or a pending software update give 3, unless the firmware
    /// manager reports the firmware missing, which lowers it to 2. Any other mode gives 3.
    /// </summary>
    public int ConnectionStatusToStyle
    {
      get
      {
        // 1 -> Buono
        // 2 -> Alert
        // 3 -> Error
        var retVal = 3;
        if (_swWorkingMode == EnumWorkingMode.Online)
        {
          retVal = 1;
        }
        else if (_swWorkingMode == EnumWorkingMode.InConnection || _swWorkingMode == EnumWorkingMode.ReadingData || _swWorkingMode == EnumWorkingMode.ReqUpdFirmware)
        {
          retVal = 2;
        }
        else if (_swWorkingMode == EnumWorkingMode.NotWorking || _swWorkingMode == EnumWorkingMode.ReqUpdSoftware)
        {
          // The view model may not exist yet; in that case the style stays 3.
          if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance != null)
          {
            if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareMissed)
            {
              retVal = 2;
            }
          }
        }
        return retVal;
      }
    }

    private EnumWorkingMode _swWorkingMode = EnumWorkingMode.NotWorking;
    /// <summary>
    /// Only a real change notifies, and it also announces the two status getters, because both are
    /// computed from this mode.
    /// </summary>
    public EnumWorkingMode SwWorkingMode
    {
      get
      {
        return _swWorkingMode;
      }
      set
      {
        if (_swWorkingMode != value)
        {
          _swWorkingMode = value;
          if (PropertyChanged != null)
          {
            PropertyChanged(this, new PropertyChangedEventArgs("SwWorkingMode"));
            PropertyChanged(this, new PropertyChangedEventArgs("ConnectionStatusToStyle"));
            PropertyChanged(this, new PropertyChangedEventArgs("ConnectionStatusBrush"));
          }
        }
      }
    }

    /// <summary>
    /// Resource key for the status background: only NotWorking picks "RossoLight", and every other
    /// mode keeps the default.
    /// </summary>
    public string ConnectionStatusBrush
    {
      get
      {
        var retVal = "GhostWhite";
        if (_swWorkingMode == EnumWorkingMode.NotWorking)
        {
          retVal = "RossoLight";
        }
        return retVal;
      }
    }

    private string _connectionStatusString = string.Empty;
    public string ConnectionStatusString
    {
      get { return _connectionStatusString; }
      set
      {
        // Compared by string value, so assigning equal text raises nothing.
        if (_connectionStatusString != value)
        {
          _connectionStatusString = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ConnectionStatusString"));
        }
      }
    }

    #endregion Connection

    #region File Manager

    public string FileManagerNote { get; set; }

    public bool FileManagerSaveMode { get; set; }

    public int FileManagerSelFile { get; set; }

    #endregion File Manager

    #region Firmware

    public string FirmwareCodeFromFile { get; set; }

    public string MaskTextCodeFromFile { get; set; }

    public string LoadedKitCode { get; set; }

    public string FileNameIntoECU { get; set; }

    #endregion Firmware

    #region Main Window

    /// <summary>
    /// Starts at 1 rather than the int default of 0; the property applies no checks and raises no
    /// notification.
    /// </summary>
    private int phaseshift = 1;
    public int PhaseShift { get { return phaseshift; } set { phaseshift = value; } }

    public int TabCompGas_Centra { get; set; }

    public int TabCompGas_Pos { get; set; }

    public int TabCompGas_D_Min { get; set; }

    public int TabCompGas_D_Max { get; set; }

    public int TabCompGas_KFact { get; set; }

    #endregion Main Window

    #region Diagnostic

    private string diagText = string.Empty;
    /// <summary>
    /// The diagnostic text and the four LED style values below share one pattern: store and notify
    /// only when the value differs.
    /// </summary>
    public string DiagText
    {
      get
      {
        return diagText;
      }
      set
      {
        if (diagText != value)
        {
          diagText = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DiagText"));
        }
      }
    }
    public int DiagStyleLed1
    {
      get
      {
        return diagStyleLed1;
      }
      set
      {
        if (diagStyleLed1 != value)
        {
          diagStyleLed1 = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DiagStyleLed1"));
        }
      }
    }
    public int DiagStyleLed2
    {
      get
      {
        return diagStyleLed2;
      }
      set
      {
        if (diagStyleLed2 != value)
        {
          diagStyleLed2 = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DiagStyleLed2"));
        }
      }
    }

    public int DiagStyleLed3
    {
      get
      {
        return diagStyleLed3;
      }
      set
      {
        if (diagStyleLed3 != value)
        {
          diagStyleLed3 = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DiagStyleLed3"));
        }
      }
    }

    public int DiagInjStyleLed1
    {
      get
      {
        return diagInjStyleLed1;
      }
      set
      {
        if (diagInjStyleLed1 != value)
        {
          diagInjStyleLed1 = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DiagInjStyleLed1"));
        }
      }
    }

    /// <summary>
    /// Plain byte values with no notification; bindings pick up changes only on their next read.
    /// </summary>
    public byte ERRTIPODIAG01_BK { get; set; }

    public byte ERRTIPODIAG02_BK { get; set; }

    public byte ERRTIPODIAG03_BK { get; set; }

    public byte ERRTIPODIAG04_BK { get; set; }

    public byte ERRTIPODIAG05_BK { get; set; }

    public byte ERRTIPODIAG06_BK { get; set; }

    public byte ERRTIPODIAG07_BK { get; set; }

    public byte ERRTIPODIAG08_BK { get; set; }

    public byte ERRTIPODIAG18_BK { get; set; }

    public byte ERRTIPODIAG19_BK { get; set; }

    #endregion Diagnostic

    #region BackOffice

    public int SaltoPerCorrAutom { get; set; }

    public short INJ_OFFSET_N0_BK { get; set; }

    public short INJ_OFFSET_N1_BK { get; set; }

    public short INJ_OFFSET_N2_BK { get; set; }

    public short INJ_OFFSET_N3_BK { get; set; }

    public short INJ_OFFSET_N4_BK { get; set; }

    public short INJ_OFFSET_N5_BK { get; set; }

    public short INJ_OFFSET_N6_BK { get; set; }

    public short INJ_OFFSET_N7_BK { get; set; }

    #endregion BackOffice

    #region Installer

    public System.DateTime InstallerLastChangeWrite { get; set; }

    public bool IsInDiagnostic { get; set; }

    public bool IsSkippingInstallerData { get; set; }

    public bool AdaptMapIsShowingColorSample { get; set; }

    public bool IsUpdatingAllParameters { get; set; }

    public bool IsInjOnOff { get; set; }

    public string OBDVIN_01 { get; set; }

    public string OBDVIN_02 { get; set; }

    public string OBDVIN_03 { get; set; }

    public string OBDVIN_04 { get; set; }

    public string OBDVIN_05 { get; set; }

    public string OBDVIN_06 { get; set; }

    #endregion Installer

    #region RPMTune

    public bool TUNECANCELLED { get; set; }

    public bool TUNEGONEXT { get; set; }

    public bool TUNEOK { get; set; }

    public int TUNEIDPROFILE { get; set; }

    public int TUNERESULT { get; set; }

    public int TUNETBENZ { get; set; }

    public int TUNETGAS { get; set; }

    public int TUNEMAXCUTOFFCNT { get; set; }

    public int TUNEMEMOCIL { get; set; }

    public bool TUNEMEMOCIL_sel { get; set; }

    public int TUNEMEMORPM { get; set; }

    public bool TUNEMEMORPM_sel { get; set; }

    public int TUNEMEMOINJ { get; set; }

    public bool TUNEMEMOINJ_sel { get; set; }

    public int TUNEMEMOMOTOR { get; set; }

    public bool TUNEMEMOMOTOR_sel { get; set; }

    public int TUNEMEMOLEVEL { get; set; }

    public bool TUNEMEMOLEVEL_sel { get; set; }

    public double TUNE_tempTINJBENZ { get; set; }

    public double TUNEMEMOFONDOSCALATINJBENZ { get; set; }

    public int TUNETBENZMIN { get; set; }

    public int TUNETBENZMAX { get; set; }

    public int TUNETGASCIL { get; set; }

    public int TUNEAUXCILACT { get; set; }

    public int TUNETBENZTARAT { get; set; }

    public int TUNETGASTARAT { get; set; }

    public bool TUNEMEMOADATMASK { get; set; }

    public bool TUNEMEMOOBDMASK { get; set; }

    public bool TUNEMEMOENUMLAMBDAMASK { get; set; }

    public int TUNEADATSELECT { get; set; }

    public int TUNEADATCAMPTYPE { get; set; }

    #endregion RPMTune

    #region ADAT Maps

    /// <summary>
    /// Starts at 70, inside the range the setter enforces.
    /// </summary>
    private int kCorrLine = 70;
    public int K_Corr_Line
    {
      get
      {
        return kCorrLine;
      }
      // Clamps to 10..150 before comparing, so 5 stores 10 and 200 stores 150, and setting 200
      // while already at 150 does nothing. After a real change it also asks the line sample data
      // on the view model to re-announce its properties, which needs ViewModelOneInstance to be
      // set.
      set
      {
        if (value < 10)
        {
          value = 10;
        }
        if (value > 150)
        {
          value = 150;
        }
        if (kCorrLine != value)
        {
          kCorrLine = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("K_Corr_Line"));
          Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.LineSampleData.ForceUPropertyChangedEvent();
        }
      }
    }

    /// <summary>
    /// State of the map editors: the map type is plain; the modification mode and value, shared by
    /// every editor, notify a change.
    /// </summary>
    public EnumMapType CurrentMapType { get; set; }

    private int currentMapModificationMode;
    public int CurrentMapModificationMode
    {
      get { return currentMapModificationMode; }
      set
      {
        if (currentMapModificationMode != value)
        {
          currentMapModificationMode = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentMapModificationMode"));
        }
      }
    }
    // Modo Modifica delle mappe (1 BASE, 2 ALLUNG/CORREG, 3 PIU%/MENO%, 4 SOSTITUZIONE, 5 SET_TO_MIN, 6 SET_TO_MAX)
    public rtApplicationStatus()
    {
      // Mode 1 is the first entry of the list in the comment above; everything else keeps its
      // field initializer or type default.
      CurrentMapModificationMode = 1;
    }

    private string currentMapModificationValue;
    public string CurrentMapModificationValue
    {
      get { return currentMapModificationValue; }
      set
      {
        if (currentMapModificationValue != value)
        {
          currentMapModificationValue = value;
          PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentMapModificationValue"));
        }
      }
    }
    // Valore di modifica delle mappe

    public bool IsSwitchingAlim { get; set; }

    public bool JustConvertedMapToLine { get; set; }

    public string SelectedMenu { get; set; }

    public bool AdatMapReqPressure { get; set; }

    public bool IsShowingLine { get; set; }

    public int SelectedPressureSensor { get; set; }

    public bool UseErrorCodeTable { get; set; }

    #endregion ADAT Maps

    #endregion
  }
}
