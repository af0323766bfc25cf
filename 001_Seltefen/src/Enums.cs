/*
 * Enumerations and constants of the library, named as the program uses them.
 */
namespace Seltefen
{
    public static class AdministratorEnum
    {
        /// <summary>Distribution code of the rows that apply to every distribution.</summary>
        public const string Distribution = "ADMIN";
    }
}
