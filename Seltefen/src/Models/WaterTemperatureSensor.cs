/*
 * Subtype of TemperatureSensor with no members of its own, excluded from the database mapping.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Seltefen.Models
{
    [NotMapped]
    public class WaterTemperatureSensor : TemperatureSensor
    {
    }
}
