/*
 * Holds the data of a successful session report, built from either a string dictionary or a JSON
 * string. It has the same fields as the failure type except for the retry flag. The nested JSON
 * response is copied into a dictionary of objects only when it parses to an object.
 */
using System;
using System.Collections.Generic;
using com.adjust.sdk;

namespace com.adjust.sdk
{
	public class AdjustSessionSuccess
	{
		public AdjustSessionSuccess() { }

		public AdjustSessionSuccess(Dictionary<string, string> sessionSuccessDataMap) 
		{
			if (sessionSuccessDataMap == null) return;

			Adid = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyAdid);
			Message = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyMessage);
			Timestamp = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyTimestamp);
			
			// The response is a JSON string stored in the map; when it does not parse to an
			// object, JsonResponse stays null.
			string jsonResponseString = AdjustUtils.TryGetValue(sessionSuccessDataMap, AdjustUtils.KeyJsonResponse);
			JSONNode jsonResponse = JSON.Parse(jsonResponseString);
			if (jsonResponse != null && jsonResponse.AsObject != null)
			{
				JsonResponse = new Dictionary<string, object>();
				AdjustUtils.WriteJsonResponseDictionary(jsonResponse.AsObject, JsonResponse);
			}
		}

		public AdjustSessionSuccess(string jsonString)
		{
			JSONNode jsonObject = JSON.Parse(jsonString);
			// A null parse result returns early and leaves every property unset.
			if (jsonObject == null) return;

			Adid = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyAdid);
			Message = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyMessage);
			Timestamp = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyTimestamp);
			JSONNode jsonResponseNode = jsonObject[AdjustUtils.KeyJsonResponse];
			// A missing or non-object response ends construction here, keeping Adid, Message and
			// Timestamp as already read.
			if (jsonResponseNode == null) return;
			if (jsonResponseNode.AsObject == null) return;
			JsonResponse = new Dictionary<string, object>();
			AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, JsonResponse);
		}

		public String Adid { get; set; }
		public String Message { get; set; }
		public String Timestamp { get; set; }
		public Dictionary<string, object> JsonResponse { get; set; }

		
		/// <summary>
		/// Each successful parse replaces JsonResponse with a new dictionary, dropping any earlier
		/// contents.
		/// </summary>
		public void BuildJsonResponseFromString(string jsonResponseString)
		{
			JSONNode jsonResponseNode = JSON.Parse(jsonResponseString);
			if (jsonResponseNode == null) return;
			JsonResponse = new Dictionary<string, object>();
			AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, JsonResponse);
		}

		/// <summary>
		/// Turns the stored dictionary back into a compact JSON string through AdjustUtils.
		/// </summary>
		public string GetJsonResponse()
		{
			return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
		}
	}
}
