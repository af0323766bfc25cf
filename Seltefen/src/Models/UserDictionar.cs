/*
 * Entity Framework entity linking a user to a dictionary by a two-part key, with the user first;
 * the optional reference dictionary code is written as nil in XML when absent.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Xml.Serialization;

namespace Seltefen.Models
{
    public class UserDictionar
    {
        [Key, Column(Order = 0), Required, Display(Name = "Codice Utente")]
        public string UserID { get; set; }

        [Key, Column(Order = 1), Required, Display(Name = "Codice Dizionario")]
        public string CodDictionar { get; set; }

        [Display(Name = "Codice Dizionario di riferimento"), XmlElement(IsNullable = true)]
        public string CodDictionarReference { get; set; }
    }
}
