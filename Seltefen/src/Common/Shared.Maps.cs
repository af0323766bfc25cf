/*
 * Services of the library about maps: the kit's default maps and tune profile, the conversions
 * between the fuel map and the correction line with the restore of the one saved before, the
 * calculation of the adaptive maps with the mask of their cells, and the gas pressure compensation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Seltefen.Models;
using Seltefen.Priv;

namespace Seltefen.Common
{
    public partial class Shared
    {
        private static ViewModelOne Vm => Dispaccio.Instance.ViewModelOneInstance;

        #region defaults of the kit

        /// <summary>The tune profile of the kit in use with the injector in use (ID_TIPO_INJ), or null.</summary>
        public TuneProfile GetTuneProfile()
        {
            Dispaccio d = Dispaccio.Instance;
            int injectorId = SELTEFENConvert.ToInt32(Vm.ID_TIPO_INJ.Value);
            Injector injector = d.Rep.GetAllInjectorsByDistribution(d.DistributionInUse.CodDistribution).FirstOrDefault(x => x.CodInjectorAlter == injectorId);
            string codInjector = injector?.CodInjector;
            InjectorKitTuneProfile link = d.Rep.GetAllInjectorKitTuneProfiles().FirstOrDefault(x => x.CodKit == Vm.FirmManager.KitCodKit && x.CodInjector == codInjector);
            return link == null ? null : d.Rep.GetTuneProfilesByCode(link.CodTuneProfile);
        }

        public void LoadMapFromDefault(string codKit, Map m)
        {
            LoadMapFromDefault(codKit, m, null);
        }

        /// <summary>
        /// Puts in the map's data in use the kit's map for that tune profile, else the kit's map
        /// without a profile, else the firmware's default (Map.DefaultData), else zeros.
        /// </summary>
        public void LoadMapFromDefault(string codKit, Map m, TuneProfile tune)
        {
            KitMap km = KitMapOf(codKit, m, tune);
            m.CellsFromBytes(m.dataToUse, Hex(km?.MapData, m.DefaultData));
        }

        /// <summary>Sets the map's axes to the kit's, else to the firmware's default ones, else to zeros.</summary>
        public void LoadMapAxisFromDefault(string codKit, Map m)
        {
            KitMap km = KitMapOf(codKit, m, null);
            m.AxisFromBytes(true, Hex(km?.AxisXData, m.DefaultAxisX));
            m.AxisFromBytes(false, Hex(km?.AxisYData, m.DefaultAxisY));
        }

        /// <summary>The bytes of the kit's data, else of the firmware's default.</summary>
        private static byte[] Hex(string kit, string firmware)
        {
            return SELTEFENConvert.StringHexToArrByte(string.IsNullOrEmpty(kit) ? firmware : kit);
        }

        private static KitMap KitMapOf(string codKit, Map m, TuneProfile tune)
        {
            if (string.IsNullOrEmpty(codKit))
                return null;
            List<KitMap> rows = Dispaccio.Instance.Rep.GetAllKitMapsByKitID(codKit).Where(x => x.CodMap == m.CodMap).ToList();
            return rows.FirstOrDefault(x => tune != null && x.CodTuneProfile == tune.CodTuneProfile) ?? rows.FirstOrDefault(x => string.IsNullOrEmpty(x.CodTuneProfile));
        }

        #endregion

        #region fuel map and correction line

        /// <summary>
        /// The fuel map becomes the correction line: through the pivots in use, each at the fuel
        /// map's correction there; the line map starts again from zero. The fuel map is kept for
        /// ResoreSavedMap.
        /// </summary>
        public void MapToLine()
        {
            ViewModelOne vm = Vm;
            SaveMaps(Dispaccio.Instance.Folders.MapToLineSavingFile, vm.Carburation);
            int[] pivots = vm.PivotList.Pivot;
            CalcLinePivotFromMap(vm.Line.Map, pivots, vm.Carburation.Map.dataToUse.Copy(), vm.TIPO_CARB_MASK.ValueBool);
            LineCalcFromPivotAndUpdate(pivots, vm.Line.DataXGrid.ToTable(), true);
            vm.LineMapCarburation?.EraseMap();
        }

        /// <summary>
        /// The correction line becomes the fuel map: each cell takes the line at its injection time
        /// plus the line map's cell. The line and its pivots are kept for ResoreSavedLine.
        /// </summary>
        public void LineToMap()
        {
            ViewModelOne vm = Vm;
            SaveMaps(Dispaccio.Instance.Folders.LineToMapSavingFile, vm.Line, vm.PivotMap);
            Carburation map = vm.Carburation;
            DataTable lineMap = vm.LineMapCarburation?.Map.dataToUse;
            int[] tinj = map.Map.GetAxis(true);
            map.Edit(t =>
            {
                for (int r = 0; r < map.Map.yAxisLength; r++)
                    for (int c = 1; c <= map.Map.xAxisLength; c++)
                        map.Map.SetValue(r, c, vm.Line.ValueAt(tinj[c - 1]) + (lineMap == null ? 0 : SELTEFENConvert.ToDouble(lineMap.Rows[r][c])));
            });
        }

        /// <summary>Writes back the fuel map as it was before the last MapToLine.</summary>
        public void ResoreSavedMap()
        {
            RestoreMaps(Dispaccio.Instance.Folders.MapToLineSavingFile);
        }

        /// <summary>Writes back the line and its pivots as they were before the last LineToMap.</summary>
        public void ResoreSavedLine()
        {
            RestoreMaps(Dispaccio.Instance.Folders.LineToMapSavingFile);
            Vm.ChartLine.RecalcAll();
        }

        /// <summary>
        /// Sets the line (m) to the segments through the pivots, each at the correction of the fuel
        /// map's table at that injection time: per column (injection time in its caption) the mean of
        /// the rows, straight between the columns.
        /// </summary>
        public void CalcLinePivotFromMap(Map m, int[] linePivot, DataTable mapData, bool weighRows)
        {
            List<double> tinj = new List<double>(), mean = new List<double>();
            for (int c = 1; c < mapData.Columns.Count; c++)
            {
                double sum = 0, weights = 0;
                foreach (DataRow r in mapData.Rows)
                {
                    // The unit's carburation type (TIPO_CARB_MASK): set, each row weighs by its rpm; clear, all weigh the same.
                    double w = weighRows ? SELTEFENConvert.ToDouble(r[0]) : 1;
                    sum += w * SELTEFENConvert.ToDouble(r[c]);
                    weights += w;
                }
                tinj.Add(SELTEFENConvert.ToDouble(mapData.Columns[c].Caption));
                mean.Add(weights == 0 ? 0 : sum / weights);
            }
            Line.Through(m, linePivot, linePivot.Select(p => Line.Interpolate(tinj, mean, p)).ToArray());
        }

        /// <summary>Sets the pivots and the line through them, at the values of the line table at each; update writes both.</summary>
        public void LineCalcFromPivotAndUpdate(int[] linePivot, DataTable line, bool update)
        {
            Vm.PivotList.FromLine(linePivot, line, update);
        }

        private static string SavedMapsFile(string configFile)
        {
            return Path.ChangeExtension(configFile, ".maps");
        }

        /// <summary>Keeps maps, cells and axes as the unit holds them, beside the configuration file saved before a conversion.</summary>
        private static void SaveMaps(string configFile, params MapsData[] maps)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(configFile));
            new XElement("Maps", maps.Select(x => new XElement("Map",
                new XAttribute("CodMap", x.Map.CodMap),
                new XAttribute("Cells", SELTEFENConvert.ByteArrayToSingleLineString(x.Map.CellBytes(x.Map.dataToUse))),
                new XAttribute("AxisX", SELTEFENConvert.ByteArrayToSingleLineString(x.Map.AxisBytes(true))),
                new XAttribute("AxisY", SELTEFENConvert.ByteArrayToSingleLineString(x.Map.AxisBytes(false)))))).Save(SavedMapsFile(configFile));
        }

        private static void RestoreMaps(string configFile)
        {
            string file = SavedMapsFile(configFile);
            if (!File.Exists(file))
                return;
            foreach (XElement e in XElement.Load(file).Elements("Map"))
            {
                MapsData md = Vm.MapsDataList.First(x => x.Map.CodMap == (string)e.Attribute("CodMap"));
                md.Map.AxisFromBytes(true, SELTEFENConvert.StringHexToArrByte((string)e.Attribute("AxisX")));
                md.Map.AxisFromBytes(false, SELTEFENConvert.StringHexToArrByte((string)e.Attribute("AxisY")));
                md.Map.CellsFromBytes(md.Map.dataToUse, SELTEFENConvert.StringHexToArrByte((string)e.Attribute("Cells")));
                md.RestoreMapAndAxis();
            }
        }

        #endregion

        #region adaptive maps

        /// <summary>
        /// Calculates the adaptive maps from the unit's samples before the adaptivity starts. The
        /// petrol map (AdaptMapBenz) keeps its samples and takes, between the first and the last
        /// sample of each row, the straight line over the column axis; the cells outside stay 0. The
        /// calculated correction (AdaptMapIsto) starts from 0, or with preCalc, where the condition
        /// was sampled on gas too (AdaptMapGas), from petrol / gas - 1 in percent. False when no row
        /// of the petrol map has two samples.
        /// </summary>
        public bool AdatMapCalcMaps(bool preCalc)
        {
            Map benz = Vm.AdaptMapBenz.Map, isto = Vm.AdaptMapIsto.Map;
            DataTable samples = benz.dataOriginalFromEcu, gas = Vm.AdaptMapGas?.Map.dataOriginalFromEcu;
            int[] axis = benz.GetAxis(true);
            DataTable calc = benz.NewTable(), corr = isto.NewTable();
            bool any = false;
            for (int r = 0; r < benz.yAxisLength; r++)
            {
                List<int> sampled = Enumerable.Range(1, benz.xAxisLength).Where(c => SELTEFENConvert.ToDouble(samples.Rows[r][c]) != 0).ToList();
                any |= sampled.Count >= 2;
                for (int c = sampled.FirstOrDefault(); sampled.Count > 0 && c <= sampled.Last(); c++)
                    calc.Rows[r][c] = benz.ToCell(Line.Interpolate(sampled.Select(x => (double)axis[x - 1]).ToList(), sampled.Select(x => SELTEFENConvert.ToDouble(samples.Rows[r][x])).ToList(), axis[c - 1]));
                for (int c = 1; preCalc && gas != null && c <= benz.xAxisLength; c++)
                {
                    double b = SELTEFENConvert.ToDouble(samples.Rows[r][c]), g = SELTEFENConvert.ToDouble(gas.Rows[r][c]);
                    if (b != 0 && g != 0)
                        corr.Rows[r][c] = isto.ToCell((b / g - 1) * 100);
                }
            }
            if (!any)
                return false;
            benz.UseData(calc);
            isto.UseData(corr);
            return true;
        }

        /// <summary>
        /// Queues in Plist the mask of the cells the map adaptivity may learn (MRISMAPENrr_cc): those
        /// of the calculated petrol map that hold a value; execute writes it at once.
        /// </summary>
        public void AccodaMascheraBitMAP(bool execute)
        {
            MapsData benz = Vm.AdaptMapBenz;
            for (int r = 0; r < benz.Map.yAxisLength; r++)
                for (int c = 1; c <= benz.Map.xAxisLength; c++)
                    Dispaccio.Instance.Plist.Add(benz.MaskName(r, c), SELTEFENConvert.ToInt32(benz.Map.dataToUse.Rows[r][c]) != 0);
            if (execute)
                Dispaccio.Instance.Plist.Execute();
        }

        /// <summary>Recalculates what the adaptivity panels show of the adaptive maps.</summary>
        public void RefreshAdatBoxMap()
        {
            foreach (string name in Enumerable.Range(0, 9).SelectMany(i => new[] { "ADAPTIVITYBENBOX_" + i, "ADAPTIVITYGASBOX_" + i }).Concat(new[] { "ADATMEDIAISTO" }))
                Vm.GetParametroEXByName(name)?.ForceUPropertyChangedEvent();
        }

        #endregion

        #region compensation

        /// <summary>
        /// Recalculates the gas pressure compensation table (COMP_PRESS_GAS): the gas injected grows
        /// with its pressure, so at each pressure of the table the time is corrected by centre /
        /// pressure - 1 (in percent, within the range of its parameter), the centre being
        /// RTTabCompGasCentra_EX in the unit of the pressures. execute writes it at once, and the table
        /// is read again once the unit has taken it; else it waits in Plist.
        /// </summary>
        public void RecalcPressure(bool execute)
        {
            CompData comp = Vm.GetCompDataByName("COMP_PRESS_GAS");
            double centre = Vm.RTTabCompGasCentra_EX.ValueDouble;
            for (int i = 0; i < comp.Info.Length; i++)
            {
                double p = Vm.GetParametroByName(comp.Info.AxisStartWith + i).ValueDouble;
                Parameter perc = Vm.GetParametroByName(comp.Info.ValueStartWith + i).MessageParameter.Parameter;
                double v = p == 0 ? 0 : Math.Round((centre / p - 1) * 100);
                Dispaccio.Instance.Plist.Add(perc.Name, Math.Max(perc.MinValue ?? v, Math.Min(perc.MaxValue ?? v, v)));
            }
            if (!execute)
                return;
            Dispaccio.Instance.Plist.Execute(false, true);
            comp.UpdateData();
        }

        #endregion
    }
}
