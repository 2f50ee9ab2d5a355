/*
 * URL encoding helpers plus conversion of a query string into a dictionary or into JSON.
 */
using System.Collections.Generic;

namespace ObviTec.Data.Services
{
    public interface IHttpUtilityService
    {
		string UrlDecode(string encodedValue);
		string UrlEncode(string value);

		Dictionary<string, string> UrlQueryToDictionary(string queryString);

		string UrlQueryToJson(string queryString);
    }
}
