/*
 * Sends licensing and entitlement requests to a remote service and returns its replies as JSON
 * text. Every method serializes the request, encodes it with LockBoxFactoryV3, and posts it to the
 * configured EntitlementsUrl plus a path suffix. It then decodes any non-empty reply. The four
 * methods differ only in the endpoint path they post to.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using talnenia.EntitlementDefinitions;


namespace talnenia.Controller
{
	public class EntitlementClient
	{
		#region License Methods

		internal string ValidateLicense(JObject request)
		{
			string responseJson = "";

			string encodedRequest = LockBoxFactoryV3.EncodeString(request.ToString());
			// TrimEnd('/') ensures a single slash, so base URLs ending in ".../api" and ".../api/"
			// both yield ".../api/validate".
			responseJson = Utils.PostToURL(Properties.Settings.Default.EntitlementsUrl.TrimEnd('/') + "/validate", encodedRequest, ControllerConstants.PostUrlRequest);

			// An empty or null reply skips decoding and is returned unchanged, so callers must
			// handle an empty result.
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
			responseJson = Utils.PostToURL(Properties.Settings.Default.EntitlementsUrl.TrimEnd('/') + "/activate", encodedRequest, ControllerConstants.PostUrlRequest);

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
			responseJson = Utils.PostToURL(Properties.Settings.Default.EntitlementsUrl.TrimEnd('/') + "/init", encodedRequest, ControllerConstants.PostUrlRequest);

			if (!String.IsNullOrEmpty(responseJson))
			{
				responseJson = LockBoxFactoryV3.DecodeString(responseJson);
			}

			return responseJson;
		}

		/// <summary>
		/// The request is dynamic, so ToString binds at run time; passing a JObject behaves like
		/// the other methods.
		/// </summary>
		internal string ActivateTrial(dynamic request)
		{
			string responseJson = "";

			string encodedRequest = LockBoxFactoryV3.EncodeString(request.ToString());
			responseJson = Utils.PostToURL(Properties.Settings.Default.EntitlementsUrl.TrimEnd('/') + "/activate/trial", encodedRequest, ControllerConstants.PostUrlRequest);

			if (!String.IsNullOrEmpty(responseJson))
			{
				responseJson = LockBoxFactoryV3.DecodeString(responseJson);
			}

			return responseJson;
		}

		#endregion
	}
}
