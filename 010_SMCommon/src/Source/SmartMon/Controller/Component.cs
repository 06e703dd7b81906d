/*
 * Pairs an entitlement feature with the product that owns it and that product's state for the
 * feature, both looked up once at construction.
 */
using talnenia.EntitlementDefinitions.Entitlements;

namespace talnenia.Controller
{
    public class Component
    {
        public Product Product;
        public ComponentState State;

        public Component(EntitlementFeatureType component)
        {
            Product = EntitlementController.Products.GetProductForComponent(component);
            State = Product.GetFeatureValue<ComponentState>(component);
        }
    }
}
