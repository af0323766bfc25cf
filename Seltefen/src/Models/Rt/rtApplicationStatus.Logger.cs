/*
 * The recording loaded in the scope: its file and the name shown for it.
 */
namespace Seltefen.Models.Rt
{
    public partial class rtApplicationStatus
    {
        public string LoggerPath { get; set; }

        public string LoggerLabel { get; set; }
    }
}
