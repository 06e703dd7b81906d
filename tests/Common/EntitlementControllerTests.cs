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
        public void AppListRoundTripKeepsProducts()
        {
            EntitlementController.Products = new Products
            {
                MakeProduct(ApplicationConstants.SMUD_ApplicationId, EntitlementFeatureType.LicenseState, (int)LicenseState.Trial,
                    EntitlementFeatureType.SM3, (int)ComponentState.Trial, EntitlementFeatureType.IsFree, true)
            };
            EntitlementController.SaveEntitlements();

            Assert.True(EntitlementController.Initialize());
            Product product = Assert.Single(EntitlementController.Products);
            Assert.Equal("PID-1", product.ProductId);
            Assert.Equal(ApplicationConstants.SMUD_ApplicationId, product.ApplicationId);
            Assert.Equal(LicenseState.Trial, product.LicenseState);
            Assert.Same(product, EntitlementController.ActiveProduct);
            Assert.Equal(ComponentState.Trial, EntitlementController.SystemMechanic.State);
            Assert.True(EntitlementController.IsFreeProduct);
        }

        [Fact]
        public void RefusedValidationKeepsCachedProductsAndExpiresOfflineTrial()
        {
            EntitlementController.Products = new Products
            {
                MakeProduct(ApplicationConstants.SMUD_ApplicationId, EntitlementFeatureType.LicenseState, (int)LicenseState.Trial)
            };
            EntitlementController.SaveEntitlements();
            Assert.True(EntitlementController.Initialize(true));

            EntitlementController.ValidateLicense();

            Assert.Single(EntitlementController.Products);
            Assert.Equal((int)EntitlementErrorCode.EmptyResponse, EntitlementController.Products[0].LastError);
            Assert.True(EntitlementController.OfflineTrialExpired);
        }

        [Fact]
        public void ActivationRefusedReturnsTheFailureCode()
        {
            string result = EntitlementController.Instance.CheckSerialNumber("1234-5678-9012", "user@example.com").Result;

            Assert.Equal(((int)EntitlementErrorCode.EmptyResponse).ToString(), result);
        }
    }
}
