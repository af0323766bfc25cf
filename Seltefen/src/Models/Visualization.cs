/*
 * Entity Framework entity for a named screen view keyed by its code, with a description, a
 * creation date and a stored screenshot; the uploaded file and the edit flag exist only in memory
 * and are never stored or serialized.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;
using System.Xml.Serialization;

namespace Seltefen.Models
{
    public class Visualization
    {
        [Key, Required, Display(Name = "Codice Visualizzazione - Nome esteso della visualizzazione")]
        public string CodVisualization { get; set; }

        [Display(Name = "Nome")]
        public string Name { get; set; }

        [Display(Name = "Descrizione")]
        public string Description { get; set; }

        [Display(Name = "Data Creazione")]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Kept in the database but left out of XML, because XmlIgnore applies, so exports carry no
        /// image bytes.
        /// </summary>
        [Display(Name = "Screenshot della schermata"), XmlElement(IsNullable = true), XmlIgnore]
        public byte[] ScreenShot { get; set; }

        #region Elementi SQL
        [NotMapped, XmlIgnore, Display(Name = "File del Logo (meglio se .png)")]
        public HttpPostedFileBase ScreenShotFile { get; set; }

        [NotMapped, XmlIgnore]
        public bool IsEditing { get; set; }
        #endregion
    }
}
