using System;
using System.IO;
using BackEnd;
using talnenia.Common;
using talnenia.Controller;
using talnenia.EntitlementDefinitions.Entitlements;
using Xunit;

namespace SystemMechanic.Tests.Common
{
    [Collection("SMCommon")]
    public class LoggingTests
    {
        [Fact]
        public void TelemetryRecordsAreWrittenToTheirFile()
        {
            _ = CommonTestFolder.AppData;
            TelemetryController.RecordTelemetryEvent(TelemetrySource.SystemMechanic, TelemetryEventTypes.UIEvent, "OverviewView");

            TelemetryController.FlushData();

            string file = Path.Combine(AppProperties.Instance.LogsFolder, ControllerConstants.TeleFileName);
            Assert.Contains("OverviewView", File.ReadAllText(file));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HighPriorityLogSendsABugReportOnlyWhenEntitled(bool sendBugReport)
        {
            using (BackEndServer server = new BackEndServer(Path.Combine(CommonTestFolder.AppData, "backend-" + sendBugReport)))
            {
                BackendConstants.BugReport_URL = server.Start() + "__svc/sbv/ProductBugReport.ashx";
                EntitlementController.ActiveProduct = EntitlementControllerTests.MakeProduct(ApplicationConstants.SMUD_ApplicationId,
                    EntitlementFeatureType.SendBugReport, sendBugReport);
                try
                {
                    Controller.Log("Repair failed", LogCategory.Exception, LogPriority.High);
                }
                finally
                {
                    EntitlementController.ActiveProduct = null;
                }

                string report = Path.Combine(server.UploadsPath, "ProductBugReport.ashx", "0001.txt");
                Assert.Equal(sendBugReport, File.Exists(report));
                if (sendBugReport)
                {
                    Assert.Contains("Repair failed", File.ReadAllText(report));
                }
            }
        }

        [Fact]
        public void HighPriorityExceptionSendsOneBugReport()
        {
            using (BackEndServer server = new BackEndServer(Path.Combine(CommonTestFolder.AppData, "backend-exception")))
            {
                BackendConstants.BugReport_URL = server.Start() + "__svc/sbv/ProductBugReport.ashx";
                EntitlementController.ActiveProduct = EntitlementControllerTests.MakeProduct(ApplicationConstants.SMUD_ApplicationId,
                    EntitlementFeatureType.SendBugReport, true);
                try
                {
                    throw new IOException("Disk full");
                }
                catch (IOException ex)
                {
                    Controller.Log("Repair failed", ex, LogCategory.Exception, LogPriority.High);
                }
                finally
                {
                    EntitlementController.ActiveProduct = null;
                }

                string reports = Path.Combine(server.UploadsPath, "ProductBugReport.ashx");
                Assert.True(File.Exists(Path.Combine(reports, "0001.txt")));
                Assert.False(File.Exists(Path.Combine(reports, "0002.txt")));
            }
        }
    }
}
