/*
 * A disabled-jurisdiction list that keeps nothing. IsActive reports every name as active, and the
 * constructors, Add, Remove, Clear and the load and save methods do nothing.
 */
namespace PrireTo.Audit
{
    [TSerializeAsClass]
    class TStickyDisabledJurisdictionList
    {
        public TStickyDisabledJurisdictionList()
        {
        }

        public TStickyDisabledJurisdictionList(string name)
        {
        }

        public void Add(string jurisName)
        {
        }

        public void Clear()
        {
        }

        public bool IsActive(string jurisName)
        {
            return true;
        }

        public void LoadDisabledList()
        {
        }

        public void Remove(string jurisName)
        {
        }

        public void SaveDisabledList()
        {
        }
    }
}
