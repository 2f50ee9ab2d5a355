/*
 * Parses URL query strings into decoded key-value dictionaries or JSON, wrapping WebUtility
 * encoding and an injected IJsonService.
 */
using System;
using System.Linq;
using System.Net;
using System.Collections.Generic;

namespace ObviTec.Data.Services
{
	public class HttpUtilityService : IHttpUtilityService
	{
		private IJsonService _jsonService;

        public HttpUtilityService(IJsonService jsonService)
        {
			_jsonService = jsonService;
        }

        public string UrlDecode(string encodedValue)
        {
			return WebUtility.UrlDecode(encodedValue);
        }

        public string UrlEncode(string value)
        {
			return WebUtility.UrlEncode(value);
        }

        public Dictionary<string, string> UrlQueryToDictionary(string queryString)
		{
			// Strips one leading '?', so a Uri.Query value can be passed in directly.
			if (queryString.Length > 0 && queryString[0] == '?')
				queryString = queryString.Substring(1);

			// Empty input, or just '?', yields null rather than an empty dictionary.
			if (!IsQueryStringValid(queryString))
				return null;

			Dictionary<string, string> json = new Dictionary<string, string>();
			var keyValues = queryString.Split('&');

			foreach (var keyValue in keyValues)
			{
				var splitKeyValue = keyValue.Split('=');

				// Pairs without exactly one '=' are dropped: 'a=1&b&c=2=3' gives only a → 1.
				if (splitKeyValue.Count() == 2)
				{
					// Decoding happens after splitting, so an encoded %3D stays inside its part;
					// WebUtility also turns '+' into a space, so 'a+b=%3D' gives key 'a b' and
					// value '='.
					var key = UrlDecode(splitKeyValue[0]);
					var value = UrlDecode(splitKeyValue[1]);
                    // The indexer overwrites, so a repeated key keeps its last value: 'a=1&a=2'
                    // gives a → 2.
                    json[key] = value;
				}
			}

			return json;
		}

		public string UrlQueryToJson(string queryString)
        {
			if (queryString.Length > 0 && queryString[0] == '?')
				queryString = queryString.Substring(1);

			if (!IsQueryStringValid(queryString))
				return null;

			var dictionary = UrlQueryToDictionary(queryString);
			return _jsonService.SerializeObject(dictionary);
        }

		private bool IsQueryStringValid(string queryString)
		{
			// Only the empty string is rejected; any other text passes.
			if (queryString.Length == 0)
				return false;

			return true;
		}
    }
}
