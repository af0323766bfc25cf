/*
 * Holds two OBD adaptivity readouts. ParametroEx_ADATOBDMEDIA shows a signed byte. It takes the
 * byte from EXP_MEMO_MAP_IN1 when that parameter exists, otherwise from the C byte of the bank-1
 * short-term fuel-trim PID slot. It shows "---" when OBD is off or no ECU is counted.
 * ParametroEx_ADATOBDLIMIT_EX scans a copy of the ECU's original OBD adaptivity map and reports
 * what share of its cells reach the OBD_MAXVALCOR limit.
 */
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Priv;
using System.Linq;

namespace Seltefen
{

    public class ParametroEx_ADATOBDMEDIA : ParametroEx
    {
        int indexPID = -1;

        Shared sh = new Shared();

        public ParametroEx_ADATOBDMEDIA()
        {
            indexPID = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.SHORT_TERM_FUEL_TRIM_BANK1);

            // Calculate makes the same choice again, so the registered input and the one read
            // there agree as long as EXP_MEMO_MAP_IN1.Exist does not change.
            if (Dispaccio.Instance.ViewModelOneInstance.EXP_MEMO_MAP_IN1.Exist)
            {
                ParaNameList.Add("EXP_MEMO_MAP_IN1");
            }
            else if (indexPID != -1)
            {
                ParaNameList.Add("OBD_PID" + indexPID.ToString("00") + "_VAL_C");
            }

            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());
            ParaNameList.Add(ParametersNameList.OBD_NUM_ECU.ToString());

            Init();
        }

        protected override void Calculate()
        {
            if (Dispaccio.Instance.ViewModelOneInstance.OBD_MASK.ValueBool && SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.OBD_NUM_ECU.Value) > 0)
            {
                // Resolved again on each calculation, so the slot in use follows the current PID
                // table.
                indexPID = sh.OBDPIDIndex((byte)EnumOBDPIDDecodeType.SHORT_TERM_FUEL_TRIM_BANK1);

                Parametro temp = null;

                if (Dispaccio.Instance.ViewModelOneInstance.EXP_MEMO_MAP_IN1.Exist)
                {
                    // Subscribes at calculation time, so later changes of the source value trigger
                    // a new Calculate.
                    Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("EXP_MEMO_MAP_IN1").Subscribe(this);
                    temp = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("EXP_MEMO_MAP_IN1");
                }
                else
                {
                    if (indexPID > -1)
                    {
                        Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("OBD_PID" + indexPID.ToString("00") + "_VAL_C").Subscribe(this);
                    }

                    temp = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("OBD_PID" + indexPID.ToString("00") + "_VAL_C");
                }

                if (temp != null)
                {
                    // Read through ToInt32 and held as decimal; the next step treats it as a
                    // two's-complement byte.
                    decimal tempVal = SELTEFENConvert.ToInt32(temp.Value);

                    if (tempVal >= 128)
                    {
                        // For example 200 becomes (256-200)*-1 = -56, 128 becomes -128 and 127
                        // stays 127.
                        tempVal = (256 - tempVal) * (decimal)-1;
                    }

                    // Stored as text, so the same ValueInternal carries either a number or "---".
                    ValueInternal = tempVal.ToString();
                }
                else
                {
                    ValueInternal = "---";
                }
            }
            else
            {
                ValueInternal = "---";
            }
        }
    }

    /// <summary>
    /// Lists no inputs and is always enabled and existing; all of its output comes from
    /// ValueMeasure.
    /// </summary>
    public class ParametroEx_ADATOBDLIMIT_EX : ParametroEx
    {

        public ParametroEx_ADATOBDLIMIT_EX()
        {
            Init();
        }

        public override string ValueMeasure
        {
            get
            {
                string temp = string.Empty;

                // Takes the first map of type ADAPTIVITA_OBD_MAP; without one, nothing is counted
                // and the text stays empty.
                Map mapTemp = Dispaccio.Instance.Maps.FirstOrDefault(x => x.Type == (int)EnumMapType.ADAPTIVITA_OBD_MAP);

                double tempParam = Dispaccio.Instance.ViewModelOneInstance.OBD_MAXVALCOR.ValueDouble;

                double tempCornLimitPerc = 0;

                // per quante celle supero il limite?

                if (mapTemp != null)
                {
                    // Counting runs on a copy, so the map's own table is not touched during the
                    // scan.
                    System.Data.DataTable dataOriginalFromEcu = mapTemp.dataOriginalFromEcu.Copy();

                    for (int row = 0; row < dataOriginalFromEcu.Rows.Count; row++)
                    {
                        // Column 0 is skipped; only columns from 1 onward are counted as cells.
                        for (int column = 1; column < dataOriginalFromEcu.Columns.Count; column++)
                        {
                            // The absolute value is compared, so both signs count, and a cell
                            // equal to the limit also counts.
                            if (System.Math.Abs(SELTEFENConvert.ToInt32(dataOriginalFromEcu.Rows[row][column])) >= tempParam)
                            {
                                tempCornLimitPerc++;
                            }
                        }
                    }
                }

                // se <> 0 un % di ECU supera il limite adattativo impostato
                if (tempCornLimitPerc > 0)
                {
                    // Reached only with a map present. For example, 12 cells over a mapTotalSize
                    // of 256 give 4.6875, which rounds to 4.7.
                    double tempPerc = System.Math.Round(((tempCornLimitPerc / SELTEFENConvert.ToDouble(mapTemp.mapTotalSize)) * 100), 1);
                    temp = Dispaccio.Instance.GetTranslation("txt_561") + " " + tempPerc.ToString("0.0") + " %";
                }

                // Empty when no cell reaches the limit or no map of that type exists.
                return temp;
            }
        }

        public override bool Enabled => true;

        public override bool Exist => true;

    }
}
