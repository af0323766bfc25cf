/*
 * The maps of the view model: one map-data object for each map of the firmware in use, found by
 * the name of the property that holds it or by the name of its EnumMapType, or by its type; the
 * compensation tables; the line and its charts, the pivots, the tabs of the map screens and the
 * pressure sensors being calibrated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seltefen.Models;
using Seltefen.Models.Rt;

namespace Seltefen.Priv
{
    public partial class ViewModelOne
    {
        /// <summary>The property that holds the map of each Map.Type.</summary>
        private static readonly Dictionary<int, string> mapNames = new Dictionary<int, string>
        {
            { (int)EnumMapType.NA, nameof(Carburation) },
            { (int)EnumMapType._1_Adapt_Cond, nameof(AdaptMapBenz) },
            { (int)EnumMapType._2_Min_Adapt_Cond, nameof(AdaptMapGas) },
            { (int)EnumMapType._3_Cond_Cost, nameof(AdaptMapRis) },
            { (int)EnumMapType._4_Adapt_Retta, nameof(AdaptMapIsto) },
            { (int)EnumMapType._5_Adapt_Cond_OBD, nameof(AdaptOBDRis) },
            { (int)EnumMapType._6_Min_Adapt_Cond_OBD, nameof(AdaptOBDGas) },
            { 7, nameof(Line) },
            { 8, nameof(LineCampBenz) },
            { 9, nameof(LineCampGas) },
            { (int)EnumMapType.LINE_2, nameof(LineMapCarburation) },
            { 11, nameof(PivotMap) },
            { (int)EnumMapType.fuelsContribution, nameof(Contribution) }
        };

        /// <summary>
        /// Filled by CreateMapsData with one entry per map of Dispaccio.Instance.Maps, in that
        /// order. Every lookup below takes the first match, so when two maps share a type or a
        /// name, the later one is never returned.
        /// </summary>
        public List<MapsData> MapsDataList { get; } = new List<MapsData>();
        public List<CompData> CompDataList { get; } = new List<CompData>();

        /// <summary>Called by Init once this view model is in use.</summary>
        internal void CreateMapsData()
        {
            // Each map's object name comes from mapNames by its Type, or else from its own CodMap.
            // For example, Type 7 gives "Line" and Type NA gives "Carburation"; an unlisted type
            // such as 12 keeps its CodMap.
            foreach (Map m in Dispaccio.Instance.Maps)
            {
                string name = mapNames.TryGetValue(m.Type, out string n) ? n : m.CodMap;
                // The class built follows the chosen name. The typed properties below cast to
                // these classes, so a name added here must also match its cast there.
                if (name == nameof(Line))
                    MapsDataList.Add(new Line(m, name));
                else if (name == nameof(Carburation) || name == nameof(LineMapCarburation) || name == nameof(Contribution))
                    MapsDataList.Add(new Carburation(m, name));
                else
                    MapsDataList.Add(new MapsData(m, name));
            }
            // With no firmware in use, the empty code is passed, and so are the compensation
            // tables found for it.
            CompDataList.AddRange(Dispaccio.Instance.Rep.GetCompsByFirmwareID(FirmManager.FirmwareInUse?.CodFirmware ?? string.Empty).ToList().Select(x => new CompData(x)));
            // Handlers go only on maps the firmware has. A change to either line-camp map
            // recalculates all line samples.
            foreach (MapsData md in new[] { LineCampBenz, LineCampGas }.Where(x => x != null))
                md.PropertyChanged += (s, e) => LineSampleData.RecalcAll();
            // A change to either adaptivity map refreshes the adaptivity box map.
            foreach (MapsData md in new[] { AdaptMapBenz, AdaptMapGas }.Where(x => x != null))
                md.PropertyChanged += (s, e) => new Common.Shared().RefreshAdatBoxMap();
            // Each change of TEMPOINIETTATA_0 moves the crosshair over the line chart.
            TEMPOINIETTATA_0.OnChange += (s, e) => CrosshairLine.Moved();
        }

        public MapsData GetMapsDataByName(string mapName)
        {
            // Matches by object name, or by type when mapName parses as an EnumMapType name or
            // number. For example, "_1_Adapt_Cond" finds the map held as AdaptMapBenz. The result
            // is null when nothing matches.
            return MapsDataList.FirstOrDefault(x => x.Name == mapName || (Enum.TryParse(mapName, out EnumMapType t) && (int)t == x.Map.Type));
        }

        public MapsData GetMapsDataByType(int mapType)
        {
            // The first map of that type, or null.
            return MapsDataList.FirstOrDefault(x => x.Map.Type == mapType);
        }

        public CompData GetCompDataByName(string name)
        {
            // Matched on Info.CodComp; null when the firmware has no such table.
            return CompDataList.FirstOrDefault(x => x.Info.CodComp == name);
        }

        /// <summary>
        /// Each read searches the list again, since nothing is cached. The result is null when the
        /// firmware lacks the map, and the cast throws if the match found is not a Carburation.
        /// </summary>
        public Carburation Carburation => (Carburation)GetMapsDataByName(nameof(Carburation));
        public Carburation LineMapCarburation => (Carburation)GetMapsDataByName(nameof(LineMapCarburation));
        public Carburation Contribution => (Carburation)GetMapsDataByName(nameof(Contribution));
        public MapsData AdaptMapBenz => GetMapsDataByName(nameof(AdaptMapBenz));
        public MapsData AdaptMapGas => GetMapsDataByName(nameof(AdaptMapGas));
        public MapsData AdaptMapRis => GetMapsDataByName(nameof(AdaptMapRis));
        public MapsData AdaptMapIsto => GetMapsDataByName(nameof(AdaptMapIsto));
        public MapsData AdaptOBDRis => GetMapsDataByName(nameof(AdaptOBDRis));
        public MapsData AdaptOBDGas => GetMapsDataByName(nameof(AdaptOBDGas));
        /// <summary>
        /// Made as a Line by CreateMapsData, so the cast holds for the object named Line.
        /// </summary>
        public Line Line => (Line)GetMapsDataByName(nameof(Line));
        public MapsData LineCampBenz => GetMapsDataByName(nameof(LineCampBenz));
        public MapsData LineCampGas => GetMapsDataByName(nameof(LineCampGas));
        public MapsData PivotMap => GetMapsDataByName(nameof(PivotMap));

        /// <summary>
        /// These objects are made with the view model, before CreateMapsData runs, and do not
        /// depend on the firmware.
        /// </summary>
        public PivotList PivotList { get; } = new PivotList();
        public ChartLine ChartLine { get; } = new ChartLine();
        public CrosshairLine CrosshairLine { get; } = new CrosshairLine();
        public TminLine TminLineProva { get; } = new TminLine();
        public MenuBtnManager MenuBtnManager { get; } = new MenuBtnManager();
        /// <summary>
        /// Two calibrations that differ only by the constructor flag: false for MAP, true for PRES.
        /// </summary>
        public rtPressureSensor rtMAP_pressureSensor { get; } = new rtPressureSensor(false);
        public rtPressureSensor rtPRES_pressureSensor { get; } = new rtPressureSensor(true);
    }
}
