/*
 * Tests map editing, restoring, line and pivot conversion, adaptive map calculation, compensation
 * tables and the adaptivity pointers. The editor objects reached through ViewModelOne are
 * exercised, in most tests against the simulated unit that the SimulatedUnitTests base provides as
 * d, engine, sim and Port. Tests that need the unit first connect with engine.Connetti(Port).
 * Writes and reads pass through the engine's operation queue, so results on the unit are awaited
 * with TestEnv.Eventually instead of being read straight after the call. The Shared helper sh
 * drives the conversions between line and map, the restores and the adaptive calculations.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Seltefen.Common;
using Seltefen.Models;
using Seltefen.Priv;
using UnitSimulator;
using Xunit;

namespace Seltefen.Tests
{
    /// <summary>
    /// xUnit runs the classes of one named collection one after another, not in parallel; all three
    /// test classes here use this name.
    /// </summary>
    [Collection("Dispaccio")]
    public class MapTests : SimulatedUnitTests
    {
        private readonly Shared sh = new Shared();

        /// <summary>
        /// Read through d on every use, so it always reaches the view model of the current
        /// dispatcher.
        /// </summary>
        private ViewModelOne Vm => d.ViewModelOneInstance;

        /// <summary>
        /// The tests put data cells in columns 1 to 16, so col is at least 1 wherever this is
        /// called.
        /// </summary>
        private static int Cell(MapsData md, int row, int col) => (int)md.Map.dataToUse.Rows[row][col];

        /// <summary>
        /// Sends one parameter to the unit as a single-item batch; Execute must follow Add for the
        /// value to go out.
        /// </summary>
        private void Write(string name, object value)
        {
            d.Plist.Add(name, value);
            d.Plist.Execute();
        }

        [Fact]
        public void MapEditIsWrittenToTheUnitUndoneReadBackAndErased()
        {
            Assert.True(engine.Connetti(Port));
            MapsData map = Vm.GetMapsDataByName("Carburation");
            DataTable shown = map.Map.dataToUse;
            // With mode 2 and value "5", the edit below leaves every cell of the unit at 5.
            Vm.ApplicationStatus.CurrentMapModificationMode = 2;
            Vm.ApplicationStatus.CurrentMapModificationValue = "5";

            // Cell (row, col) is unit byte row*16 + (col - 1): (0,1) is byte 0, (15,16) is byte
            // 255 and (1,1) is byte 16, so this rectangle covers all 256 bytes.
            map.IncreaseValue(new[] { (0, 1), (15, 16) });

            // The queue must drain and the last byte must land before the first byte and the cell
            // flags are checked.
            Assert.True(TestEnv.Eventually(() => engine.OperationsToDo.Count == 0 && sim.GetMapData("MAP_CARB")[255] == 5));
            Assert.Equal(5, sim.GetMapData("MAP_CARB")[0]);
            // Every data cell is marked as written correctly once the unit holds the values.
            Assert.True(map.dtCellsOKorNot.Rows.Cast<DataRow>().All(r => Enumerable.Range(1, 16).All(c => r.Field<bool>(c))));

            Vm.ApplicationStatus.CurrentMapModificationMode = 1;
            // Mode 1 lowers cell (1,1) from 0 to -1, which reaches the unit as the byte 0xFF.
            map.DecreaseValue(new[] { (1, 1) });
            Assert.True(TestEnv.Eventually(() => sim.GetMapData("MAP_CARB")[16] == 0xFF));
            Assert.Equal(-1, Cell(map, 1, 1));
            // Undo takes both the unit byte and the displayed cell back to 0.
            map.Undo();
            Assert.True(TestEnv.Eventually(() => sim.GetMapData("MAP_CARB")[16] == 0));
            Assert.Equal(0, (int)shown.Rows[1][1]);

            sim.SetMapData("MAP_CARB", new byte[] { 7 });
            // ReadMap fills the same DataTable instance, as Assert.Same shows, so anything bound
            // to it sees the new values.
            map.ReadMap();
            Assert.True(TestEnv.Eventually(() => (int)shown.Rows[0][1] == 7));
            Assert.Same(shown, map.Map.dataToUse);

            sim.SetMapData("MAP_ADAT_BENZ", new byte[] { 9 });
            // Activating the adaptive map reads it from the unit into dataOriginalFromEcu; it is
            // switched off again afterwards.
            Vm.AdaptMapBenz.ActivateByRequest(true);
            Assert.True(TestEnv.Eventually(() => (int)Vm.AdaptMapBenz.Map.dataOriginalFromEcu.Rows[0][1] == 9));
            Vm.AdaptMapBenz.ActivateByRequest(false);

            // With the simulator's Result set to 1, the erase fails: the queue empties but the
            // unit keeps 9. Result 0 lets the second erase clear both the cell and the unit.
            sim.Result = 1;
            Vm.AdaptMapBenz.EraseMap();
            Assert.True(TestEnv.Eventually(() => engine.OperationsToDo.Count == 0));
            Assert.Equal(9, sim.GetMapData("MAP_ADAT_BENZ")[0]);
            sim.Result = 0;
            Vm.AdaptMapBenz.EraseMap();
            Assert.True(TestEnv.Eventually(() => Cell(Vm.AdaptMapBenz, 0, 1) == 0));
            Assert.Equal(0, sim.GetMapData("MAP_ADAT_BENZ")[0]);
        }

        [Fact]
        public void MapRestoreWritesTheKitDefaultsOfTheTuneProfile()
        {
            Assert.True(engine.Connetti(Port));
            Map m = d.Maps.First(x => x.Type == 0);

            // Defaults come from the kit code and the tune profile; RestoreMapAndAxis then writes
            // them, and every byte ends at 8.
            sh.LoadMapFromDefault(Vm.FirmManager.KitCodKit, m, sh.GetTuneProfile());
            sh.LoadMapAxisFromDefault(Vm.FirmManager.KitCodKit, m);
            Vm.GetMapsDataByType(m.Type).RestoreMapAndAxis();
            Assert.True(TestEnv.Eventually(() => sim.GetMapData("MAP_CARB").All(x => x == 8)));

            // Loading with a fixed kit and no profile gives different defaults, and every byte
            // ends at 5.
            sh.LoadMapFromDefault("KIT01", m, null);
            Vm.Carburation.RestoreMapAndAxis();
            Assert.True(TestEnv.Eventually(() => sim.GetMapData("MAP_CARB").All(x => x == 5)));
        }

        [Fact]
        public void LineWithPivotsBecomesTheMapAndBackAndTheSavedOneIsRestored()
        {
            Line line = Vm.Line;
            Assert.Equal(new[] { 0, 30, 60, 100, 150, 195 }, Vm.PivotList.Pivot);

            // Each entry is "position|amount", with the amount in the current culture's decimal
            // format. Positions that are not listed are dropped, so 30, 60 and 150 go. The chart
            // shows each pivot as 1 plus its amount: 0.1 shows as 1.1.
            Vm.PivotList.MovePivot(new[] { "0|" + 0.1.ToString(), "100|" + 0.2.ToString(), "195|" + 0.2.ToString() });
            Assert.Equal(new[] { 0, 100, 195 }, Vm.PivotList.Pivot);
            Assert.Equal(15, Cell(line, 0, 11));
            Assert.Equal(new[] { 1.1, 1.2, 1.2 }, Vm.ChartLine.DataLine.Select(x => Math.Round(x.Y, 2)));
            // Adding 150 and deleting 100 leaves three pivots, and LastPivotIndex becomes 2, the
            // index of 195.
            Vm.PivotList.AddPivot(150);
            Vm.PivotList.DelPivot(100);
            Assert.Equal(new[] { 0, 150, 195 }, Vm.PivotList.Pivot);
            Assert.Equal(17, Cell(line, 0, 21));
            Assert.Equal(2, Vm.PivotList.LastPivotIndex);

            DataTable savedLine = line.Map.dataToUse.Copy();
            // LineToMap fills Carburation from the line. Column c holds the line's value at axis
            // point c-1, rounded: column 4 uses tinj[3].
            sh.LineToMap();
            int[] tinj = Vm.Carburation.Map.GetAxis(true);
            Assert.Equal((int)Math.Round(line.ValueAt(tinj[3])), Cell(Vm.Carburation, 7, 4));

            // The pivots are flattened so that the restore below must bring back the cells and the
            // pivot positions together.
            Vm.PivotList.MovePivot(new[] { "0|0", "195|0" });
            sh.ResoreSavedLine();
            Assert.Equal(savedLine.Rows[0].ItemArray, line.Map.dataToUse.Rows[0].ItemArray);
            Assert.Equal(new[] { 0, 150, 195 }, Vm.PivotList.Pivot);

            // Rows 0 and 1 are set to 30 and 10 in every column. Rows 2 to 15 keep the value
            // LineToMap wrote, which is read from row 2.
            for (int c = 1; c <= 16; c++)
            {
                Vm.Carburation.Map.SetValue(0, c, 30);
                Vm.Carburation.Map.SetValue(1, c, 10);
            }
            DataTable savedMap = Vm.Carburation.Map.dataToUse.Copy();
            int fromLine = Cell(Vm.Carburation, 2, 1);
            // MapToLine averages each column over its 16 rows. If fromLine is 18, (30 + 10 +
            // 14*18) / 16 = 18.25, which rounds to 18. The pivots stay as they were, and
            // LineMapCarburation is left empty or zero.
            sh.MapToLine();
            Assert.Equal(new[] { 0, 150, 195 }, Vm.PivotList.Pivot);
            Assert.Equal((int)Math.Round((30 + 10 + 14 * fromLine) / 16.0), Cell(line, 0, 1));
            Assert.True(Vm.LineMapCarburation.Map.IsEmptyOrZero());

            // ResoreSavedMap brings back the map saved before the erase, into dataOriginalFromEcu.
            Vm.Carburation.EraseMap();
            sh.ResoreSavedMap();
            Assert.Equal(savedMap.Rows[1].ItemArray, Vm.Carburation.Map.dataOriginalFromEcu.Rows[1].ItemArray);
        }

        [Fact]
        public void AdaptiveMapsAreCalculatedFromTheSamplesAndTheirCellsLocked()
        {
            Assert.True(engine.Connetti(Port));
            // Polling is stopped so that only the reads below change the adaptive maps. Before
            // those reads, AdatMapCalcMaps(false) returns false.
            engine.StopPollingProcess(true);
            Assert.False(sh.AdatMapCalcMaps(false));
            // Samples sit at byte 0 (cell 0,1), byte 3 (cell 0,4) and byte 16 (cell 1,1); every
            // other byte is 0.
            byte[] benz = new byte[256];
            benz[0] = 10;
            benz[3] = 40;
            benz[16] = 50;
            sim.SetMapData("MAP_ADAT_BENZ", benz);
            sim.SetMapData("MAP_ADAT_GAS", new byte[] { 8 });
            Vm.AdaptMapBenz.ReadMap();
            Vm.AdaptMapGas.ReadMap();
            Assert.True(TestEnv.Eventually(() => engine.OperationsToDo.Count == 0));

            Assert.True(sh.AdatMapCalcMaps(true));
            // Cells between samples in a row are filled linearly: 10 to 40 over columns 1 to 4
            // gives 10, 20, 30, 40. Cells past the last sample of a row stay 0.
            Assert.Equal(new[] { 10, 20, 30, 40, 0 }, Enumerable.Range(1, 5).Select(c => Cell(Vm.AdaptMapBenz, 0, c)));
            Assert.Equal(new[] { 50, 0 }, Enumerable.Range(1, 2).Select(c => Cell(Vm.AdaptMapBenz, 1, c)));
            Assert.Equal(new[] { 25, 0 }, new[] { Cell(Vm.AdaptMapIsto, 0, 1), Cell(Vm.AdaptMapIsto, 0, 2) });

            // The enable bits are queued and then sent by Plist.Execute; the map writes follow.
            sh.AccodaMascheraBitMAP(false);
            d.Plist.Execute();
            Vm.AdaptMapBenz.WriteMap();
            Vm.AdaptMapIsto.WriteMap();
            Assert.True(TestEnv.Eventually(() => engine.OperationsToDo.Count == 0 && sim.GetMapData("MAP_ADAT_ISTO")[0] == 25));
            Assert.Equal(20, sim.GetMapData("MAP_ADAT_BENZ")[1]);
            // Flag names are row_col with the column counted from 0, so 00_03 is cell (0,4). Of
            // the cells checked, only the sampled ones are enabled.
            Assert.Equal(new byte[] { 1, 1, 0, 1, 0 }, new[] { "00_03", "01_00", "01_01", "00_00", "00_04" }.Select(x => (byte)sim.GetValue("MRISMAPEN" + x)));

            // Locking cell (0,2) clears MRISMAPEN00_01. Unlocking OBD cell (1,3) sets
            // MRISOBDEN01_02.
            Vm.GetMapsDataByName("_1_Adapt_Cond").LockAdatMapCells(new[] { (0, 2) });
            Vm.AdaptOBDRis.UnLockAdatMapCells(new[] { (1, 3) });
            Assert.True(TestEnv.Eventually(() => engine.OperationsToDo.Count == 0 && (byte)sim.GetValue("MRISMAPEN00_01") == 0 && (byte)sim.GetValue("MRISOBDEN01_02") == 1));
            // Looked up by this name, the map relocks the same MRISOBDEN flag that AdaptOBDRis
            // unlocked.
            Vm.GetMapsDataByName("ADAPTIVITA_OBD_MAP").LockAdatMapCells(new[] { (1, 3) });
            Assert.True(TestEnv.Eventually(() => (byte)sim.GetValue("MRISOBDEN01_02") == 0));
        }

        [Fact]
        public void CompensationTablesAreReadFromTheirParametersAndThePressureOneRecalculated()
        {
            // Pair i is VAL 1000 + 100i with PERC i - 7; row 4 therefore reads 1400.0 and -3.0,
            // both as doubles.
            for (int i = 0; i < 15; i++)
            {
                d.Plist.Add("COMP_SMAG_VAL_" + i, 1000 + 100 * i);
                d.Plist.Add("COMP_SMAG_PERC_" + i, i - 7);
            }
            d.Plist.Execute();
            CompData comp = Vm.GetCompDataByName("COMP_SMAG");
            comp.UpdateData();
            Assert.Equal(15, comp.Data.Rows.Count);
            Assert.Equal(new object[] { 1400.0, -3.0 }, comp.Data.Rows[4].ItemArray);

            // Index i holds 100 + 10i, so with the centre at 200, index 10 is the centre.
            for (int i = 0; i < 57; i++)
                d.Plist.Add("COMP_PRESS_GAS_VAL_" + i, 100 + 10 * i);
            d.Plist.Execute();
            Vm.RTTabCompGasCentra_EX.Value = "200";
            // The recalculated percentages are 100 at index 0, 0 at the centre (index 10), -20 at
            // 250 and -70 at 660. The table's row 15 shows the same -20.
            sh.RecalcPressure(true);
            Assert.Equal(new[] { 100, 0, -20, -70 }, new[] { 0, 10, 15, 56 }.Select(i => Convert.ToInt32(Vm.GetParametroByName("COMP_PRESS_GAS_PERC_" + i).Value)));
            Assert.Equal(-20.0, Vm.GetCompDataByName("COMP_PRESS_GAS").Data.Rows[15]["Y"]);
        }

        [Fact]
        public void TheCompensationMeanFollowsTheSteadyGasPressure()
        {
            Assert.True(engine.Connetti(Port));
            for (int i = 0; i < 57; i++)
                d.Plist.Add("COMP_PRESS_GAS_VAL_" + i, 100 + 10 * i);
            d.Plist.Execute(false, true);
            // A steady gas pressure of 400 brings the computed mean to 400.
            sim.SetValue("PRES_GAS", 400);
            Assert.True(TestEnv.Eventually(() => Vm.RTTabCompGas_Mean_EX.ValueDouble == 400));
        }

        [Fact]
        public void TheWriteQueueAnswersTheMapEditorsWhileTheLinkChangesIt()
        {
            Assert.True(engine.Connetti(Port));
            // Reads are queued from a second thread while this thread keeps checking the queue. At
            // no point may a WRITE operation appear among them.
            Thread reads = new Thread(() => { for (int i = 0; i < 20000; i++) Vm.Carburation.ReadMap(); });
            reads.Start();
            while (reads.IsAlive)
                Assert.False(engine.IsQueued(null, Operation.OpTypeEnum.WRITE));
            // A map write is queued as a GeneralOperation, not under the WRITE type.
            Vm.Carburation.WriteMap();
            Assert.True(engine.IsQueued(null, Operation.OpTypeEnum.GeneralOperation));
        }

        [Fact]
        public void TheAdaptivityPointersFollowTheCellWhereTheEngineRuns()
        {
            // Every map except type 11 needs an existing parameter for its current X value.
            Assert.All(d.Maps.Where(m => m.Type != 11), m => Assert.True(Vm.GetParametroByName(m.ParaNameCurrValueX).Exist));
            Write("RPM", 2000);
            Write("PRES_MAP", 1000);
            Write("TEMPOINIETTATA_0", 5000);
            // RPM 2000 with PRES_MAP 1000 and injection time 5000 puts the pointers at 3 and 4.
            Assert.Equal(new[] { 3.0, 4.0 }, new[] { Vm.ADATMAPRPMPOINTER_EX.ValueDouble, Vm.ADATMAPVCMPOINTER_EX.ValueDouble });

            // The cell at row 3, column 5 is the one the pointers select, with the column one past
            // the second pointer because data columns start at 1. RefreshAdatBoxMap shows its
            // value.
            Vm.AdaptMapBenz.Map.SetValue(3, 5, 42);
            sh.RefreshAdatBoxMap();
            Assert.Equal(42.0, Vm.ADATMEDIAISTO.ValueDouble);
        }

        [Fact]
        public void EveryPivotPositionComesBackFromTheLineChart()
        {
            // Positions 0 to 195 are set in blocks of 16; the last block, from 192, has 196 - 192
            // = 4.
            for (int start = 0; start < 196; start += 16)
            {
                int[] pivots = Enumerable.Range(start, Math.Min(16, 196 - start)).ToArray();
                Vm.PivotList.SetAllPivot(pivots, Vm.Line.Map.dataToUse);
                // The chart puts position p at X = p*128/1000, so 16 shows as 2.048; this converts
                // each X back to p.
                Assert.Equal(pivots.Select(p => (double)p), Vm.ChartLine.DataLine.Select(p => p.X * 1000 / 128));
            }
        }
    }
}
