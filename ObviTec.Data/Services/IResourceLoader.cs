/*
 * Contract for loading a named resource as text.
 */
namespace ObviTec.Data.Services
{
	public interface IResourceLoader
	{
		string LoadText(string resourceName);
	}
}
