using System;
using Microsoft.Practices.Prism.Events;
using PrivacyCore.Models.Enum;
using SM.PrivacyGuardian.ViewModels;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions.Entitlements;
using talnenia.Resources.Resources;
using talnenia.SDKModels;
using Xunit;

namespace SystemMechanic.Tests.PrivacyGuardian
{
    /// <summary>
    /// The Privacy Guardian view models over the privacy engine stand-in (one engine for the process) and the user store.
    /// Privacy Guardian is not entitled here (the licence server refuses): the product list holds the PG product without
    /// any feature.
    /// </summary>
    [Collection("SMCommon")]
    public class PrivacyGuardianTests
    {
        private readonly EventAggregator eventAggregator = new EventAggregator();

        public PrivacyGuardianTests()
        {
            CommonTestFolder.NewEngineFolder();
            EntitlementController.Products = new Products { EntitlementControllerTests.MakeProduct(ApplicationConstants.PG_ApplicationId.ToString()) };
            EntitlementController.PrivacyGuardian = new Component(EntitlementFeatureType.PG);
        }

        [Fact]
        public void DashboardShowsTheEngineState()
        {
            PGEngine engine = PGEngine.Instance;
            engine.AddBrowser(Browsers.Opera, "a.example", "b.example");
            engine.ActivateFilter = true;
            engine.DeleteTrackingRecords(0);
            engine.TrackerDetected(DateTime.Now);
            engine.TrackerDetected(DateTime.Now);
            foreach (var browser in engine.BrowsersDetails)
            {
                engine.TurnBrowserProtection(browser.Browser, browser.Browser != Browsers.Opera);
                engine.EnableScheduleClearPerBrowser(browser.Browser, false);
            }
            foreach (string site in engine.GetCookiesWhitelist())
            {
                engine.DeleteCookieFromWhitelist(site);
            }
            engine.AddCookieToWhitelist("kept.example");
            var dashboard = new PGDashboardViewModel(eventAggregator);

            // the reports screen fills the figures as it opens
            dashboard.NavToPrivacyGuardianReportsScreenCommand.Execute(null);

            Assert.Equal("1", dashboard.UnprotectedBrowsersCountTxt);
            Assert.Equal("1", dashboard.CookiesWhitelistCountTxt);
            Assert.Equal(engine.GetAllBrowserCookiesCount().ToString(), dashboard.TotalCookiesCount);
            Assert.Equal("2", dashboard.TotalAttemptsBlockedCount);
            Assert.True(dashboard.TrackingDetection);
            // 50, less 10 for the unprotected browser, 50 for the filter, less 1 for the whitelisted site, less 25 unscheduled
            Assert.Equal(string.Format(Resources.Estimated_privacy_score, 64), dashboard.EstimatedPrivacyScore);

            dashboard.ClearTrackingCommand.Execute(null);
            Assert.True(dashboard.NoTrackingBlocked);
            Assert.Equal("0", dashboard.TotalAttemptsBlockedCount);
        }

        [Fact]
        public void ClearingABrowserRemovesItsCookiesAndRecordsAHistoryRow()
        {
            PGEngine.Instance.AddBrowser(Browsers.Chrome, "ads.example", "shop.example");
            var tracks = new PGTracksViewModel(eventAggregator);

            tracks.ClearChromeCommand.Execute(null);

            Assert.False(tracks.IsAttentionDialogVisible);
            Assert.Equal(0, PGEngine.Instance.GetBrowserCookiesCount(Browsers.Chrome));
            UserDBController.Instance.PrepareHistory();
            HistoryColumns row = Assert.Single(UserDBController.Instance.HistoryTable.Data, h => h.ToolID == "570");
            Assert.True(int.Parse(row.ItemsCount) >= 2);

            // the dashboard lists it among the cookies removed, until they are cleared
            var dashboard = new PGDashboardViewModel(eventAggregator);
            dashboard.NavToPrivacyGuardianReportsScreenCommand.Execute(null);
            Assert.Contains(dashboard.RemovedCookies, c => c.ItemsCount == row.ItemsCount);
            dashboard.ClearCookiesRemovedCommand.Execute(null);
            Assert.True(dashboard.NoCookiesRemovedChanges);
        }

        [Fact]
        public void WhitelistAddsTypedAndPopularSitesAndRemovesThem()
        {
            var tracks = new PGTracksViewModel(eventAggregator);
            // as the view loads them
            tracks.PopularWebsites = new WebsiteList();
            tracks.PopularWebsites.InitPopularWebsites();
            tracks.Websites = new WebsiteList();

            tracks.CustomWebsiteName = "bank.example";
            tracks.PopularWebsites.FindWebsite("wikipedia.org").Selected = true;
            tracks.AddToWhitelistCommand.Execute(null);

            Assert.Contains("bank.example", PGEngine.Instance.GetCookiesWhitelist());
            Assert.Contains("wikipedia.org", PGEngine.Instance.GetCookiesWhitelist());
            Assert.False(tracks.PopularWebsites.FindWebsite("wikipedia.org").IsEnabled);

            tracks.RemoveFromWhitelistCommand.Execute("wikipedia.org");
            tracks.RemoveFromWhitelistCommand.Execute("bank.example");

            Assert.DoesNotContain("wikipedia.org", PGEngine.Instance.GetCookiesWhitelist());
            Assert.DoesNotContain("bank.example", PGEngine.Instance.GetCookiesWhitelist());
            Assert.Empty(tracks.Websites);
            Assert.True(tracks.PopularWebsites.FindWebsite("wikipedia.org").IsEnabled);
        }
    }
}
