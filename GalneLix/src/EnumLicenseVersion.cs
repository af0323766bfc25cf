/*
 * Versions of the licence code (its first byte); each is decrypted its own way (VerifyLicense).
 */
namespace GalneLix
{
    public enum EnumLicenseVersion
    {
        V1 = 1,
        V2 = 2
    }
}
