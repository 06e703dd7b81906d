/*
 * One entitlement feature paired with its value, built either directly or from a wire-form
 * EntitlementValue whose string key is parsed into EntitlementFeatureType. Key and Data alias
 * FeatureID and Value and are marked JsonIgnore, so each property is written to JSON only once.
 * The class also serves as its own IEqualityComparer, matching entitlements on feature and value.
 */
using System;
using System.Collections.Generic;

namespace talnenia.EntitlementDefinitions.Entitlements
{
    public class Entitlement : IEqualityComparer<Entitlement>
    {
        public Entitlement()
        {

        }

        public Entitlement(EntitlementValue entitlementValue)
        {
            EntitlementFeatureType entitlementType;
            // Enum.TryParse accepts a member name or its numeric text, so a key of "3" written by
            // EntitlementValue(int, object) parses back; if parsing fails, FeatureID stays at its
            // default and Value stays null.
            if (Enum.TryParse<EntitlementFeatureType>(entitlementValue.Key, out entitlementType))
            {
                FeatureID = entitlementType;
                Value = entitlementValue.Data;
            }
        }

        public EntitlementFeatureType FeatureID { get; set; }
        public object Value { get; set; }

        // The names the controller's entitlement list uses.
        [Newtonsoft.Json.JsonIgnore]
        public EntitlementFeatureType Key { get => FeatureID; set => FeatureID = value; }

        [Newtonsoft.Json.JsonIgnore]
        public object Data { get => Value; set => Value = value; }

        public int GetHashCode(Entitlement obj)
        {
            // Hashes by feature alone, so entitlements that share a feature but differ in value
            // fall into the same bucket, and Equals then tells them apart.
            return (int)obj.FeatureID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public int GetHashCode(object obj)
        {
            return GetHashCode(obj as Entitlement);
        }

        public override bool Equals(object other)
        {
            return Equals(other as Entitlement);
        }

        public bool Equals(Entitlement other)
        {
            if (other == null)
            {
                return false;
            }
            bool featureIDRet = this.FeatureID == other.FeatureID;
            // object.Equals handles null on either side and compares boxed values by value, so two
            // boxed ints equal to 5 match.
            return featureIDRet && object.Equals(this.Value, other.Value);
        }

        public bool Equals(Entitlement x, Entitlement y)
        {
            return x.Equals(y);
        }
    }
}
