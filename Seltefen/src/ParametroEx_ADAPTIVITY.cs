/*
 * Computed parameters of the adaptivity pages. The map adaptivity is described by the unit's two
 * enable flags ADATMAPPABILITAVSBENZ and ADATMAPPABILITAVSGASISTO (the ones FUNC EnableAdatMap
 * writes), by MON_ACQ_MAP_MASK (acquisition running) and by MAT_RETTA_MASK (straight line instead
 * of a matrix). The OBD adaptivity is on when OBD_MASK is set and OBD_NUM_ECU counts an ECU. The
 * cursor and box readouts read the maps of the firmware in use (Dispaccio.Maps): the cell where the
 * engine runs now is given by the parameters each map names in ParaNameCurrValueX (column) and
 * ParaNameCurrValueY (row); in the map data column 0 is the row axis and the cells start at 1.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Priv;

namespace Seltefen
{
    /// <summary>
    /// What the adaptivity classes below share: the map of a type, its current-cell pointers and
    /// the number of adaptive maps enabled.
    /// </summary>
    internal static class AdatMaps
    {
        internal static Map Find(EnumMapType type)
        {
            return Dispaccio.Instance.Maps?.FirstOrDefault(x => x.Type == (int)type);
        }

        /// <summary>The data shown for the map, else the data last read from the unit.</summary>
        internal static DataTable Cells(Map m)
        {
            return m?.dataToUse ?? m?.dataOriginalFromEcu;
        }

        /// <summary>Adds the map's current-cell parameters to an input list.</summary>
        internal static void AddPointers(List<string> names, Map m)
        {
            if (!string.IsNullOrEmpty(m?.ParaNameCurrValueX))
                names.Add(m.ParaNameCurrValueX);
            if (!string.IsNullOrEmpty(m?.ParaNameCurrValueY))
                names.Add(m.ParaNameCurrValueY);
        }

        /// <summary>
        /// The point of the map's axis (x: columns, else rows) where the engine runs now, from the
        /// axis's current-cell parameter; 0 when the parameter is missing.
        /// </summary>
        internal static int Pointer(Map m, bool x)
        {
            string name = x ? m.ParaNameCurrValueX : m.ParaNameCurrValueY;
            Parametro p = string.IsNullOrEmpty(name) ? null : Dispaccio.Instance.ViewModelOneInstance.GetParametroByName(name);
            return p == null ? 0 : System.Math.Max(0, m.AxisIndexOf(x, p.ValueDouble));
        }

        /// <summary>How many of the two adaptive maps (petrol and gas) the unit has enabled: 0, 1 or 2.</summary>
        internal static int EnabledCount()
        {
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            int count = 0;
            if (vm.GetParametroByName(ParametersNameList.ADATMAPPABILITAVSBENZ.ToString())?.ValueBool == true)
                count++;
            if (vm.GetParametroByName(ParametersNameList.ADATMAPPABILITAVSGASISTO.ToString())?.ValueBool == true)
                count++;
            return count;
        }
    }

    /// <summary>
    /// The type of adaptive map, matrix (0) or straight line (1), that is MAT_RETTA_MASK with its
    /// options. Writing it again, as FUNC RestartAdatMap does, restarts the adaptivity.
    /// </summary>
    public class ParametroEx_ADAPTIVITYMAPTYPE_EX : ParametroEx
    {
        // The map-type setting is MAT_RETTA_MASK (matrix or line).
        public ParametroEx_ADAPTIVITYMAPTYPE_EX()
        {
            ParaNameList.Add(ParametersNameList.MAT_RETTA_MASK.ToString());
            Init();
        }
    }

    /// <summary>
    /// State of the OBD adaptivity link: the number of ECUs found while OBD is enabled, else 0. A
    /// write goes to OBD_MASK, so SetValore(0) disconnects (FUNC AdaptivityOBDConnect).
    /// </summary>
    public class ParametroEx_ADAPTIVITYOBDSTAUS_EX : ParametroEx
    {
        public ParametroEx_ADAPTIVITYOBDSTAUS_EX()
        {
            ParaNameList.Add(ParametersNameList.OBD_MASK.ToString());
            ParaNameList.Add(ParametersNameList.OBD_NUM_ECU.ToString());
            Init();
        }

        protected override void Calculate()
        {
            ViewModelOne vm = Dispaccio.Instance.ViewModelOneInstance;
            ValueInternal = vm.OBD_MASK.ValueBool ? SELTEFENConvert.ToInt32(vm.OBD_NUM_ECU.Value) : 0;
        }
    }

    /// <summary>
    /// Step of the map adaptivity for the blinking status panel: 2 when both adaptive maps are
    /// enabled, 1 while the acquisition runs, 0 otherwise; Brush colours it.
    /// </summary>
    public class ParametroEx_ADAPTIVITYSTEP_EX : ParametroEx
    {
        public ParametroEx_ADAPTIVITYSTEP_EX()
        {
            ParaNameList.Add(ParametersNameList.ADATMAPPABILITAVSBENZ.ToString());
            ParaNameList.Add(ParametersNameList.ADATMAPPABILITAVSGASISTO.ToString());
            ParaNameList.Add("MON_ACQ_MAP_MASK");
            Init();
        }

        protected override void Calculate()
        {
            if (AdatMaps.EnabledCount() == 2)
                ValueInternal = 2;
            else
                ValueInternal = Dispaccio.Instance.ViewModelOneInstance.MON_ACQ_MAP_MASK.ValueBool ? 1 : 0;
        }

        /// <summary>
        /// Resource key: red while the adaptivity neither runs nor is enabled, yellow while it
        /// acquires, transparent once enabled: a status light.
        /// </summary>
        public string Brush
        {
            get
            {
                switch (SELTEFENConvert.ToInt32(ValueInternal))
                {
                    case 2:
                        return "Transparent";
                    case 1:
                        return "GialloAcceso";
                    default:
                        return "RossoAcceso";
                }
            }
        }
    }

    /// <summary>
    /// How many adaptive maps the unit has enabled (0, 1 or 2). At 2 the OBD adaptivity may not be
    /// started (FUNC AdaptivityOBDConnect shows txt_342).
    /// </summary>
    public class ParametroEx_ADATMAPENABLED_EX : ParametroEx
    {
        public ParametroEx_ADATMAPENABLED_EX()
        {
            ParaNameList.Add(ParametersNameList.ADATMAPPABILITAVSBENZ.ToString());
            ParaNameList.Add(ParametersNameList.ADATMAPPABILITAVSGASISTO.ToString());
            Init();
        }

        protected override void Calculate()
        {
            ValueInternal = AdatMaps.EnabledCount();
        }
    }

    /// <summary>
    /// Column (rpm) of the OBD adaptivity map where the engine runs now, from 0; FUNC SetExcMinAdat
    /// enables the cells up to it.
    /// </summary>
    public class ParametroEx_ADATMAPRPMPOINTER_EX : ParametroEx
    {
        public ParametroEx_ADATMAPRPMPOINTER_EX()
        {
            Map m = AdatMaps.Find(EnumMapType.ADAPTIVITA_OBD_MAP);
            if (!string.IsNullOrEmpty(m?.ParaNameCurrValueX))
                ParaNameList.Add(m.ParaNameCurrValueX);
            Init();
        }

        protected override void Calculate()
        {
            Map m = AdatMaps.Find(EnumMapType.ADAPTIVITA_OBD_MAP);
            ValueInternal = m == null ? 0 : AdatMaps.Pointer(m, true);
        }
    }

    /// <summary>
    /// Row (manifold pressure) of the OBD adaptivity map where the engine runs now, from 0; FUNC
    /// SetExcMinAdat enables the cells up to it.
    /// </summary>
    public class ParametroEx_ADATMAPVCMPOINTER_EX : ParametroEx
    {
        public ParametroEx_ADATMAPVCMPOINTER_EX()
        {
            Map m = AdatMaps.Find(EnumMapType.ADAPTIVITA_OBD_MAP);
            if (!string.IsNullOrEmpty(m?.ParaNameCurrValueY))
                ParaNameList.Add(m.ParaNameCurrValueY);
            Init();
        }

        protected override void Calculate()
        {
            Map m = AdatMaps.Find(EnumMapType.ADAPTIVITA_OBD_MAP);
            ValueInternal = m == null ? 0 : AdatMaps.Pointer(m, false);
        }
    }

    /// <summary>
    /// The correction learnt in the cell of the adaptive map where the engine runs now, shown by
    /// the cursor bar against TARGET_ADAT_EX; 0 without the map or its data.
    /// </summary>
    public class ParametroEx_ADATMEDIAISTO : ParametroEx
    {
        public ParametroEx_ADATMEDIAISTO()
        {
            AdatMaps.AddPointers(ParaNameList, AdatMaps.Find(EnumMapType._1_Adapt_Cond));
            Init();
        }

        // "Media isto": the instantaneous cell of the adaptive map (type 1), each cell holding a mean correction.
        protected override void Calculate()
        {
            Map m = AdatMaps.Find(EnumMapType._1_Adapt_Cond);
            DataTable cells = AdatMaps.Cells(m);
            double value = 0;
            if (cells != null)
            {
                int row = AdatMaps.Pointer(m, false);
                int column = AdatMaps.Pointer(m, true) + 1;
                if (row < cells.Rows.Count && column < cells.Columns.Count)
                    value = SELTEFENConvert.ToDouble(cells.Rows[row][column]);
            }
            ValueInternal = value;
        }
    }

    /// <summary>
    /// Target of the map adaptivity for the cursor bar, which centres it.
    /// </summary>
    public class ParametroEx_TARGET_ADAT_EX : ParametroEx
    {
        // The map adaptivity aims at the unit's adaptivity target OBD_OBIETTIVO, as the OBD one does.
        public ParametroEx_TARGET_ADAT_EX()
        {
            ParaNameList.Add(ParametersNameList.OBD_OBIETTIVO.ToString());
            Init();
        }
    }

    /// <summary>
    /// Warning over the carburation maps: true while an adaptive map is enabled, since the unit
    /// then corrects what the maps give. Visible only then.
    /// </summary>
    public class ParametroEx_WARNING_ADATENABLED_EX : ParametroEx
    {
        public ParametroEx_WARNING_ADATENABLED_EX()
        {
            ParaNameList.Add(ParametersNameList.ADATMAPPABILITAVSBENZ.ToString());
            ParaNameList.Add(ParametersNameList.ADATMAPPABILITAVSGASISTO.ToString());
            Init();
        }

        // Warns as soon as one of the two adaptive maps is enabled.
        protected override void Calculate()
        {
            ValueInternal = AdatMaps.EnabledCount() > 0;
        }

        public override bool Visible => Exist && ValueBool;
    }

    /// <summary>
    /// One of the nine boxes (a 3 x 3 split of rows and columns, box = row band * 3 + column band)
    /// of an adaptive map: 0 when no cell of the box has been learnt, 1 when some have, 2 when all
    /// have. Registered as ADAPTIVITYBENBOX_i (map type 1) and ADAPTIVITYGASBOX_i (map type 2);
    /// EnableAdatMap and PreCalcAdatMap ask to confirm when fewer than 8 boxes are at 2.
    /// </summary>
    public class ParametroEx_ADAPTIVITYBOX_ : ParametroEx
    {
        private readonly EnumMapType mapType;
        private readonly int box;

        public ParametroEx_ADAPTIVITYBOX_(EnumMapType mapType, int box)
        {
            this.mapType = mapType;
            this.box = box;
            AdatMaps.AddPointers(ParaNameList, AdatMaps.Find(mapType));
            Init();
        }

        // A cell counts as learnt when it is no longer 0, the value the erased map starts from.
        protected override void Calculate()
        {
            DataTable cells = AdatMaps.Cells(AdatMaps.Find(mapType));
            int learnt = 0;
            int total = 0;
            if (cells != null)
            {
                int rows = cells.Rows.Count;
                int columns = cells.Columns.Count - 1;
                for (int r = box / 3 * rows / 3; r < (box / 3 + 1) * rows / 3; r++)
                {
                    for (int c = box % 3 * columns / 3; c < (box % 3 + 1) * columns / 3; c++)
                    {
                        total++;
                        if (SELTEFENConvert.ToDouble(cells.Rows[r][c + 1]) != 0)
                            learnt++;
                    }
                }
            }
            ValueInternal = learnt == 0 ? 0 : learnt < total ? 1 : 2;
        }
    }
}
