/*
 * Reads an embedded manifest resource from the given assembly as text, building its name from the
 * namespace, a '.', and the resource name.
 */
using System.IO;
using System.Reflection;

namespace ObviTec.Data.Services
{
	public class ResourceLoader : IResourceLoader
	{
		readonly Assembly _assembly;
		readonly string _namespace = "";

		public ResourceLoader(Assembly assembly, string resourceNamespace)
		{
			_assembly = assembly;
			_namespace = resourceNamespace;
		}

		public string LoadText(string resourceName)
		{
			string result = "";

			// Namespace 'App.Res' with 'page.html' gives 'App.Res.page.html'; an unknown name
			// yields a null stream, and the StreamReader constructor then throws.
			using (Stream stream = _assembly.GetManifestResourceStream(
				string.Format("{0}.{1}", _namespace, resourceName)))
				using (var reader = new StreamReader(stream))
					result = reader.ReadToEnd();

			return result;
		}
	}
}
