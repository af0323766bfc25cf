/*
 * Drives the engine against the simulated unit from the SimulatedUnitTests base: connecting,
 * polling, writes, queued and locking messages, checksum, silence and link failures, stops, kit
 * detection and demo mode. Each test sets values or faults on sim, calls the engine, then checks
 * the working mode, whether the port is open, and the parameters of the shared view model. Work
 * the engine does in the background is awaited with TestEnv.Eventually. Results asserted straight
 * after a call come from work finished before that call returned.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Seltefen.Priv;
using UnitSimulator;
using Xunit;

namespace Seltefen.Tests
{
    [Collection("Dispaccio")]
    public class EngineTests : SimulatedUnitTests
    {

        [Fact]
        public void ConnectionReachesOnlineWithFirmwareMaskAndValuesFromTheUnit()
        {
            // Set before connecting, so the value 3 found afterwards in the view model was read
            // during the connection itself.
            sim.SetValue("STATO_COM", 3);

            Assert.True(engine.Connetti(Port));

            Assert.Equal(EnumWorkingMode.ONLINE, d.ViewModelOneInstance.ApplicationStatus.SwWorkingMode);
            Assert.Equal(1, d.ViewModelOneInstance.ApplicationStatus.ConnectionStatusToStyle);
            Assert.Same(d.FirmwarerList[0], d.ViewModelOneInstance.FirmManager.FirmwareInUse);
            Assert.Equal("01.05", d.ViewModelOneInstance.FirmManager.FirmwareReadVersion);
            Assert.Equal("STD4CIL", d.ViewModelOneInstance.FirmManager.MaskRead.MaskTextRead);
            Assert.Equal((byte)3, d.ViewModelOneInstance.STATO_COM.Value);
            Assert.Equal(Port, d.UserProfileSettingsInUse.LastComPort);
            Assert.Contains(" RX 4101", System.IO.File.ReadAllText(d.Folders.FileLog));

            Assert.True(engine.Connetti(Port.Replace("tcp://", "sim://")));
            Assert.Equal(EnumWorkingMode.WEBRESPONSE, d.ViewModelOneInstance.ApplicationStatus.SwWorkingMode);
        }

        [Fact]
        public void PollingPicksUpWhatTheUnitChangesAndWritesReachTheUnit()
        {
            Assert.True(engine.Connetti(Port));

            sim.SetValue("STATO_ALIM", 2);
            Assert.True(TestEnv.Eventually(() => d.ViewModelOneInstance.STATO_ALIM.ValueDouble == 2));

            d.Plist.Add("STATO_COM", 1);
            // Execute with these flags writes to the unit before returning, so both sides hold 1
            // right after the call, without waiting.
            d.Plist.Execute(false, true);
            Assert.Equal((byte)1, sim.GetValue("STATO_COM"));
            Assert.Equal((byte)1, d.ViewModelOneInstance.STATO_COM.Value);

            d.ViewModelOneInstance.STATO_COM.UpdateValue(2);
            // A value changed on the parameter itself reaches the unit only later, through the
            // engine's background work.
            Assert.True(TestEnv.Eventually(() => (byte)sim.GetValue("STATO_COM") == 2));
        }

        [Fact]
        public void LockingMessageReturnsTheUnitsResult()
        {
            Assert.True(engine.Connetti(Port));
            string cod = d.ViewModelOneInstance.STATO_COM.CodMessage.ToString();

            Assert.Equal(EnumErrEsitoCmd.ESITO_OK, engine.ExecuteLockingMessage(cod));
            // Setting the simulator's result to 1 makes the same message come back as ESITO_KO.
            sim.Result = 1;
            Assert.Equal(EnumErrEsitoCmd.ESITO_KO, engine.ExecuteLockingMessage(cod));
        }

        [Fact]
        public void QueuedReadRuns()
        {
            Assert.True(engine.Connetti(Port));
            // Polling is stopped so only the queued request can bring the new value into the view
            // model.
            engine.StopPollingProcess(true);
            sim.SetValue("STATO_ALIM", 3);

            engine.RichiestaAggiornamentoMessaggio(d.ViewModelOneInstance.STATO_ALIM.CodMessage, false);

            Assert.True(TestEnv.Eventually(() => engine.OperationsToDo.Count == 0 && d.ViewModelOneInstance.STATO_ALIM.ValueDouble == 3));
        }

        [Fact]
        public void WrongChecksumOrSilentUnitEndsDisconnected()
        {
            sim.CorruptChecksum = true;
            Assert.False(engine.Connetti(Port));
            Assert.Equal(EnumWorkingMode.OFF_LINE, d.ViewModelOneInstance.ApplicationStatus.SwWorkingMode);
            Assert.False(engine.PortOpen());

            sim.CorruptChecksum = false;
            Assert.True(engine.Connetti(Port));
            // A unit that stops answering after connecting is detected later, again ending offline
            // with the port closed.
            sim.Silent = true;
            Assert.True(TestEnv.Eventually(() => d.ViewModelOneInstance.ApplicationStatus.SwWorkingMode == EnumWorkingMode.OFF_LINE));
            Assert.False(engine.PortOpen());
        }

        [Fact]
        public void LostLinkEndsDisconnectedWithTheReasonAndTheProgramGoesOn()
        {
            Assert.True(engine.Connetti(Port));

            sim.Stop();

            Assert.True(TestEnv.Eventually(() => !engine.PortOpen()));
            Assert.Equal(EnumWorkingMode.OFF_LINE, d.ViewModelOneInstance.ApplicationStatus.SwWorkingMode);
            // A lost link shows the same status text, translation txt_004, as a stop requested
            // with ComunicationStop.
            Assert.Equal(d.GetTranslation("txt_004"), d.ViewModelOneInstance.ApplicationStatus.ConnectionStatusString);
        }

        [Fact]
        public void ALogFileHeldElsewhereLeavesTheLinkWorking()
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(d.Folders.FileLog));
            // The log directory is created first so the FileStream can open; FileShare.None then
            // denies every other opener, and connecting must still succeed while the log cannot be
            // written.
            using (new System.IO.FileStream(d.Folders.FileLog, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.None))
                Assert.True(engine.Connetti(Port));
        }

        [Fact]
        public void NoUnitGivesTheOfflineMode()
        {
            sim.Stop();

            Assert.False(engine.Connetti(Port));
            Assert.Equal(EnumWorkingMode.OFF_LINE, d.ViewModelOneInstance.ApplicationStatus.SwWorkingMode);
        }

        [Fact]
        public void TwoQuickWritesToOneMessageBothReachTheUnitAndLiveValuesAreNotPushedBack()
        {
            Assert.True(engine.Connetti(Port));
            // OBD_NUM_ECU is changed on the unit after connecting, so the program's copy is stale;
            // after the two writes the unit must still hold 2, showing that the stale value was
            // not sent back.
            sim.SetValue("OBD_NUM_ECU", 2);

            d.ViewModelOneInstance.GetParametroByName("OBD_OBIETTIVO").UpdateValue(40);
            d.ViewModelOneInstance.GetParametroByName("OBD_MASK").UpdateValue(1);

            Assert.True(TestEnv.Eventually(() => engine.OperationsToDo.Count == 0));
            Assert.Equal(40, Convert.ToInt32(sim.GetValue("OBD_OBIETTIVO")));
            Assert.Equal(1, Convert.ToInt32(sim.GetValue("OBD_MASK")));
            Assert.Equal(2, Convert.ToInt32(sim.GetValue("OBD_NUM_ECU")));
        }

        [Fact]
        public void StopDuringAConnectionEndsIt()
        {
            // Slows each answer so the connection is still in progress when the stop arrives.
            sim.Delay = 20;
            // Starts as true so the later assertion fails unless Connetti itself returned false.
            bool connected = true;
            Thread t = new Thread(() => connected = engine.Connetti(Port));
            t.Start();
            Assert.True(TestEnv.Eventually(() => sim.Answered > 3));

            engine.ComunicationStop(true);

            Assert.True(t.Join(10000));
            Assert.False(connected);
            Assert.Equal(EnumWorkingMode.OFF_LINE, d.ViewModelOneInstance.ApplicationStatus.SwWorkingMode);
            Assert.False(engine.PortOpen());
        }

        [Fact]
        public void ComunicationStopClosesTheLink()
        {
            Assert.True(engine.Connetti(Port));

            engine.ComunicationStop(true);

            Assert.Equal(EnumWorkingMode.OFF_LINE, d.ViewModelOneInstance.ApplicationStatus.SwWorkingMode);
            Assert.Equal(d.GetTranslation("txt_004"), d.ViewModelOneInstance.ApplicationStatus.ConnectionStatusString);
            Assert.False(engine.PortOpen());
            d.Plist.Add("STATO_COM", 2);
            // With the link closed, executing the list with these flags still sets the model's
            // value.
            d.Plist.Execute(false, false, true);
            Assert.Equal((byte)2, d.ViewModelOneInstance.STATO_COM.Value);
        }
    
        [Fact]
        public void TheKitIsReadFromTheUnitsConfiguration()
        {
            // With CONFIG_ECU at 9 no kit is found; after the value changes to 0 and the message
            // is read again, kit KIT01 version 1.0 is reported.
            sim.SetValue("CONFIG_ECU", 9);
            Assert.True(engine.Connetti(Port));
            Assert.Null(d.ViewModelOneInstance.FirmManager.KitCodKit);

            sim.SetValue("CONFIG_ECU", 0);
            engine.RichiestaAggiornamentoMessaggio(d.ViewModelOneInstance.CONFIG_ECU.CodMessage, true);

            Assert.Equal("KIT01", d.ViewModelOneInstance.FirmManager.KitCodKit);
            Assert.Equal("1.0", d.ViewModelOneInstance.FirmManager.KitVersion);
        }

        [Fact]
        public void ServiceCountAndLevelSensorResetsWriteTheProgramsValuesAgain()
        {
            Assert.True(engine.Connetti(Port));
            // Polling is stopped so that reads cannot copy the unit's new values into the program
            // before the writes run.
            engine.StopPollingProcess(true);
            object service = d.ViewModelOneInstance.SOL_ORESERVICE_EX.Value;
            ParametroEx level = d.ViewModelOneInstance.GetParametroEXByName("TIPOSENSLEVEL_EX");
            sim.SetValue("SOL_ORESERVICE", 77);
            sim.SetValue("TIPO_SENS_LEVEL", 3);

            // Writing the same value again, through UpdateSameValue or SetValore with the current
            // value, still sends it, so the unit gets the program's values back over the 77 and 3
            // set on it.
            d.ViewModelOneInstance.SOL_ORESERVICE_EX.UpdateSameValue();
            level.SetValore(level.Value);

            Assert.True(TestEnv.Eventually(() => engine.OperationsToDo.Count == 0));
            Assert.Equal(Convert.ToInt32(service), Convert.ToInt32(sim.GetValue("SOL_ORESERVICE")));
            Assert.Equal(Convert.ToInt32(level.Value), Convert.ToInt32(sim.GetValue("TIPO_SENS_LEVEL")));
        }

        [Fact]
        public void DemoModeWorksOnTheDefaultsWithoutAUnit()
        {
            engine.GoDemo(string.Empty);

            Assert.Equal(EnumWorkingMode.DEMO, d.ViewModelOneInstance.ApplicationStatus.SwWorkingMode);
            Assert.False(engine.PortOpen());
            // In demo mode no port is opened and N_CIL holds its parameter default as a byte.
            Assert.Equal(Convert.ToByte(d.GetMessageParameter("N_CIL").Parameter.Default), d.ViewModelOneInstance.N_CIL.Value);
        }
    }
}
