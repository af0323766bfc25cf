/*
 * Entity Framework entity for one translated text, keyed first by translation code and then by
 * dictionary code. Display attributes label the fields in forms, and the nullable description and
 * update date are written as nil in XML when absent.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace Seltefen.Models
{
    public class Translation
    {
        [Key, Column(Order = 0), Required, Display(Name = "Codice Traduzione")]
        public string CodTranslation { get; set; }


        [Key, Column(Order = 1), Required, Display(Name = "Codice Dizionario")]
        public string CodDictionar { get; set; }

        [Display(Name = "Descrizione"), XmlElement(IsNullable = true)]
        public string Description { get; set; }

        [Display(Name = "Traduzione")]
        public string Text { get; set; }

        [Display(Name = "Ultimo Aggiornamento"), XmlElement(IsNullable = true)]
        public DateTime? LastUpdate { get; set; }

        [Display(Name = "Tradotto")]
        public bool Done { get; set; }

        #region Elementi SQL

        /// <summary>
        /// UI edit flag that is neither stored nor serialized.
        /// </summary>
        [NotMapped, XmlIgnore]
        public bool IsEditing { get; set; }
        #endregion
    }
}
