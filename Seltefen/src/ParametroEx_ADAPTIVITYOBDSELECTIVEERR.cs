/*
 * Builds lists of decoded stored error codes from the numbered ERRORESELETTIVO_nn parameters. The
 * first class reads slots 00 to 11, or 00 to 24 when the firmware read date is before 2015. The
 * second reads slots 12 to 24 and is visible only when that year is after 2014, so on newer
 * firmware the two classes split the range. Each Calculate skips slots whose value is 0 or
 * negative and passes the rest through Shared.DecodDTSData, keeping slot order.
 */
using Seltefen.Common;
using Seltefen.Priv;
using System.Collections.Generic;

namespace Seltefen
{

    public class ParametroEx_ADAPTIVITYOBDSELECTIVEERR : ParametroEx
    {
        /// <summary>
        /// Slot count, also reported as ValueDouble.
        /// </summary>
        private int max = 12;
        public ParametroEx_ADAPTIVITYOBDSELECTIVEERR()
        {
            // Must be settled before the loop, since the constructor and Calculate both iterate up
            // to max.
            if (Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareReadDate.Year < 2015)
            {
                max = 25;
            }

            for (int i = 0; i < max; i++)
            {
                ParaNameList.Add("ERRORESELETTIVO_" + i.ToString("00"));
            }

            Init();
        }

        protected override void Calculate()
        {
            Shared sh = new Shared();
            List<string> tempList = new List<string>();

            for (int i = 0; i < max; i++)
            {
                int tempData = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("ERRORESELETTIVO_" + i.ToString("00")).Value);
                if (tempData > 0)
                {
                    tempList.Add(sh.DecodDTSData(tempData));
                }
            }
            ValueInternal = tempList;
        }

        /// <summary>
        /// The setter discards what is assigned, so the value always equals the slot count.
        /// </summary>
        public override double ValueDouble { get => max; set { } }
    }

    public class ParametroEx_ADAPTIVITYOBDBACKBENZERR : ParametroEx
    {

        public ParametroEx_ADAPTIVITYOBDBACKBENZERR()
        {
            for(int i=12;i<25;i++)
            {
                ParaNameList.Add("ERRORESELETTIVO_" + i.ToString("00"));
            }
            Init();
        }

        protected override void Calculate()
        {
            Shared sh = new Shared();
            List<string> tempList = new List<string>();

            for (int i = 12; i < 25; i++)
            {
                int tempData = SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("ERRORESELETTIVO_" + i.ToString("00")).Value);
                if (tempData > 0)
                {
                    tempList.Add(sh.DecodDTSData(tempData));
                }
            }
            ValueInternal = tempList;
        }

        public override bool Visible
        {
            get
            {
                // Mirrors the year test in the first class: at year 2014 that class reads 25 slots
                // and this entry is hidden.
                return Dispaccio.Instance.ViewModelOneInstance.FirmManager.FirmwareReadDate.Year > 2014;
            }
        }
    }
}
