/*
 * Holds the data of a failed session report, filled from either a string dictionary or a JSON
 * string, with the nested JSON response kept as a dictionary of objects. Both constructors read
 * the same keys through AdjustUtils. A null map, or a string for which JSON.Parse returns null,
 * leaves every property at its default.
 */
using System;
using System.Collections.Generic;
using com.adjust.sdk;

namespace com.adjust.sdk
{
	public class AdjustSessionFailure
	{
		public AdjustSessionFailure() { }

		public AdjustSessionFailure(Dictionary<string, string> sessionFailureDataMap) 
		{
			if (sessionFailureDataMap == null) return;

			Adid = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyAdid);
			Message = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyMessage);
			Timestamp = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyTimestamp);

			bool willRetry;
			// bool.TryParse ignores case, so "True" sets WillRetry; a missing value or "yes"
			// leaves it false.
			if (bool.TryParse(AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyWillRetry), out willRetry))
				WillRetry = willRetry;

			string jsonResponseString = AdjustUtils.TryGetValue(sessionFailureDataMap, AdjustUtils.KeyJsonResponse);
			// The response arrives as a JSON string inside the map and is copied only when it
			// parses to an object; otherwise JsonResponse stays null.
			JSONNode jsonResponse = JSON.Parse(jsonResponseString);
			if (jsonResponse != null && jsonResponse.AsObject != null)
			{
				JsonResponse = new Dictionary<string, object>();
				AdjustUtils.WriteJsonResponseDictionary(jsonResponse.AsObject, JsonResponse);
			}
		}

		public AdjustSessionFailure(string jsonString)
		{
			JSONNode jsonObject = JSON.Parse(jsonString);
			if (jsonObject == null) return;

			Adid = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyAdid);
			Message = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyMessage);
			Timestamp = AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyTimestamp);
			// This constructor uses Convert.ToBoolean instead, which gives false for a null
			// string.
			WillRetry = Convert.ToBoolean(AdjustUtils.GetJsonString(jsonObject, AdjustUtils.KeyWillRetry));
			JSONNode jsonResponseNode = jsonObject[AdjustUtils.KeyJsonResponse];
			// A missing or non-object response leaves JsonResponse null, while the fields set
			// above keep their values.
			if (jsonResponseNode == null) return;
			if (jsonResponseNode.AsObject == null) return;
			JsonResponse = new Dictionary<string, object>();
			AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, JsonResponse);
		}

		public String Adid { get; set; }
		public String Message { get; set; }
		public String Timestamp { get; set; }
		public bool WillRetry { get; set; }
		public Dictionary<string, object> JsonResponse { get; set; }

		/// <summary>
		/// Whenever the string parses, replaces JsonResponse with a new dictionary, discarding
		/// anything it held before.
		/// </summary>
		public void BuildJsonResponseFromString(string jsonResponseString) 
		{
			JSONNode jsonResponseNode = JSON.Parse(jsonResponseString);
			if (jsonResponseNode == null) return;
			JsonResponse = new Dictionary<string, object>();
			AdjustUtils.WriteJsonResponseDictionary(jsonResponseNode.AsObject, JsonResponse);
		}
		
		/// <summary>
		/// Turns JsonResponse back into a compact string through AdjustUtils.
		/// </summary>
		public string GetJsonResponse() 
		{
			return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
		}
	}
}
