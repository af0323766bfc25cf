/*
 * Reads the expiry date of the distribution in use from Dispaccio.Instance as a UTC calendar date,
 * and Environment compares the current UTC time against it on every access; Ver and Pravettoni
 * return constant values.
 */
using Seltefen;
using System;
    
namespace Seltefen.Priv
{
    public static class Execution
    {
        public static DateTime Scadenza
        {
            get
            {
                DateTime scad = DateTime.MinValue;

                _ = Dispaccio.Instance.DistributionInUse.ExpireDate;

                // MinValue means no date is set, so scad stays MinValue and Environment then
                // returns true.
                if(Dispaccio.Instance.DistributionInUse.ExpireDate != DateTime.MinValue)
                {
                    scad = Dispaccio.Instance.DistributionInUse.ExpireDate;
                }


                // SpecifyKind only relabels the value without shifting it, and Date drops the time
                // part, so the expiry counts from midnight.
                return DateTime.SpecifyKind(scad, DateTimeKind.Utc).Date;
            }
        }
        public static bool Environment
        {
            get
            {
                bool ret = true;

                // False only strictly before that midnight, and true from it onward.
                if (DateTime.UtcNow < Scadenza)
                    ret = false;

                return ret;
            }
        }

        public static bool Ver
        {
            get
            {
                return false;
            }
        }
        public static bool Pravettoni
        {
            get
            {
                return false;
            }
        }
    }
}
