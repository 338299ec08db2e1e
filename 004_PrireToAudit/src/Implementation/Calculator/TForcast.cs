/*
 * Pairs a current audit snapshot with a list of rest forecasts; the constructor creates both, so
 * neither starts null, and only the snapshot can be replaced.
 */
namespace PrireTo.Audit
{
    internal class TForcast
    {
        private TAuditSnapshot FCurrentSnapshot;
        private TObjectList FRestForcasts;

        public TForcast()
        {
            FCurrentSnapshot = new TAuditSnapshot();
            FRestForcasts = new TObjectList();
        }

        public TObjectList RestForcasts
        {
            get { return FRestForcasts; }
        }

        public TAuditSnapshot CurrentSnapshot
        {
            get { return FCurrentSnapshot; }
            set { FCurrentSnapshot = value; }
        }

    }
}
