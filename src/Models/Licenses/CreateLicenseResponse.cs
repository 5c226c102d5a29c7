/*
 * Carries the LicenseId returned after a license is created.
 */
namespace briberia.Models.Licenses
{
    public class CreateLicenseResponse
    {
        public int LicenseId { get; set; }
    }
}
