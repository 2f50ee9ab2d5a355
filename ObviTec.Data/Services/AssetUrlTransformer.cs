/*
 * Recognizes http or https URLs whose first path segment is NativeHttp and whose query has an
 * assetUrl parameter, and returns that parameter's decoded value. GetUrl reruns the same check
 * before extracting.
 */
using System;
using System.Linq;

namespace ObviTec.Data.Services
{
	public class AssetUrlTransformer : IUrlTransformer
	{
		private IHttpUtilityService _httpUtilityService;

		public AssetUrlTransformer(IHttpUtilityService httpUtilityService)
		{
			_httpUtilityService = httpUtilityService;
		}

		public virtual bool ContainsUrl(string url)
		{
			// The Uri constructor throws UriFormatException on relative or malformed input, and
			// nothing here catches it.
			Uri uriAddress = new Uri(url);

			// A path of /NativeHttp gives segments '/' and 'NativeHttp', so index 1 is the first
			// real segment; a trailing slash makes it 'NativeHttp/' and the match fails.
			if ((uriAddress.Scheme != "http" && uriAddress.Scheme != "https") || uriAddress.Segments.Count() < 2 || uriAddress.Segments[1] != "NativeHttp") {
				return false;
			}

			var queryParams = _httpUtilityService.UrlQueryToDictionary(uriAddress.Query);

			// A null result means the query was empty.
			if ((queryParams == null || queryParams.Count == 0) || !queryParams.Keys.Contains("assetUrl"))
				return false;

			return true;
		}

		public virtual string GetUrl(string url)
		{
			if (!ContainsUrl(url))
				return null;

			Uri uriAddress = new Uri(url);
			var queryParams = _httpUtilityService.UrlQueryToDictionary(uriAddress.Query);
			return queryParams["assetUrl"];
		}
	}
}
