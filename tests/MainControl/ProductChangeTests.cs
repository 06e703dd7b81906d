using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using SM.SystemMechanic;
using SMCommon;
using SystemMechanic.Tests.Common;
using talnenia.Common;
using talnenia.Controller;
using talnenia.EntitlementDefinitions.Entitlements;
using talnenia.Infrastructure;
using vsecapi;
using Xunit;

namespace SystemMechanic.Tests.MainControl
{
    [Collection("SMCommon")]
    public class ProductChangeTests : IDisposable
    {
        private readonly Products products = EntitlementController.Products;
        private readonly Component systemShield = EntitlementController.SystemShield;
        private readonly string appLocation = SMConstants.AppLocation;

        public void Dispose()
        {
            EntitlementController.Products = products;
            EntitlementController.SystemShield = systemShield;
            VSEEngine.Folder = null;
            SMConstants.AppLocation = appLocation;
        }

        [Fact]
        public void ARevalidationOfTheSameProductLeavesProtectionAsTheUserSetIt()
        {
            string engines = CommonTestFolder.NewEngineFolder();
            VSEEngine.Folder = Path.Combine(engines, "vsecapi");
            // no programs beside it: the tray that switching protection starts is not run here
            SMConstants.AppLocation = Path.Combine(engines, "programs");
            VSEEngine.Install("2024.1");
            EntitlementController.Products = new Products
            {
                EntitlementControllerTests.MakeProduct(ApplicationConstants.SMUD_ApplicationId, EntitlementFeatureType.SS, (int)ComponentState.Full)
            };
            EntitlementController.SystemShield = new Component(EntitlementFeatureType.SS);
            // the shell's main view model; its constructor needs the WPF window factory. What EntitlementUpdatedEvent calls:
            var main = (MainUserControlViewModel)FormatterServices.GetUninitializedObject(typeof(MainUserControlViewModel));
            Action entitlementUpdated = () => typeof(MainUserControlViewModel).GetMethod("OnEntitlementUpdated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);

            // SystemShield is new to the program: protection goes on
            entitlementUpdated();
            Assert.True(SystemShieldUtil.IsRTPEnabled());
            SystemShieldUtil.EnableRTP(false);
            // the tray's Configure item validates the licence again
            entitlementUpdated();

            Assert.False(SystemShieldUtil.IsRTPEnabled());
        }
    }
}
