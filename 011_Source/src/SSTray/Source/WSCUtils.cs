/*
 * Reports the product to the Windows Security Center as both an antivirus and an antispyware
 * product under two fixed GUIDs, and keeps the last state it reported in ProductState so the
 * /updated and /defexpired switches can resend it.
 */
using System.Reflection;
using talnenia.Common;

namespace talnenia.SSTray
{
	/// <summary>
	/// Registers the product with the Windows Security Center and reports its state
	/// </summary>
	internal static class WSCUtils
	{
		private const string AVProductGuid = "{2565CEEE-6BDB-4A6D-AD6D-F682F2695014}";
		private const string ASProductGuid = "{29ED29F4-6F1F-4344-BAF4-882897030A2E}";

		// a fresh process starts from the state the engine holds
		public static ProductState ProductState = new vsecapi.CVSEActiveProtectionClass().ScanningMode == vsecapi.tagActiveProtectionScanningMode.Disabled
			? ProductState.SHOOZE : ProductState.ON;

		public static void UnRegister()
		{
			WscDll.UnregisterAV(AVProductGuid);
			WscDll.UnregisterAS(ASProductGuid);
		}

		public static void Register()
		{
			string location = Assembly.GetExecutingAssembly().Location;
			WscDll.RegisterAV(AVProductGuid, CommonConstants.CompanyName, ApplicationConstants.SMUD_Version,
							  CommonConstants.SystemShield, location, false, true, 0, true);
			WscDll.RegisterAS(ASProductGuid, CommonConstants.CompanyName, ApplicationConstants.SMUD_Version,
							  CommonConstants.SystemShield, location, false, true, 0, true);
			ProductState = ProductState.ON;
		}

		public static void UpdateStatus(ProductState productState, bool updated)
		{
			// The enum value is passed as a plain int to both registrations; among the callers in
			// Program, updated is false only for /defexpired.
			WscDll.UpdateAV(AVProductGuid, (int)productState, updated);
			WscDll.UpdateAS(ASProductGuid, (int)productState, updated);
			ProductState = productState;
		}
	}
}
