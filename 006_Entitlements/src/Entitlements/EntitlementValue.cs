/*
 * Wire form of an entitlement: a string key and an untyped data value. Both typed constructors
 * store the key as numeric text, so an enum member whose value is 3 becomes "3".
 */
namespace talnenia.EntitlementDefinitions.Entitlements
{
    public class EntitlementValue
    {
        public EntitlementValue()
        {

        }

        public EntitlementValue(int key, object data)
        {
            Data = data;
            Key = key.ToString();
        }

        public EntitlementValue(EntitlementFeatureType key, object data) : this((int)key, data)
        {
        }

        public string Key { get; set; }
        public object Data { get; set; }
    }
}
