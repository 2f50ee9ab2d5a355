/*
 * Tests whether a URL matches and extracts a target URL from it.
 */
namespace ObviTec.Data.Services
{
	public interface IUrlTransformer
	{
		bool ContainsUrl(string url);
		string GetUrl(string url);
	}
}
