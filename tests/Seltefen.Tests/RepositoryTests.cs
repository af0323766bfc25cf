using System;
using System.Linq;
using Seltefen.Models;
using Seltefen.Repo;
using Xunit;

namespace Seltefen.Tests
{
    public class RepositoryTests
    {
        private static readonly DataRepositoryFile Rep = new DataRepositoryFile();

        [Fact]
        public void DistributionComesWithUnlockCodesAndSensors()
        {
            Distribution d = Rep.GetDistributionByID("any");

            Assert.Equal("GEN26", d.CodDistribution);
            Assert.True(d.EnableLicense);
            Assert.False(d.HasLicenselessLevel);
            Assert.True(d.ExpireDate > new DateTime(2026, 1, 1));
            Assert.Equal("#4826#", d.UnlockCodesExpert);
            Assert.Equal("#9137#", d.UnlockCodesSuperExpert);
            Assert.Equal(32, d.LicenseKeyBase.Length);
            Assert.IsType<GasTemperatureSensor>(Assert.Single(d.GasTemperatureSensors));
            Assert.Equal(4700, Assert.IsType<WaterTemperatureSensor>(Assert.Single(d.WaterTemperatureSensors)).Reference);
        }

        [Fact]
        public void FirmwareComesWithHardwareSupersetAndMessages()
        {
            Firmware f = Rep.GetAllFirmwares().Single();

            Assert.True(f.CodFirmware.Length >= 96);
            Assert.Equal(4, f.Hardware.NCil);
            Assert.True(f.Hardware.OBD);
            Assert.Equal(3, f.Superset.nErrTout);
            Assert.Contains(f.FirmwaresMessages, x => x.CodMessage == "CMD_READ_VERS");
            Assert.Contains(Rep.GetAllHardwares().Single().Firmwares, x => x.CodFirmware == f.CodFirmware);
            Assert.Equal("STD4CIL", Rep.GetAllMasking().Single(x => x.HardwareId == f.HardwareId).TextCode);
        }

        [Fact]
        public void MessageComesWithCommandsParametersAndArguments()
        {
            Message m = Rep.GetMessageByID("MSG_STATO");

            Assert.Equal("20", m.CommandRead.CommandCode);
            Assert.Equal("21", m.CommandWrite.CommandCode);
            Assert.Equal(new[] { "P0001", "P0002" }, m.MessageParameters.OrderBy(x => x.Position).Select(x => x.CodParameter));
            Assert.Equal(new[] { "STATO_COM", "STATO_ALIM" }, Rep.GetAllMessageParametersByMessageID("MSG_STATO").OrderBy(x => x.Position).Select(x => x.Parameter.Name));
            Assert.Equal("01", Assert.Single(m.MessageArguments).Argument.EsaCode);
            Assert.Equal(200, m.Interval);
            Assert.Equal("10", Rep.GetMessageByID("CMD_READ_VERS").CommandRead.CommandCode);
        }

        [Fact]
        public void EmptyCodeGivesEveryRowAndUnknownCodeNothing()
        {
            Assert.Equal(2, Rep.GetAllTranslations(string.Empty).Select(x => x.CodDictionar).Distinct().Count());
            Assert.Empty(Rep.GetAllTranslations("XX"));
            Assert.Equal("Annulla", Rep.GetAllTranslations("IT").Single(x => x.CodTranslation == "btn_cancel").Text);
            Assert.Null(Rep.GetFirmwareByID("000"));
            Assert.Contains(Rep.GetAllMessages(), x => x.CodMessage == "MSG_STATO");
        }
    }
}
