/*
 * Edits, previews, sends and stores the settings of the round switch. It keeps a list of twelve
 * 16-bit words, one per CfgDataPositions entry, which colour buttons and two sliders change.
 * Changes are previewed on the shared SwitchRound.Instance, sent to the unit and saved in
 * encrypted preset files. The constructor sizes the lists, takes the default colours from the
 * preview's current brushes, then resets everything to them; that reset also writes a Default file
 * and fills the file list. Each colour or slider change updates its word and sends a message whose
 * mask marks only that position. Saving writes the words as hex lines, and loading parses them
 * back into buttons, preview and sliders.
 */
using GalneLix.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using DialogResult = System.Windows.Forms.DialogResult;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using ColorDialog = System.Windows.Forms.ColorDialog;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per RGBSetting_03.xaml
    /// </summary>
    public partial class RGBSetting_03 : ViewBase, INotifyPropertyChanged
    {
        #region Fields 
        /// <summary>
        /// Static, so every instance of the page shares it. Each constructor call appends the OLE
        /// values of ColorPicker.DefaultColors, and ShowFullColorPicker hands them to the dialog as
        /// its custom colours.
        /// </summary>
        private static readonly List<int> customColors = new List<int>();
        /// <summary>
        /// SaveCurrentToCfg (CriptMsg) and LoadCfgFromFile (DecriptMsg) both go through this
        /// object, so the two use the same file format.
        /// </summary>
        private static readonly Seltefen.Priv.CriptCom criptCom = new Seltefen.Priv.CriptCom(true);

        private FileInfoLite selectedCfgFile;
        private string fileName;
        #endregion

        #region Properties
        /// <summary>
        /// Bound to the list's SelectedItem. Picking a row copies its name without extension into
        /// FileName, so the name box shows it. A null selection leaves FileName unchanged but still
        /// raises both notifications.
        /// </summary>
        public FileInfoLite SelectedCfgFile
        {
            get => selectedCfgFile;
            set
            {
                if (selectedCfgFile != value)
                {
                    selectedCfgFile = value;
                    if (selectedCfgFile != null)
                    {
                        FileName = selectedCfgFile.NameWithoutExtension;
                    }
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(FileName));
                }
            }
        }

        /// <summary>
        /// Bound to TxtCfgName with an immediate update trigger, but the save and load handlers
        /// read TxtCfgName.Text directly.
        /// </summary>
        public string FileName
        {
            get => fileName; set
            {
                if (fileName != value)
                {
                    fileName = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Filled only by ReloadAvailableCfg, which clears it and rebuilds it with presets first.
        /// </summary>
        public ObservableCollection<FileInfoLite> CfgAvailableFiles { get; } = new ObservableCollection<FileInfoLite>();

        /// <summary>
        /// The Load button in each row reaches this through a RelativeSource binding on the
        /// ListView's DataContext, because the row template's own DataContext is the FileInfoLite
        /// item.
        /// </summary>
        public string TradBtnLoad => Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_147");
        #endregion

        #region constructor(s)
        public RGBSetting_03()
        {
            InitializeComponent();

            // Makes the XAML bindings to FileName, SelectedCfgFile and CfgAvailableFiles resolve
            // against this page.
            DataContext = this;
            SwitchRound.Instance.LiveUpdate = false;

            // Adds one zero per enum member, twelve in all, to both lists. Later code writes them
            // by index, so this must run before CreateDefaultCfg.
            foreach (CfgDataPositions item in Enum.GetValues(typeof(CfgDataPositions)))
            {
                defaultCfgData.Add(0);
                cfgData.Add(0);
            }

            foreach (GiottoColor item in ColorPicker.DefaultColors)
            {
                // ColorTranslator.ToOle packs the colour as 0x00BBGGRR, the form the Windows Forms
                // ColorDialog takes for CustomColors; alpha is not carried.
                customColors.Add(System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.FromArgb(item.Color.A, item.Color.R, item.Color.G, item.Color.B)));
            }

            // Order matters: CreateDefaultCfg fills defaultColors and defaultCfgData, and
            // ReloadFromDefault then copies them into cfgData, the preview and the buttons.
            CreateDefaultCfg();
            ReloadFromDefault();

            LoadUITranslations();
        }
        #endregion

        #region INotify
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName lets a bare call from a property setter report that property's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        #region Methods

        #region private method(s)
        /// <summary>
        /// Sets column headers and tooltips from translation keys once, at construction; the button
        /// Content strings from XAML stay as written.
        /// </summary>
        private void LoadUITranslations()
        {
            LstCfgColumnLoad.Header = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_147");
            LstCfgColumnName.Header = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_234");
            LstCfgColumnDate.Header = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_219");
            BtnSaveCfg.ToolTip = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_146");
            BtnSaveAsCfg.ToolTip = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_237");
            BtnLoadFromCfg.ToolTip = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_230");
            BtnResetCfg.ToolTip = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_206");
            Btn_SendData.ToolTip = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_689");
            Btn_Programming.ToolTip = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_690");
            Btn_SendDebug.ToolTip = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_691");
        }

        /// <summary>
        /// Paints the eight colour buttons in CfgDataPositions order (reserve, quarters 1 to 4,
        /// petrol, MIL, backlight), which differs from the buttons' on-screen order. A null list,
        /// or one with fewer than eight entries, falls back to the fixed colours below. Entries
        /// past the eighth are ignored.
        /// </summary>
        public void StartingColors(List<GiottoColor> giottoColors = null)
        {
            if (giottoColors != null && giottoColors.Count >= 8)
            {
                // Load Cfg
                SetButtonColor(BtnLevelR, giottoColors[0]);
                SetButtonColor(BtnLevel1, giottoColors[1]);
                SetButtonColor(BtnLevel2, giottoColors[2]);
                SetButtonColor(BtnLevel3, giottoColors[3]);
                SetButtonColor(BtnLevel4, giottoColors[4]);
                SetButtonColor(BtnPetrol, giottoColors[5]);
                SetButtonColor(BtnMIL, giottoColors[6]);
                SetButtonColor(BtnBacklight, giottoColors[7]);
            }
            else
            {
                // Load default 
                SetButtonColor(BtnLevelR, GiottoColor.InstantiateFromColor(System.Windows.Media.Colors.Red));
                SetButtonColor(BtnLevel1, GiottoColor.InstantiateFromColor(System.Windows.Media.Colors.Lime));
                SetButtonColor(BtnLevel2, GiottoColor.InstantiateFromColor(System.Windows.Media.Colors.Lime));
                SetButtonColor(BtnLevel3, GiottoColor.InstantiateFromColor(System.Windows.Media.Colors.Lime));
                SetButtonColor(BtnLevel4, GiottoColor.InstantiateFromColor(System.Windows.Media.Colors.Lime));
                SetButtonColor(BtnPetrol, GiottoColor.InstantiateFromRGB(255, 119, 0));
                SetButtonColor(BtnMIL, GiottoColor.InstantiateFromColor(System.Windows.Media.Colors.Red));
                SetButtonColor(BtnBacklight, GiottoColor.InstantiateFromColor(System.Windows.Media.Colors.White));
            }
        }

        /// <summary>
        /// Takes the reset colours from the preview's current brushes, so whatever
        /// SwitchRound.Instance shows at construction becomes the default. The eight reads follow
        /// CfgDataPositions order, so index i matches enum value i.
        /// </summary>
        private void CreateDefaultCfg()
        {
            // Add default color to collection 
            defaultColors.Add(GiottoColor.InstantiateFromColor((SwitchRound.Instance.LedReserve as SolidColorBrush).Color));
            defaultColors.Add(GiottoColor.InstantiateFromColor((SwitchRound.Instance.LedOneQuarter as SolidColorBrush).Color));
            defaultColors.Add(GiottoColor.InstantiateFromColor((SwitchRound.Instance.LedTwoQuarters as SolidColorBrush).Color));
            defaultColors.Add(GiottoColor.InstantiateFromColor((SwitchRound.Instance.LedThreeQuarters as SolidColorBrush).Color));
            defaultColors.Add(GiottoColor.InstantiateFromColor((SwitchRound.Instance.LedFourQuarters as SolidColorBrush).Color));
            defaultColors.Add(GiottoColor.InstantiateFromColor((SwitchRound.Instance.LedPetrol as SolidColorBrush).Color));
            defaultColors.Add(GiottoColor.InstantiateFromColor((SwitchRound.Instance.LedError as SolidColorBrush).Color));
            defaultColors.Add(GiottoColor.InstantiateFromColor((SwitchRound.Instance.LedBacklight as SolidColorBrush).Color));

            // Create default cfg using default color list
            for (int i = 0; i < defaultColors.Count; i++)
            {
                // Packs the three RGB4Bit components into one word: the first in bits 8–11, the
                // second in 4–7, the third in 0–3. Components 15, 7, 0 give 0x0F70. Only positions
                // 0–7 get colour words here.
                defaultCfgData[i] = (ushort)((defaultColors[i].RGB4Bit[0] << 8) | (defaultColors[i].RGB4Bit[1] << 4) | (defaultColors[i].RGB4Bit[2] << 0));
            }

            //Add default light sensor
            defaultCfgData[(int)CfgDataPositions.LightSensor] = Convert.ToUInt16(string.IsNullOrWhiteSpace(SwitchRound.Instance.DefaultLightSensor.Trim()) ? "1000" : SwitchRound.Instance.DefaultLightSensor.Trim(), 16).SwapBytes();
            // The default light-sensor word above is DefaultLightSensor parsed as hex, or the
            // string "1000" when blank, passed through SwapBytes. The slider itself reads cfgData,
            // not defaultCfgData.
            SldLightSensorGain.Value = cfgData[(int)CfgDataPositions.LightSensor];

            //Add default buzzer volume
            defaultCfgData[(int)CfgDataPositions.Buzzer] = Convert.ToUInt16(string.IsNullOrWhiteSpace(SwitchRound.Instance.DefaultBuzzer.Trim()) ? "0400" : SwitchRound.Instance.DefaultBuzzer.Trim(), 16).SwapBytes();
            // The buzzer default works the same way, falling back to "0400" when DefaultBuzzer is
            // blank.
            SldBuzzerVolume.Value = cfgData[(int)CfgDataPositions.Buzzer];
        }

        /// <summary>
        /// Copies positions 0–9 from defaultCfgData into cfgData and repaints preview, sliders and
        /// buttons. Positions 10 and 11 keep their current values, so a Debug word of 1 stays. It
        /// then overwrites the Default file without asking. That write calls ReloadAvailableCfg,
        /// which is what first fills the file list at construction.
        /// </summary>
        private void ReloadFromDefault()
        {
            // Reset Data and UI
            for (int i = 0; i < defaultColors.Count; i++)
            {
                cfgData[i] = defaultCfgData[i];
                // The cast works because the first eight enum values are 0–7, in the same order
                // defaultColors was filled.
                SetSwitchPreviewColor((CfgDataPositions)i, defaultColors[i].Color);
            }

            // Reset Light sensor
            cfgData[(int)CfgDataPositions.LightSensor] = defaultCfgData[(int)CfgDataPositions.LightSensor];
            SldLightSensorGain.Value = cfgData[(int)CfgDataPositions.LightSensor];

            // Reset buzzer 
            cfgData[(int)CfgDataPositions.Buzzer] = defaultCfgData[(int)CfgDataPositions.Buzzer];
            SldBuzzerVolume.Value = cfgData[(int)CfgDataPositions.Buzzer];
            // The next drag of either slider counts as a change again.
            oldLightSensorGain = oldBuzzerVolume = -1;

            StartingColors(defaultColors);

            // The Default file goes to cfgDirectory, not the preset folder. If a preset is also
            // named Default, ReloadAvailableCfg deletes this file from disk.
            SaveCurrentToCfg(new FileInfo(Path.Combine(cfgDirectory.FullName, "Default" + Seltefen.SELTEFENFileExtension.GiottoCfgExt)), true);
        }
        #endregion

        #region event callback(s)

        #region colors
        /// <summary>
        /// Each colour button passes its own enum position. The sender's Tag holds its current
        /// GiottoColor, which BtnCfgLed uses to seed the picker.
        /// </summary>
        private void BtnLevel4_Click(object sender, RoutedEventArgs e) => BtnCfgLed(sender as Button, CfgDataPositions.LEDFourQuarter);

        private void BtnLevel3_Click(object sender, RoutedEventArgs e) => BtnCfgLed((Button)sender, CfgDataPositions.LEDThreeQuarter);

        private void BtnLevel2_Click(object sender, RoutedEventArgs e) => BtnCfgLed((Button)sender, CfgDataPositions.LEDTwoQuarter);

        private void BtnLevel1_Click(object sender, RoutedEventArgs e) => BtnCfgLed((Button)sender, CfgDataPositions.LEDOneQuarter);

        private void BtnLevelR_Click(object sender, RoutedEventArgs e) => BtnCfgLed((Button)sender, CfgDataPositions.LEDReserve);

        private void BtnPetrol_Click(object sender, RoutedEventArgs e) => BtnCfgLed((Button)sender, CfgDataPositions.LEDPetrol);

        private void BtnMIL_Click(object sender, RoutedEventArgs e) => BtnCfgLed((Button)sender, CfgDataPositions.LEDError);

        private void BtnBacklight_Click(object sender, RoutedEventArgs e) => BtnCfgLed((Button)sender, CfgDataPositions.LEDBacklight);

        /// <summary>
        /// 1023 is 0x03FF, bits 0–9: all eight colours, light sensor and buzzer. Positions 10 and
        /// 11 are left out of the mask, though their words are still in the message.
        /// </summary>
        private void Btn_SendData_Click(object sender, RoutedEventArgs e) => SendCfgToSwitch(1023);

        /// <summary>
        /// Opens the programmer window modally with cfgData, blurs the main window meanwhile and
        /// puts its previous effect back after the window closes.
        /// </summary>
        private void Btn_Programming_Click(object sender, RoutedEventArgs e)
        {
            var start = new GiottoProgrammer(this.cfgData)
            {
                Owner = StaticInfo.MainWin,
                Topmost = true,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
            };

            var blur = new BlurEffect()
            {
                Radius = 50,
                KernelType = KernelType.Gaussian,
                RenderingBias = RenderingBias.Performance
            };

            // Freezing makes the effect read-only, so WPF does not track changes to it once it is
            // applied.
            blur.Freeze();

            var backupEffect = StaticInfo.MainWin.Effect;
            StaticInfo.MainWin.Effect = blur;

            // ShowDialog blocks until the window closes, so restoring the effect on the next line
            // runs only afterwards.
            start.ShowDialog();
            StaticInfo.MainWin.Effect = backupEffect;
        }

        /// <summary>
        /// Sends with only bit 11 set (0x0800). The Debug word stays 1 in cfgData afterwards, so
        /// later full sends and saves carry it.
        /// </summary>
        private void Btn_SendDebug_Click(object sender, RoutedEventArgs e)
        {
            cfgData[(int)CfgDataPositions.Debug] = 1;
            SendSingleCommandSwitch(CfgDataPositions.Debug);
        }
        #endregion

        #region sliders

        /// <summary>
        /// Runs only when a thumb drag ends, so keyboard or track changes move the slider without
        /// sending anything. Because oldLightSensorGain starts at -1, and is set to -1 again by a
        /// load or reset, the first drag after either always sends.
        /// Convert.ToInt32 rounds a fractional value, e.g. 127.6 becomes 128.
        /// </summary>
        private void SldLightSensorGain_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            Slider slider = sender as Slider;

            if (slider != null && slider.Value != oldLightSensorGain)
            {
                oldLightSensorGain = Convert.ToInt32(slider.Value);

                // The slider range is 0–255, so the ushort cast stays in range. The word goes out
                // with only bit 8 (0x0100) in the mask.
                cfgData[(int)CfgDataPositions.LightSensor] = (ushort)oldLightSensorGain;
                SendSingleCommandSwitch(CfgDataPositions.LightSensor);
            }
        }

        /// <summary>
        /// Same pattern as the light-sensor handler: acts only at the end of a drag and only when
        /// the rounded value differs from oldBuzzerVolume.
        /// </summary>
        private void SldBuzzerVolume_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            Slider slider = sender as Slider;

            if (slider != null && slider.Value != oldBuzzerVolume)
            {
                oldBuzzerVolume = Convert.ToInt32(slider.Value);

                cfgData[(int)CfgDataPositions.Buzzer] = (ushort)oldBuzzerVolume;
                // Only bit 9 (0x0200) is set in the mask for this send.
                SendSingleCommandSwitch(CfgDataPositions.Buzzer);
            }
        }
        #endregion

        #region cfgPanel
        /// <summary>
        /// Saves into cfgDirectory under the typed name, with invalid file-name characters replaced
        /// by "_" and the extension forced to GiottoCfgExt. A blank name does nothing. An existing
        /// file triggers the confirmation inside SaveCurrentToCfg.
        /// </summary>
        private void BtnSaveCfg_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(TxtCfgName.Text))
            {
                var temp = TxtCfgName.Text.ReplaceInvalidFileNameChars("_")?.Trim();

                if (temp != null && !string.IsNullOrWhiteSpace(temp))
                {
                    SaveCurrentToCfg(new FileInfo(Path.ChangeExtension(Path.Combine(cfgDirectory.FullName, temp), Seltefen.SELTEFENFileExtension.GiottoCfgExt)));
                }
            }
        }

        private void BtnSaveAsCfg_Click(object sender, RoutedEventArgs e)
        {
            // Suggests the cleaned typed name, or "GiottoPreset" when blank. This local FileName
            // hides the property of the same name.
            string FileName = (TxtCfgName.Text.ReplaceInvalidFileNameChars("_")?.Trim()) is string temp && !string.IsNullOrWhiteSpace(temp) ? temp : "GiottoPreset";

            SaveFileDialog dialog = new SaveFileDialog()
            {
                InitialDirectory = cfgDirectory.FullName,
                FileName = FileName,

                Filter = "Giotto Settings files (*" + Seltefen.SELTEFENFileExtension.GiottoCfgExt + ")|*" + Seltefen.SELTEFENFileExtension.GiottoCfgExt,
                FilterIndex = 1,
                CheckPathExists = true,
                DefaultExt = Seltefen.SELTEFENFileExtension.GiottoCfgExt,
                OverwritePrompt = true,
                ValidateNames = true,
                Title = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_237"),
            };

            if (dialog.ShowDialog() == DialogResult.OK) //ok
            {
                // dialog.FileName is a full path, and Path.Combine returns its second argument
                // when that is rooted, so the file lands where the user chose. Because the file
                // then exists, SaveCurrentToCfg asks to confirm after the dialog's own overwrite
                // prompt.
                SaveCurrentToCfg(new FileInfo(Path.ChangeExtension(Path.Combine(cfgDirectory.FullName, dialog.FileName), Seltefen.SELTEFENFileExtension.GiottoCfgExt)));
            }
        }

        /// <summary>
        /// The row's Load button has the row's FileInfoLite as DataContext, and its FullName is the
        /// file to load.
        /// </summary>
        private void BtnLoadCfg_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            if (button != null)
            {
                FileInfoLite fileInfo = button.DataContext as FileInfoLite;
                if (fileInfo != null)
                {
                    LoadCfgFromFile(new FileInfo(fileInfo.FullName));
                }
            }
        }

        private void BtnLoadFromCfg_Click(object sender, RoutedEventArgs e)
        {
            // Preselects the cleaned typed name, or "GiottoPreset", in an open dialog starting in
            // cfgDirectory.
            string FileName = (TxtCfgName.Text.ReplaceInvalidFileNameChars("_")?.Trim()) is string temp && !string.IsNullOrWhiteSpace(temp) ? temp : "GiottoPreset";

            OpenFileDialog dialog = new OpenFileDialog()
            {
                InitialDirectory = cfgDirectory.FullName,
                FileName = FileName,

                Filter = "Giotto Settings files (*" + Seltefen.SELTEFENFileExtension.GiottoCfgExt + ")|*" + Seltefen.SELTEFENFileExtension.GiottoCfgExt,
                FilterIndex = 1,
                CheckFileExists = true,
                CheckPathExists = true,
                ValidateNames = true,
                Title = Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_230"),
                Multiselect = false,
            };

            if (dialog.ShowDialog() == DialogResult.OK) //ok
            {
                LoadCfgFromFile(new FileInfo(dialog.FileName));
            }
        }

        private void BtnResetCfg_Click(object sender, RoutedEventArgs e)
        {
            ReloadFromDefault();
        }
        #endregion

        private void BaseView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool newValue && e.OldValue is bool oldValue && newValue == true)
            {
            }
        }
        #endregion

        #endregion

        #region privateMethods
        /// <summary>
        /// Call ColorPicker to edit the current value
        /// Set appropriately the background of SwitchRound goups label
        /// Set the background of the button 
        /// Call method to send single value to the switch ecu
        /// </summary>
        /// <param name="button">button where cfg has been called</param>
        /// <param name="position">what to edit in termial</param>
        private bool BtnCfgLed(Button button, CfgDataPositions position)
        {
            bool isValueChanged = false;

            // Users below LevelExpert choose from the ColorPicker palette, seeded with the
            // button's current colour. The others get the full Windows colour dialog.
            if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel < Seltefen.EnumUserLevel.LevelExpert)
            {
                ColorPicker picker = new ColorPicker(ColorPicker.DefaultColors, button.Tag as GiottoColor, button.Tag as GiottoColor)
                {
                    Owner = StaticInfo.MainWin,
                    Topmost = true,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Title = string.Format("LED {0}", button.ToolTip),
                };

                // GetValueOrDefault turns a null dialog result into false, the same as cancel.
                if (picker.ShowDialog().GetValueOrDefault())
                {
                    SetButtonColor(button, picker.SelectedColor);
                    isValueChanged = true;
                }
            }
            else
            {
                // Tag was set by SetButtonColor during construction, so it holds a GiottoColor by
                // the time a button can be clicked.
                Color? maybe = ShowFullColorPicker((button.Tag as GiottoColor).Color);

                if (maybe.HasValue)
                {
                    Color color = maybe.GetValueOrDefault();
                    SetButtonColor(button, color);
                    isValueChanged = true;
                }
            }

            if (isValueChanged)
            {
                // Reads back the Tag just set, so both picker branches end in a GiottoColor and
                // are packed the same way as in CreateDefaultCfg.
                GiottoColor picked = button.Tag as GiottoColor;

                SetSwitchPreviewColor(position, picked.Color);

                cfgData[(int)position] = (ushort)((picked.RGB4Bit[0] << 8) | (picked.RGB4Bit[1] << 4) | (picked.RGB4Bit[2] << 0));

                // Sends only this position's bit; e.g. LEDPetrol (5) gives mask 0x0020.
                SendSingleCommandSwitch(position);
            }

            return isValueChanged;
        }

        /// <summary>
        /// Set appropriately the background of SwitchRound goups label
        /// </summary>
        /// <param name="position"></param>
        /// <param name="color">color to apply</param>
        private void SetSwitchPreviewColor(CfgDataPositions position, Color color)
        {
            // Only the seven cases below change the preview. LEDBacklight and the non-colour
            // positions reach default and leave it untouched, so a backlight choice shows only on
            // its button.
            switch (position)
            {
                case CfgDataPositions.LEDReserve:
                    SwitchRound.Instance.LedReserve = new SolidColorBrush(color);
                    break;
                case CfgDataPositions.LEDOneQuarter:
                    SwitchRound.Instance.LedOneQuarter = new SolidColorBrush(color);
                    break;
                case CfgDataPositions.LEDTwoQuarter:
                    SwitchRound.Instance.LedTwoQuarters = new SolidColorBrush(color);
                    break;
                case CfgDataPositions.LEDThreeQuarter:
                    SwitchRound.Instance.LedThreeQuarters = new SolidColorBrush(color);
                    break;
                case CfgDataPositions.LEDFourQuarter:
                    SwitchRound.Instance.LedFourQuarters = new SolidColorBrush(color);
                    break;
                case CfgDataPositions.LEDPetrol:
                    SwitchRound.Instance.LedPetrol = new SolidColorBrush(color);
                    break;
                case CfgDataPositions.LEDError:
                    SwitchRound.Instance.LedError = new SolidColorBrush(color);
                    break;

                default:
                    return;
            }
        }

        /// <summary>
        /// Set various properties to the passed button
        /// </summary>
        /// <param name="button">ui element to set color</param>
        /// <param name="giottoColor">color to use</param>
        private void SetButtonColor(Button button, GiottoColor giottoColor)
        {
            // Tag is where the button's colour value lives; BtnCfgLed reads it back to seed the
            // pickers and to pack the word.
            button.Tag = giottoColor;
            if (button.Content is System.Windows.Shapes.Path path)
            {
                // Only Path content is repainted; each colour button in the XAML holds one Path.
                path.Fill = new SolidColorBrush(giottoColor.Color);
            }
        }

        /// <summary>
        /// Set various properties to the passed button
        /// </summary>
        /// <param name="button">ui element to set color</param>
        /// <param name="color">color to use</param>
        private void SetButtonColor(Button button, Color color)
        {
            SetButtonColor(button, GiottoColor.InstantiateFromColor(color));
        }

        /// <summary>
        /// Show a Rgb colorpicker
        /// </summary>
        /// <param name="previousColor">actual value</param>
        /// <returns>value picked from user or <see langword="null"/> if user decided to keep the same or presses Cancel</returns>
        private Color? ShowFullColorPicker(Color previousColor)
        {
            // Opens seeded with the previous colour and the shared custom colours, limited to
            // solid colours. Returns null when the user cancels.
            ColorDialog box = new ColorDialog()
            {
                AllowFullOpen = true,
                ShowHelp = true,
                AnyColor = false,
                SolidColorOnly = true,
                Color = System.Drawing.Color.FromArgb(previousColor.A, previousColor.R, previousColor.G, previousColor.B),
                CustomColors = customColors.ToArray()
            };

            if (box.ShowDialog() == DialogResult.OK)
            {
                return Color.FromArgb(box.Color.A, box.Color.R, box.Color.G, box.Color.B);
            }

            return null;
        }

        /// <summary>
        /// Send the configuration data via canbus to the SwitchRound
        /// </summary>
        /// <param name="whatToSend">Bitmask rapresenting what to send</param>
        private void SendCfgToSwitch(ushort whatToSend)
        {
            // A zero mask means nothing is selected, so no message goes out.
            if (whatToSend == 0)
            {
                return;
            }


            // The buffer is a field reused by every send, so it is cleared first; bytes 30–37 then
            // stay zero.
            for (int i = 0; i < cmdToSend.Length; i++)
            {
                cmdToSend[i] = 0x00;
            }

            int positionCounter;
            for (positionCounter = 0; positionCounter < baseCmd.Length; positionCounter++)
            {
                cmdToSend[positionCounter] = baseCmd[positionCounter];
            }

            // Mask goes low byte first in bytes 4–5; e.g. 0x0200 gives 0x00 then 0x02.
            cmdToSend[positionCounter] = (byte)(whatToSend & 0x00FF); positionCounter++;
            cmdToSend[positionCounter] = (byte)((whatToSend & 0xFF00) >> 8); positionCounter++;

            // Every word is written, not only the masked ones, two bytes each with the low byte
            // first. Twelve words fill bytes 6–29.
            for (int i = 0; i < cfgData.Count; i++)
            {
                cmdToSend[positionCounter] = (byte)(cfgData[i] & 0x00FF); positionCounter++;
                cmdToSend[positionCounter] = (byte)((cfgData[i] & 0xFF00) >> 8); positionCounter++;
            }

            // Below LevelSuper, bytes 20 and 21 go out as zero; these hold the LEDBacklight word
            // (6 + 2×7). cfgData keeps the chosen value.
            if (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel < Seltefen.EnumUserLevel.LevelSuper)
            {
                cmdToSend[20] = 0x00;
                cmdToSend[21] = 0x00;
            }

            // The last byte, index 38, becomes the XOR of bytes 0–37. It starts at zero after the
            // clear, so bytes 0x41 and 0x02 alone would give 0x43.
            positionCounter = cmdToSend.Length - 1; //minus xor space
            for (int i = 0; i < positionCounter; i++)
            {
                cmdToSend[positionCounter] ^= cmdToSend[i];
            }
            positionCounter++;

            SendMsgToEcu(cmdToSend);
        }

        /// <summary>
        /// Send a canbus message to ECU
        /// </summary>
        /// <param name="message">message to send</param>
        /// <returns><see langword="true"/> if message is sent, <see langword="false"/> otherwise.</returns>
        private bool SendMsgToEcu(byte[] message)
        {
            bool isDataSentSuccess = false;

            // Sends only for a non-null message in Windows working mode; otherwise it returns
            // false without touching the port.
            if ((message != null) && (Seltefen.Priv.Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == Seltefen.EnumWorkingMode.Windows))
            {
                // Polling is stopped around the direct send and restarted afterwards whatever the
                // result. A closed port is first opened with the profile's last COM port.
                Seltefen.Priv.Dispaccio.Instance.MotoreComunicazione.StopPollingProcess(false);
                if (!Seltefen.Priv.Dispaccio.Instance.MotoreComunicazione.PortOpen())
                {
                    Seltefen.Priv.Dispaccio.Instance.MotoreComunicazione.ApriPorta(Seltefen.Priv.Dispaccio.Instance.UserProfileSettingsInUse.LastComPort);
                }

                if (Seltefen.Priv.Dispaccio.Instance.MotoreComunicazione.DirecSendToECU(message) == Seltefen.EnumErrEsitoCmd.OK)
                {
                    isDataSentSuccess = true;
                }
                Seltefen.Priv.Dispaccio.Instance.MotoreComunicazione.StartPollingProcess(true);
            }

            return isDataSentSuccess;
        }

        /// <summary>
        /// Send single command to the Switch ECU
        /// </summary>
        /// <param name="position">enumerator to rapresent value to send</param>
        private void SendSingleCommandSwitch(CfgDataPositions position)
        {
            // Turns a position into its mask bit: Buzzer (9) gives 1 << 9 = 0x0200.
            SendCfgToSwitch((ushort)(1 << (int)position));
        }

        /// <summary>
        /// Writes the name line, then one four-digit upper-case hex line per cfgData word (0x0F70
        /// becomes "0F70"), and encrypts the whole text. The folder is created first. Without
        /// bypassOverwriteCheck, an existing file is kept unless the user confirms.
        /// </summary>
        private bool SaveCurrentToCfg(FileInfo cfgFile, bool bypassOverwriteCheck = false)
        {
            bool isSaved = false;

            if (cfgFile != null)
            {
                cfgFile.Directory.Create();

                if (!File.Exists(cfgFile.FullName) || bypassOverwriteCheck || Seltefen.Priv.Dispaccio.Instance.CommonUseIntance.RequestConfirmMSGShow(Seltefen.Priv.Dispaccio.Instance.GetTranslation("txt_238"), 1))
                {
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();

                    builder.AppendLine(Path.GetFileNameWithoutExtension(cfgFile.Name));

                    foreach (ushort item in cfgData)
                    {
                        builder.AppendLine(item.ToString("X4"));
                    }

                    // When Seltefen.Priv.Execution.Ver is true, a plain-text copy with a .txt extension
                    // is written beside the file.
                    if (Seltefen.Priv.Execution.Ver)
                    {
                        File.WriteAllText(Path.ChangeExtension(cfgFile.FullName, ".txt"), builder.ToString());
                    }

                    File.WriteAllText(cfgFile.FullName, criptCom.CriptMsg(builder.ToString()));
                    // Refreshes the list so the new file shows at once; a user file named like a
                    // preset is deleted by this refresh.
                    ReloadAvailableCfg();
                }
            }

            return isSaved;
        }

        /// <summary>
        /// Reverses SaveCurrentToCfg: decrypts, splits into non-empty lines, skips the name line
        /// and parses each following line as hex into cfgData in order. The first eight words
        /// become preview and button colours; the sliders take positions 8 and 9. A file with fewer
        /// lines leaves the remaining words as they were. Nothing is sent to the unit, and setting
        /// slider values does not raise DragCompleted.
        /// </summary>
        private bool LoadCfgFromFile(FileInfo cfgFile)
        {
            bool isOk = false;

            if (cfgFile != null)
            {
                if (File.Exists(cfgFile.FullName))
                {
                    string[] values = criptCom.DecriptMsg(File.ReadAllText(cfgFile.FullName)).Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);

                    if (values != null && values.Length > 0)
                    {
                        List<GiottoColor> colors = new List<GiottoColor>();
                        // values[0] is the name line, so data line i is values[i + 1].
                        for (int i = 0; i < values.Length - 1; i++)
                        {
                            cfgData[i] = Convert.ToUInt16(values[i + 1], 16);

                            // colors gets exactly one entry for each i from 0 to 7, so colors[i]
                            // matches the word just parsed.
                            if (i <= 7)
                            {
                                colors.Add(GiottoColor.InstantiateFromRGB4Bit(cfgData[i]));
                                SetSwitchPreviewColor((CfgDataPositions)i, colors[i].Color);
                            }
                        }

                        SldLightSensorGain.Value = cfgData[(int)CfgDataPositions.LightSensor];
                        SldBuzzerVolume.Value = cfgData[(int)CfgDataPositions.Buzzer];
                        // The next drag of either slider counts as a change again.
                        oldLightSensorGain = oldBuzzerVolume = -1;

                        StartingColors(colors);
                    }
                }
            }

            return isOk;
        }

        /// <summary>
        /// Lists presets from the cfg/giotto folder under the application base directory first,
        /// marked IsPreset. User files from cfgDirectory are then added unless an entry with the
        /// same name without extension is already listed.
        /// </summary>
        private void ReloadAvailableCfg()
        {
            CfgAvailableFiles.Clear();

            if (cfgDirectoryPreset.Exists)
            {
                foreach (FileInfo item in cfgDirectoryPreset.GetFiles("*" + Seltefen.SELTEFENFileExtension.GiottoCfgExt))
                {
                    CfgAvailableFiles.Add(new FileInfoLite()
                    {
                        FullName = item.FullName,
                        Name = item.Name,
                        NameWithoutExtension = Path.GetFileNameWithoutExtension(item.Name),
                        Extension = item.Extension,
                        CreationTime = item.CreationTime,
                        IsPreset = true
                    });
                }
            }

            if (cfgDirectory.Exists)
            {
                foreach (FileInfo item in cfgDirectory.GetFiles("*" + Seltefen.SELTEFENFileExtension.GiottoCfgExt))
                {
                    string tempName = Path.GetFileNameWithoutExtension(item.Name);
                    if (!CfgAvailableFiles.Any(x => x.NameWithoutExtension == tempName))
                    {
                        CfgAvailableFiles.Add(new FileInfoLite()
                        {
                            FullName = item.FullName,
                            Name = item.Name,
                            NameWithoutExtension = tempName,
                            Extension = item.Extension,
                            CreationTime = item.CreationTime,
                            IsPreset = false
                        });
                    }
                    else
                    {
                        // A user file whose name matches a listed preset is deleted from disk. The
                        // match uses ==, a case-sensitive ordinal comparison.
                        item.Delete();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Fixed header copied to the start of every message.
        /// </summary>
        private readonly byte[] baseCmd = new byte[] { 0x41, 0x02, 0x25, 0xBA };
        /// <summary>
        /// Layout: header 4 bytes, mask 2, twelve words 24, zero padding, checksum at index 38.
        /// </summary>
        private readonly byte[] cmdToSend = new byte[39];
        /// <summary>
        /// -1 lies outside the 0–255 slider range, so the first drag, and the first after a load
        /// or reset, always counts as a change.
        /// </summary>
        private int oldBuzzerVolume = -1;
        private int oldLightSensorGain = -1;
        /// <summary>
        /// Folder for user-saved files and the Default file.
        /// </summary>
        private readonly DirectoryInfo cfgDirectory = new DirectoryInfo(Seltefen.Priv.Dispaccio.Instance.Folders.FolderConfigurationGiotto);
        private readonly DirectoryInfo cfgDirectoryPreset = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cfg", "giotto"));
        private const int CfgMsgStartDataPos = 6;

        /// <summary>
        /// Filled once in CreateDefaultCfg with eight colours in CfgDataPositions order;
        /// ReloadFromDefault loops over its count.
        /// </summary>
        private readonly List<GiottoColor> defaultColors = new List<GiottoColor>();
        private readonly List<ushort> defaultCfgData = new List<ushort>();
        /// <summary>
        /// One word per CfgDataPositions member, indexed by enum value. This order is both the
        /// message order and the file's line order.
        /// </summary>
        private readonly List<ushort> cfgData = new List<ushort>();

        /// <summary>
        /// Each value is both a list index and the bit number in the send mask, so renumbering
        /// changes the message and file layouts.
        /// </summary>
        private enum CfgDataPositions
        {
            LEDReserve = 0,
            LEDOneQuarter = 1,
            LEDTwoQuarter = 2,
            LEDThreeQuarter = 3,
            LEDFourQuarter = 4,
            LEDPetrol = 5,
            LEDError = 6,
            LEDBacklight = 7,

            LightSensor = 8,
            Buzzer = 9,

            NOTImplemented_1 = 10,

            Debug = 11,
        }

        /// <summary>
        /// Snapshot of a file's details for the list. IsPreset marks files from the preset folder
        /// and drives the disabled checkbox.
        /// </summary>
        public class FileInfoLite
        {
            public string FullName { get; set; }
            public string Name { get; set; }
            public string NameWithoutExtension { get; set; }
            public string Extension { get; set; }
            public DateTime CreationTime { get; set; }
            public bool IsPreset { get; set; }
        }
    }
}
