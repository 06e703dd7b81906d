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

        public string Key { get; set; }
        public object Data { get; set; }
    }
}
