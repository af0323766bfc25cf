/*
 * The configuration database as the program sees it; DataRepositoryFile implements it over the
 * embedded data set.
 */
using System.Collections.Generic;
using System.Linq;
using Seltefen.Models;

namespace Seltefen.Interface
{
    /// <summary>
    /// Read-only queries over the configuration database. Most return IQueryable, so a caller can
    /// chain further LINQ filters before the rows are enumerated; the List and single-object
    /// methods hand back finished results.
    /// </summary>
    public interface IDataRepository
    {
        Distribution GetDistributionByID(string id);
        IQueryable<Dictionar> GetAllDictionars();
        IQueryable<Translation> GetAllTranslations(string codDictionar);
        IQueryable<Firmware> GetAllFirmwares();
        IQueryable<Masking> GetAllMasking();
        /// <summary>
        /// Methods that take codDistribution are scoped to one distribution.
        /// AdministratorEnum.Distribution ("ADMIN") is the code of rows that apply to every
        /// distribution.
        /// </summary>
        IQueryable<DistributionFunction> GetAllDistributionFunctions(string codDistribution);
        IQueryable<DistributionComponentUI> GetAllDistributionComponentUIs(string codDistribution);
        IQueryable<PressureSensor> GetAllPressureSensors();
        IQueryable<FirmwareMessage> GetFirmwareMessagesByFirmwareID(bool CreateObjectCollection, string id);
        Message GetMessageByID(string id);
        /// <summary>
        /// Like GetAllEnumParameterTypes, this returns a List, so the rows already exist when the
        /// call returns instead of being deferred like the IQueryable results.
        /// </summary>
        List<MessageParameter> GetAllMessageParametersByMessageID_LISTFull(string codMessage);
        IQueryable<Parameter> GetAllParameters();
        /// <summary>
        /// Maps, components (GetCompsByFirmwareID) and firmware messages are each fetched by a
        /// firmware id.
        /// </summary>
        IQueryable<Map> GetMapsByFirmwareID(string id);
        IQueryable<Argument> GetAllArguments();
        IQueryable<CompInfoBase> GetCompsByFirmwareID(string id);
        IQueryable<KitMap> GetAllKitMapsByKitID(string id);
        IQueryable<InjectorKitTuneProfile> GetAllInjectorKitTuneProfiles();
        TuneProfile GetTuneProfilesByCode(string code);
        IQueryable<PidParameter> GetAllPidParameters();
        PidParameterResult GetPidParameterResultsByCode(string code, int value);
        IQueryable<ParameterValue> GetAllParameterValues(string codDistribution);
        IQueryable<Measure> GetAllMeasures();
        IQueryable<ParameterDistributionMeasure> GetAllParameterDistributionMeasures();
        IQueryable<Superset> GetAllSupersets();
        IQueryable<Kit> GetAllKits();
        IQueryable<Injector> GetAllInjectorsByDistribution(string codDistribution);
        List<EnumParameterType> GetAllEnumParameterTypes();
    }
}
