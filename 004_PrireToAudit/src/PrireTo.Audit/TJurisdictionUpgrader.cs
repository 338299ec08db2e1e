/*
 * Both methods return at once, ignoring their arguments and changing no state.
 */
namespace PrireTo.Audit
{
    class TJurisdictionUpgrader
    {
        public void SetMasterJurisdictions(TJurisdictions jurisdictions)
        {
        }

        public void UpgradeFrom(string fileToUpgrade, string fromVersion)
        {
        }
    }
}
