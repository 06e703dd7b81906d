using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using talnenia.EntitlementDefinitions;
using Ydcwin;


namespace talnenia.Controller
{
	public class EntitlementClient
	{
		#region License Methods

		internal string ValidateLicense(JObject request)
		{
			string responseJson = "";

			string encodedRequest = LockBoxFactoryV3.EncodeString(request.ToString());
			responseJson = Utils.PostToURL("validate", encodedRequest, Properties.Settings.Default.EntitlementsUrl);

			if (!String.IsNullOrEmpty(responseJson))
			{
				responseJson = LockBoxFactoryV3.DecodeString(responseJson);
			}

			return responseJson;
		}

		internal string ActivateLicense(JObject request)
		{
			string responseJson = "";

			string encodedRequest = LockBoxFactoryV3.EncodeString(request.ToString());
			responseJson = Utils.PostToURL("activate", encodedRequest, Properties.Settings.Default.EntitlementsUrl);

			if (!String.IsNullOrEmpty(responseJson))
			{
				responseJson = LockBoxFactoryV3.DecodeString(responseJson);
			}

			return responseJson;
		}

		internal string InitializeEntitlements(JObject request)
		{
			string responseJson = "";

			string encodedRequest = LockBoxFactoryV3.EncodeString(request.ToString());
			responseJson = Utils.PostToURL("init", encodedRequest, Properties.Settings.Default.EntitlementsUrl);

			if (!String.IsNullOrEmpty(responseJson))
			{
				responseJson = LockBoxFactoryV3.DecodeString(responseJson);
			}

			return responseJson;
		}

		internal string ActivateTrial(dynamic request)
		{
			string responseJson = "";

			string encodedRequest = LockBoxFactoryV3.EncodeString(request.ToString());
			responseJson = Utils.PostToURL("activate/trial", encodedRequest, Properties.Settings.Default.EntitlementsUrl);

			if (!String.IsNullOrEmpty(responseJson))
			{
				responseJson = LockBoxFactoryV3.DecodeString(responseJson);
			}

			return responseJson;
		}

		#endregion
	}
}
