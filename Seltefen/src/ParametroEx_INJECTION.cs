/*
 * Computed parameters of the running-engine and injection screens: the engine speed used by the
 * diagnostics, the settings edited on the line and map pages (minimum gas injection time, MAP
 * vacuum sampling mode, the bad-bit tick, the contribution checkbox) and the bar of the leaning
 * (SMAG) compensation. Each reads or writes the unit parameter of the same name without the _EX
 * suffix unless its comment says otherwise; writes go through the base class (delayed through
 * Plist when DelayWriteIntoECU is set).
 */
using System.Linq;
using Seltefen.Common;
using Seltefen.Priv;

namespace Seltefen
{
    /// <summary>
    /// Engine speed in rpm: RPM scaled by its measure (the raw value when it has none); 0 when the
    /// firmware has no RPM. The diagnostics need it above 0 (engine running).
    /// </summary>
    public class ParametroEx_RPM_EX : ParametroEx
    {
        public ParametroEx_RPM_EX()
        {
            ParaNameList.Add("RPM");
            Init();
        }

        protected override void Calculate()
        {
            Parametro rpm = Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("RPM");
            double conversion = rpm?.Measure == null || rpm.Measure.Conversion == 0 ? 1 : rpm.Measure.Conversion;
            ValueInternal = rpm == null ? 0d : rpm.ValueDouble * conversion;
        }
    }

    /// <summary>
    /// Minimum opening time of the gas injectors (MINON_INJ_GAS), chosen from its options; the line
    /// chart redraws its minimum-injection line when ValueDouble changes.
    /// </summary>
    public class ParametroEx_MINON_INJ_GAS_EX : ParametroEx
    {
        public ParametroEx_MINON_INJ_GAS_EX()
        {
            ParaNameList.Add("MINON_INJ_GAS");
            Init();
        }
    }

    /// <summary>
    /// Sampling of the line on the MAP vacuum (MAPVACMODE); the line page sets it to true after a
    /// map has been converted to a line.
    /// </summary>
    public class ParametroEx_MAPVACMODE_EX : ParametroEx
    {
        public ParametroEx_MAPVACMODE_EX()
        {
            ParaNameList.Add("MAPVACMODE");
            Init();
        }
    }

    /// <summary>
    /// The bad-bit tick (TICKBADBIT) edited with a scroll bar; its panels set DelayWriteIntoECU, so
    /// each change is written through Plist.
    /// </summary>
    public class ParametroEx_TICKBADBIT_EX : ParametroEx
    {
        public ParametroEx_TICKBADBIT_EX()
        {
            ParaNameList.Add("TICKBADBIT");
            Init();
        }
    }

    /// <summary>
    /// Bar of the leaning (SMAG) compensation: TABSMAGMASK has one bit per point of the 15-point
    /// COMP_SMAG table, and ValueDouble is the share of points set, 0 to 100 as the progress bar
    /// expects. Brush colours the bar.
    /// </summary>
    public class ParametroEx_TABSMAGMASK_EX : ParametroEx
    {
        private const int Points = 15;

        public ParametroEx_TABSMAGMASK_EX()
        {
            ParaNameList.Add("TABSMAGMASK");
            Init();
        }

        private int PointsSet
        {
            get
            {
                uint mask = (uint)SELTEFENConvert.ToInt32(Dispaccio.Instance.ViewModelOneInstance.GetParametroByName("TABSMAGMASK")?.Value);
                int count = 0;
                for (int i = 0; i < Points; i++)
                    if ((mask & (1u << i)) != 0)
                        count++;
                return count;
            }
        }

        protected override void Calculate()
        {
            ValueInternal = PointsSet * 100d / Points;
        }

        /// <summary>
        /// Resource key: transparent with no point set, yellow with some, red with the whole table.
        /// </summary>
        public string Brush
        {
            get
            {
                int set = PointsSet;
                if (set == 0)
                    return "Transparent";
                return set < Points ? "GialloAcceso" : "RossoAcceso";
            }
        }
    }

    /// <summary>
    /// Checkbox that shows the contribution on the carburation map, captioned with the contribution
    /// map's name; the program keeps its state (unchecked at start). It is visible only when the
    /// firmware has a contribution map.
    /// </summary>
    public class ParametroEx_SHOW_CONTRIB : ParametroEx
    {
        public ParametroEx_SHOW_CONTRIB()
        {
            CodTranslation = "ContributionMap";
            ValueInternal = false;
            Init();
        }

        public override bool Visible => Dispaccio.Instance.Maps?.Any(x => x.Type == (int)EnumMapType.fuelsContribution) == true;
    }
}
