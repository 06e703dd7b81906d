using System;
using System.IO;
using BackEnd;
using Newtonsoft.Json.Linq;
using talnenia.Common;
using talnenia.Controller;
using talnenia.EntitlementDefinitions.Entitlements;
using Xunit;

namespace SystemMechanic.Tests.Common
{
    [Collection("SMCommon")]
    public class EntitlementControllerTests : IDisposable
    {
        private readonly string appList;
        private readonly BackEndServer server;

        public EntitlementControllerTests()
        {
            appList = Path.Combine(CommonTestFolder.AppData, ControllerConstants.AppDatabaseName);
            File.Delete(appList);
            server = new BackEndServer(Path.Combine(CommonTestFolder.AppData, "backend"));
            talnenia.Controller.Properties.Settings.Default.EntitlementsUrl = server.Start() + "__svc/EntitlementService";
        }

        public void Dispose()
        {
            server.Dispose();
            EntitlementController.ActiveProduct = null;
            File.Delete(appList);
        }

        internal static Product MakeProduct(string applicationId, params object[] featureValues)
        {
            JArray entitlements = new JArray();
            for (int i = 0; i < featureValues.Length; i += 2)
            {
                entitlements.Add(new JObject { ["FeatureID"] = (int)featureValues[i], ["Value"] = JToken.FromObject(featureValues[i + 1]) });
            }
            return new Product(JObject.FromObject(new
            {
                Id = "PID-1",
                ApplicationId = applicationId,
                ECommId = "ECOM-1",
                IsSnValid = false,
                SerialNumber = "",
                Name = "System Mechanic",
                Entitlements = entitlements
            }));
        }

        [Fact]
        public void InitializeWithRefusingServerAndNoCacheStaysBehindTheCheck()
        {
            Assert.False(EntitlementController.Initialize(true));
            Assert.Empty(EntitlementController.Products);
            Assert.Equal(0, (int)EntitlementController.LicenseState);
        }

        [Fact]
        public void RefusedValidationKeepsTheProductsAndExpiresOfflineTrial()
        {
            // behind the licence check: the product it leaves in memory
            Product product = MakeProduct(ApplicationConstants.SMUD_ApplicationId, EntitlementFeatureType.LicenseState, (int)LicenseState.Trial);
            EntitlementController.Products = new Products { product };
            EntitlementController.ActiveProduct = product;

            EntitlementController.ValidateLicense();

            Assert.Single(EntitlementController.Products);
            Assert.Equal((int)EntitlementErrorCode.EmptyResponse, EntitlementController.Products[0].LastError);
            Assert.True(EntitlementController.OfflineTrialExpired);
        }
    }
}
