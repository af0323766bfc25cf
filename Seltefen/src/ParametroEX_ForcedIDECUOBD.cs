/*
 * Shows OBD ECU identifiers as eight-digit hexadecimal text. ParametroEX_ForcedIDECUOBD holds an
 * identifier that is edited as hex, kept as an int and visible from the SuperExpert user level
 * upward. The three IDECUOBD classes each read one stored ECU address, OBD_ECU00_ADR to
 * OBD_ECU02_ADR, and put it into Description as "ID n: XXXXXXXX". They hide themselves when that
 * text is empty, so an address of zero or an empty value shows nothing. All four compare the
 * numeric user level with VisibleUserLevel.
 */
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Priv;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Seltefen
{
    #region ID FORZATI

    public class ParametroEX_ForcedIDECUOBD : ParametroEx
    {
        /// <summary>
        /// Identifier parsed from hex; 0 also marks input that failed to parse.
        /// </summary>
        int _val = 0;
        public ParametroEX_ForcedIDECUOBD()
        {
            Description = "ID: ";
            VisibleUserLevel = EnumUserLevel.SuperExpert;
            // Starts from 0, so a fresh instance shows "00000000".
            ResetVal();
            Init();
        }

        public void ResetVal()
        {
            _val = 0;
        }
        public override object Value
        {
            get
            {
                // Always eight upper-case hex digits: 255 gives "000000FF".
                return _val.ToString("X8");
            }
            set
            {
                // HexNumber accepts digits only, without a 0x prefix. Eight digits take the bit
                // pattern, so "FFFFFFFF" becomes -1 and prints back as "FFFFFFFF". Nine or more
                // digits, or text such as "0x1F", fail and leave 0.
                if (!int.TryParse(value.ToString(), NumberStyles.HexNumber, null, out _val))
                {
                    _val = 0;
                }

                // Raised on every assignment, including rejected input, so bound views show the
                // reset value.
                ForceUPropertyChangedEvent();
            }
        }

        public override bool Enabled { get { return true; } }
        /// <summary>
        /// Compares the enum values as numbers, so SuperExpert and any higher level see the field.
        /// </summary>
        public override bool Visible { get { return ((short)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel >= (short)VisibleUserLevel); } }
    }

    #endregion

    #region SORGENTI LETTURA

    public class ParametroEX_IDECUOBD_1 : ParametroEx
    {
        public ParametroEX_IDECUOBD_1()
        {
            VisibleUserLevel = EnumUserLevel.SuperExpert;
            ParaNameList.Add(ParametersNameList.OBD_ECU00_ADR.ToString());
            Init();
        }

        public override string Description
        {
            get
            {
                StringBuilder temp = new StringBuilder();

                // A value not set yet (null) or empty as text is treated as no address.
                if (Dispaccio.Instance.ViewModelOneInstance.OBD_ECU00_ADR != null && !string.IsNullOrEmpty(Dispaccio.Instance.ViewModelOneInstance.OBD_ECU00_ADR.Value?.ToString()))
                {
                    int tempVal = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_ECU00_ADR.Value);

                    // Zero means no address; Description stays empty, which also turns Visible
                    // false.
                    if (tempVal != 0)
                    {
                        // For example 4096 gives "ID 1: 00001000".
                        temp.Append(string.Format("ID 1: {0:X8}", tempVal));
                    }
                }
                return temp.ToString();
            }
        }

        public override bool Visible
        {
            get
            {
                // Evaluates Description, so every visibility check rebuilds the text from the
                // current address.
                return ((short)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel >= (short)VisibleUserLevel) && !string.IsNullOrEmpty(Description);
            }
        }
    }

    /// <summary>
    /// Same logic as the first source, reading OBD_ECU01_ADR and labelled "ID 2".
    /// </summary>
    public class ParametroEX_IDECUOBD_2 : ParametroEx
    {
        public ParametroEX_IDECUOBD_2()
        {
            VisibleUserLevel = EnumUserLevel.SuperExpert;
            ParaNameList.Add(ParametersNameList.OBD_ECU01_ADR.ToString());
            Init();
        }

        public override string Description
        {
            get
            {
                StringBuilder temp = new StringBuilder();

                if (Dispaccio.Instance.ViewModelOneInstance.OBD_ECU01_ADR != null && !string.IsNullOrEmpty(Dispaccio.Instance.ViewModelOneInstance.OBD_ECU01_ADR.Value?.ToString()))
                {
                    int tempVal = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_ECU01_ADR.Value);

                    if (tempVal != 0)
                    {
                        temp.Append(string.Format("ID 2: {0:X8}", tempVal));
                    }
                }
                return temp.ToString();
            }
        }

        public override bool Visible
        {
            get
            {
                return ((short)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel >= (short)VisibleUserLevel) && !string.IsNullOrEmpty(Description);
            }
        }
    }

    /// <summary>
    /// Same logic as the first source, reading OBD_ECU02_ADR and labelled "ID 3".
    /// </summary>
    public class ParametroEX_IDECUOBD_3 : ParametroEx
    {
        public ParametroEX_IDECUOBD_3()
        {
            VisibleUserLevel = EnumUserLevel.SuperExpert;
            ParaNameList.Add(ParametersNameList.OBD_ECU02_ADR.ToString());
            Init();
        }

        public override string Description
        {
            get
            {
                StringBuilder temp = new StringBuilder();

                if (Dispaccio.Instance.ViewModelOneInstance.OBD_ECU02_ADR != null && !string.IsNullOrEmpty(Dispaccio.Instance.ViewModelOneInstance.OBD_ECU02_ADR.Value?.ToString()))
                {
                    int tempVal = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_ECU02_ADR.Value);

                    if (tempVal != 0)
                    {
                        temp.Append(string.Format("ID 3: {0:X8}", tempVal));
                    }
                }
                return temp.ToString();
            }
        }

        public override bool Visible
        {
            get
            {
                return ((short)Dispaccio.Instance.ViewModelOneInstance.ApplicationStatus.UserLevel >= (short)VisibleUserLevel) && !string.IsNullOrEmpty(Description);
            }
        }
    }

    #endregion
}
