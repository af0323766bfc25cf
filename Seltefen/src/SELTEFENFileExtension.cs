/*
 * Extensions and dialog descriptions of the files the program saves: scope recordings (a zip), the
 * older recordings (the samples table alone, as XML), their CSV export and the RGB switch presets.
 */
namespace Seltefen
{
    public static class SELTEFENFileExtension
    {
        public const string LoggerExt = ".slog";
        public const string LoggerDesc = "Logger";
        public const string LoggerExtOld = ".xml";
        public const string LoggerDescOld = "Logger (XML)";
        public const string LoggerExportExt = ".csv";
        public const string LoggerExportDesc = "CSV";
        public const string GiottoCfgExt = ".gcfg";
    }
}
