using System;
using talnenia.Common;
using talnenia.Controller;
using talnenia.EntitlementDefinitions.Entitlements;
using Xunit;

namespace SystemMechanic.Tests.Common
{
    [Collection("SMCommon")]
    public class EntitlementRulesTests : IDisposable
    {
        public EntitlementRulesTests()
        {
            _ = CommonTestFolder.AppData;
        }

        public void Dispose()
        {
            EntitlementController.ActiveProduct = null;
        }

        [Theory]
        [InlineData(40, LicenseState.Trial, TrialReminderState.Off)]
        [InlineData(30, LicenseState.Trial, TrialReminderState.Orange)]
        [InlineData(7, LicenseState.Trial, TrialReminderState.Orange)]
        [InlineData(6, LicenseState.Trial, TrialReminderState.Red)]
        [InlineData(40, LicenseState.TrialHasPast, TrialReminderState.Expired)]
        public void TrialReminderThresholds(int trialDays, LicenseState state, TrialReminderState expected)
        {
            Utils.SaveTrialStartPeriod();
            Product product = EntitlementControllerTests.MakeProduct(ApplicationConstants.SMUD_ApplicationId, EntitlementFeatureType.LicenseState, (int)state);
            product.ExpirationDate = Utils.DateTimeNow.AddDays(trialDays).AddHours(1);
            EntitlementController.ActiveProduct = product;

            Assert.Equal(expected, EntitlementController.TrialReminder);
        }

        [Fact]
        public void FeatureValuesOfTheirTypeElseDefault()
        {
            EntitlementController.ActiveProduct = EntitlementControllerTests.MakeProduct(ApplicationConstants.SMUD_ApplicationId,
                EntitlementFeatureType.SendBugReport, true, EntitlementFeatureType.ToasterDisplaySeconds, 15,
                EntitlementFeatureType.SM3, (int)ComponentState.Full, EntitlementFeatureType.DefaultTheme, "Dark");

            Assert.True(EntitlementController.GetFeatureValue<bool>(EntitlementFeatureType.SendBugReport));
            Assert.Equal(15, EntitlementController.GetFeatureInt(EntitlementFeatureType.ToasterDisplaySeconds));
            Assert.Equal(ComponentState.Full, EntitlementController.GetFeatureValue<ComponentState>(EntitlementFeatureType.SM3));
            Assert.Equal("Dark", EntitlementController.GetFeature(EntitlementFeatureType.DefaultTheme));
            Assert.False(EntitlementController.GetFeatureValue<bool>(EntitlementFeatureType.ToasterDisplaySeconds));
            Assert.Equal(0, EntitlementController.GetFeatureInt(EntitlementFeatureType.EntitlementTimeToLive));
            Assert.Null(EntitlementController.GetFeature(EntitlementFeatureType.SMInstallerUrl));
        }

        [Fact]
        public void WithoutLicenseStateNothingIsTrialOrPaid()
        {
            EntitlementController.ActiveProduct = EntitlementControllerTests.MakeProduct(ApplicationConstants.SMUD_ApplicationId, EntitlementFeatureType.IsPaid, true);

            Assert.Equal(LicenseState.MissingOrDamaged, EntitlementController.LicenseState);
            Assert.False(EntitlementController.IsTrialState);
            Assert.False(EntitlementController.IsServiceExpired);
            Assert.False(EntitlementController.IsKeylessState);
            Assert.Equal(TrialReminderState.Off, EntitlementController.TrialReminder);
        }
    }
}
