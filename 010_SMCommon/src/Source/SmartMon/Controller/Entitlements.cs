/*
 * Keeps a list of entitlements that can be read or upserted by feature key, and can be built from
 * a JSON array of objects with FeatureID and Value fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using talnenia.EntitlementDefinitions.Entitlements;
using Newtonsoft.Json.Linq;

namespace talnenia.Controller
{
    public class Entitlements : List<Entitlement>
    {
        public Entitlement this[EntitlementFeatureType feature]
        {
            get
            {
                // A linear search returns the first match, and a missing feature yields null.
                foreach (var entitlement in this)
                    if (entitlement.Key == feature)
                        return entitlement;

                return null;
            }
            set
            {
                foreach (var entitlement in this)
                    if (entitlement.Key == feature)
                    {
                        // An existing entry keeps its object and only takes the new Data, so no
                        // duplicate is added.
                        entitlement.Data = value.Data;
                        return;
                    }

                Add(value);
            }
        }

        public Entitlements()
            : base()
        { }

        public Entitlements(object rawData)
        {
            if (rawData is JArray)
            {
                foreach (var entitlementArray in (IEnumerable) rawData)
                {
                    object data = null;

                    try
                    {
                        // Value is tried as a boolean, then as a 32-bit integer, and otherwise
                        // kept as a string; "true" becomes a bool and "42" an int.
                        data = Convert.ToBoolean((string) ((JValue) ((JToken) entitlementArray)["Value"]));
                    }
                    catch
                    {
                        try
                        {
                            data = Convert.ToInt32((string) ((JValue) ((JToken) entitlementArray)["Value"]));
                        }
                        catch
                        {
                            data = (string) ((JValue) ((JToken) entitlementArray)["Value"]);
                        }
                    }

                    // FeatureID is cast straight to the enum, so numbers that no member defines
                    // still pass through.
                    var entitlementValue = new EntitlementValue((EntitlementFeatureType) (int)
                                                                    ((JValue) ((JToken) entitlementArray)["FeatureID"]), data);
                    Add(new Entitlement(entitlementValue));
                }
            }
        }
    }
}
