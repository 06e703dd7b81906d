using talnenia.Controller;
using Resources = talnenia.Resources.Resources.Resources;

namespace SystemMechanic.Dashboard.AppViewModel
{
    /// <summary>
    /// The banner on a product button: the product's licence state (trial, free, expired), or a text of its own.
    /// </summary>
    public class TrialBanner
    {
        public TrialBanner(ComponentState state)
        {
            switch (state)
            {
                case ComponentState.Trial:
                    Text = Resources.Product_TrialVersion;
                    break;
                case ComponentState.Free:
                case ComponentState.Available:
                    Text = Resources.FreeProduct;
                    break;
                case ComponentState.Expired:
                case ComponentState.PAST_DUE:
                    Text = Resources.Expired;
                    break;
                default:
                    Text = string.Empty;
                    break;
            }
            IsVisible = !string.IsNullOrEmpty(Text);
        }

        public TrialBanner(string text, bool isVisible)
        {
            Text = text;
            IsVisible = isVisible;
        }

        public string Text { get; private set; }

        public bool IsVisible { get; private set; }
    }
}
