/*
 * Builds a list of products from a dynamic payload whose Products member is a JSON array, then
 * answers lookups on it. The constructor wraps each array element in a Product and skips any
 * element whose reading or construction throws. The lookups pick a product by component visibility
 * and priority, or by application id.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using talnenia.Common;
using talnenia.EntitlementDefinitions.Entitlements;
using System.Runtime.CompilerServices;

namespace talnenia.Controller
{
    public class Products : List<Product>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Products() : base()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Products(object rawData) : base()
        {
            // A null rawData, or a Products value that is not a JArray, leaves the list empty.
            if (((dynamic)rawData)?.Products is JArray)
            {
                foreach (var i in ((dynamic)rawData).Products)
                {
                    // Any exception, such as a failed cast of IsSNValid or a throw from the
                    // Product constructor, drops only that element; later elements are still
                    // added.
                    try
                    {
                        string applicationId = string.Empty;
                        DateTime snExpiration = DateTime.MaxValue;
                        bool isSnValid = false;
                        if (i.ApplicationId is JToken)
                        {
                            applicationId = (string)i.ApplicationId;
                        }
                        if (i.IsSNValid is JToken)
                        {
                            isSnValid = (bool)i.IsSNValid;
                        }
                        if (i.InternalEGSubscriptionExpirationDate is JToken)
                        {
                            snExpiration = (DateTime)i.InternalEGSubscriptionExpirationDate;
                        }
                        Add(new Product(i));
                    }
                    catch
                    {
                    }
                }
            }
        }


        /// <summary>
        /// The product of highest priority in which the component is not hidden; the first product when there is none.
        /// </summary>
        public Product GetProductForComponent(EntitlementFeatureType component)
        {
            Product best = null;
            foreach (Product product in this)
            {
                // The strict comparison keeps the earliest product among equal priorities: for
                // visible priorities 2, 5, 5, the second product wins.
                if (product.GetFeatureValue<ComponentState>(component) != ComponentState.Hidden && (best == null || product.Priority > best.Priority))
                    best = product;
            }
            // When every product hides the component, the first product is returned; on an empty
            // list this[0] throws.
            return best ?? this[0];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Product GetProduct(string AppID)
        {
            // Returns the first product whose id matches ignoring case, or null when none does.
            return this.Find(s => s.ApplicationId.Equals(AppID, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
