/*
 * Entity Framework entity saying a function belongs to a distribution. The distribution, function
 * and firmware codes form the composite key in that order, each with a virtual navigation property
 * for loading the related record, and an optional visualization code links a screen view.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace Seltefen.Models
{
    public class DistributionFunction
    {
        [Key, Column(Order = 0), Required, Display(Name = "Codice Distribuzione"), ForeignKey("Distribution")]
        public string CodDistribution { get; set; }

        public virtual Distribution Distribution { get; set; }

        [Key, Column(Order = 1), Required, Display(Name = "Codice Funzionalità")]
        public string CodFunction { get; set; }

        public virtual Function Function { get; set; }

        [Key, Column(Order = 2), Required, Display(Name = "Primo Firmware da cui è disponibile")]
        public string CodFirmware { get; set; }

        public virtual Firmware Firmware { get; set; }

        [Display(Name = "Codice Visualizzazione"), ForeignKey("Visualization")]
        public string CodVisualization { get; set; }

        public virtual Visualization Visualization { get; set; }

        #region Elementi non nel DB

        /// <summary>
        /// UI edit flag that is neither stored nor serialized.
        /// </summary>
        [NotMapped, XmlIgnore]
        public bool IsEditing { get; set; }

        #endregion
    }
}
