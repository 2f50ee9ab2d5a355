/*
 * Resource loader for the bridge scripts, reading from NativeWebBridge's assembly under the
 * ObviTec.Bridge.V1.Javascript prefix.
 */
using System.Reflection;
using ObviTec.Data.Services;

namespace ObviTec.Bridge.V1.Services
{
	public class BridgeJavascriptLoader : ResourceLoader
	{
		public BridgeJavascriptLoader() : base(typeof(NativeWebBridge).GetTypeInfo().Assembly, "ObviTec.Bridge.V1.Javascript")
		{
			
		}
	}
}
