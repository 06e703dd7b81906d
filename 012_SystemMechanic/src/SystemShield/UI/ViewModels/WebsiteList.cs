namespace SM.PrivacyGuardian.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using SMCommon;

    /// <summary>
    /// A website of the cookie whitelist dialog: the popular sites to pick from, or a site on the whitelist.
    /// </summary>
    public class WebsiteItem : BindableBase
    {
        private string name;
        private bool selected;
        private bool isEnabled = true;

        public WebsiteItem(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.SetProperty(ref this.name, value, "Name");
            }
        }

        public virtual bool Selected
        {
            get
            {
                return this.selected;
            }

            set
            {
                this.SetProperty(ref this.selected, value, "Selected");
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                this.SetProperty(ref this.isEnabled, value, "IsEnabled");
            }
        }
    }

    /// <summary>
    /// The "all" entry of the popular sites: selecting it selects every site of its list.
    /// </summary>
    public class WebsiteItemAll : WebsiteItem
    {
        private readonly WebsiteList websites;

        public WebsiteItemAll(string name, WebsiteList websites)
            : base(name)
        {
            this.websites = websites;
        }

        public override bool Selected
        {
            get
            {
                return base.Selected;
            }

            set
            {
                base.Selected = value;
                if (value)
                {
                    foreach (var site in this.websites.Where(s => s != this))
                    {
                        site.Selected = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The websites of the cookie whitelist (names compared without case).
    /// </summary>
    public class WebsiteList : ObservableCollection<WebsiteItem>
    {
        private static readonly string[] PopularWebsiteNames =
        {
            "google.com", "youtube.com", "facebook.com", "amazon.com", "wikipedia.org", "yahoo.com",
            "twitter.com", "instagram.com", "linkedin.com", "ebay.com", "microsoft.com", "netflix.com"
        };

        /// <summary>
        /// The popular sites, after an "all" entry.
        /// </summary>
        public void InitPopularWebsites()
        {
            this.Clear();
            this.Add(new WebsiteItemAll("All", this));
            foreach (var name in PopularWebsiteNames)
            {
                this.Add(new WebsiteItem(name));
            }
        }

        public WebsiteItem FindWebsite(string name)
        {
            return this.FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public bool ContainsWebsite(string name)
        {
            return this.FindWebsite(name) != null;
        }

        public void AddWebsite(string name)
        {
            if (!this.ContainsWebsite(name))
            {
                this.Add(new WebsiteItem(name));
            }
        }

        public void RemoveWebsite(string name)
        {
            WebsiteItem item = this.FindWebsite(name);
            if (item != null)
            {
                this.Remove(item);
            }
        }

        /// <summary>
        /// Makes the "all" entry selectable (enable) or not; enabled, it is no longer selected.
        /// </summary>
        public void EnableAllItem(bool enable)
        {
            foreach (var item in this.OfType<WebsiteItemAll>())
            {
                item.IsEnabled = enable;
                if (enable)
                {
                    item.Selected = false;
                }
            }
        }
    }
}
