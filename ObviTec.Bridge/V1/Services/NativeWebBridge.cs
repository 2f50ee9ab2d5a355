/*
 * Routes calls between the web page and native modules. On construction it resolves and registers
 * every concrete ModuleBase type in the given assembly under its class name and subscribes to
 * WebToNativeBridgeRequest. Each incoming URL with the bridge scheme either injects the scripts or
 * is dispatched to a module method; native-to-page calls become script text sent as
 * EvaluateJavascriptBridgeRequest messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObviTec.Data.Messages;
using ObviTec.Data.Services;
using ObviTec.Bridge.V1.Modules;
using ObviTec.Bridge.V1.Models;
using ObviTec.Bridge.V1.Messages;

namespace ObviTec.Bridge.V1.Services
{
	public class NativeWebBridge : INativeWebBridge, IDisposable
	{
		private IMessagingService _messagingService;
		private IJsonService _jsonService;
		private IHttpUtilityService _httpUtilityService;
		private IResourceLoader _jsLoader;
		private Assembly _moduleAssembly;
		private static string BRIDGE_MODULE_NAME = "NativeBridge";
		private static string _protocol = "calvefen";
		private Dictionary<string, ModuleBase> _moduleRegistry;

		//---- Public Properties  -----
		public string Protocol
		{
			get { return _protocol; }
		}

		public bool IsLoaded
		{
			get;
			private set;
		}

		//---- Constructor  -----
		public NativeWebBridge(IMessagingService messagingService,
							   IJsonService jsonService,
							   IHttpUtilityService httpUtilityService,
							   IResourceLoader jsLoader,
							   Assembly moduleAssembly)
		{
			_messagingService = messagingService;
			_jsonService = jsonService;
			_httpUtilityService = httpUtilityService;
			_jsLoader = jsLoader;
			_moduleAssembly = moduleAssembly;

			_moduleRegistry = new Dictionary<string, ModuleBase>();

			IsLoaded = false;

			// Modules are resolved through BridgeResolver, so it must already hold a resolver able
			// to build each module type.
			LoadModules();
			SubscribeToMessages();
		}

		//---- Public Methods  -----
		public void Dispose()
		{
			UnsubscribeFromMessages();
		}

		//---- Private Methods  -----
		private void SubscribeToMessages()
		{
			_messagingService.Subscribe<WebToNativeBridgeRequest>(this, message =>
			{
				WebToNativeRequest(message.Url);
			});
		}

		private void UnsubscribeFromMessages()
		{
			_messagingService.Unsubscribe<WebToNativeBridgeRequest>(this);
		}

		private void EvaluateJavascript(string js)
		{
			_messagingService.Send(new EvaluateJavascriptBridgeRequest() { Javascript = js });
		}

		private void InjectBridgeJavascript()
		{
			// Repeated InjectJavascript requests on the same bridge evaluate the scripts only
			// once.
			if(IsLoaded)
			{
				return;
			}

			var js = _jsLoader.LoadText(string.Format("{0}.js", BRIDGE_MODULE_NAME));
			if(!string.IsNullOrWhiteSpace(js))
			{
				EvaluateJavascript(js);
			}

			// Module scripts run after the NativeBridge script, each loaded as ModuleName.js; a
			// blank result is skipped.
			foreach(var module in _moduleRegistry.Keys)
			{
				LoadModuleJavascript(module);
			}

			// The message goes out before IsLoaded is set, so BridgeLoader reacts while the flag
			// is still false.
			_messagingService.Send(new OnJavascriptInjected());
			IsLoaded = true;
		}

		private void LoadModules()
		{
			// Every non-abstract type assignable to ModuleBase is loaded, so a new subclass in the
			// assembly is exposed to the page once the resolver can build it.
			var moduleTypes =  _moduleAssembly.DefinedTypes.Where(t => typeof(ModuleBase).GetTypeInfo().IsAssignableFrom(t) && t.IsAbstract == false);

			foreach (var module in moduleTypes)
			{
				LoadModule(module.AsType());
			}
		}

		private void LoadModule(Type moduleType)
		{
			var module = BridgeResolver.Resolve(moduleType) as ModuleBase;

			RegisterModule(moduleType.Name, module);
		}

		private void LoadModuleJavascript(string moduleName)
		{

			var js = _jsLoader.LoadText(string.Format("{0}.js", moduleName));
			if(!string.IsNullOrWhiteSpace(js))
			{
				EvaluateJavascript(js);
			}
		}

		public bool WebToNativeRequest(string url)
		{
			// The acknowledgement is sent before any check, so the page gets it even for requests
			// rejected below.
			EvaluateJavascript(string.Format("{0}.acknowledgeRequest();", BRIDGE_MODULE_NAME));

			var uri = new Uri(url);
			if (uri.Scheme != _protocol)
			{
				return false;
			}

			// For a bridge URL with host phone and path /Camera/TakePicture?x=1, Host gives device
			// "phone", Segments ["/", "Camera/", "TakePicture"] give module "Camera" and method
			// "TakePicture", and Query is "?x=1".
			var deviceName = GetDeviceName(uri);
			var moduleName = GetModuleName(uri);
			var methodName = GetMethodName(uri);

			// Checked before the blank-name test, so InjectJavascript needs no method segment.
			if (moduleName == "InjectJavascript")	//Special case that just executes the loader for the Javascript used
			{
				InjectBridgeJavascript();
				return true;
			}
			else if(string.IsNullOrWhiteSpace(deviceName) || string.IsNullOrWhiteSpace(moduleName) || string.IsNullOrWhiteSpace(methodName))
			{
				return false;
			}
			else
			{
				return ExecuteNativeRequest(moduleName, methodName, uri.Query);
			}
		}

		private bool ExecuteNativeRequest(string moduleName, string methodName, string parameters)
		{
			// The query text is turned into JSON for the module's parameter deserialization; an
			// unknown module name returns false.
			var paramsAsJson = _httpUtilityService.UrlQueryToJson(parameters);

			var module = GetModule(moduleName);
			if(module == null)
			{
				return false;
			}

			return module.CallMethodFromJavascript(methodName, paramsAsJson);
		}

		/// <summary>
		/// With module Camera, function takePicture and args 'a' and 1, the script is
		/// NativeBridge.Camera.takePicture('a', 1);. Args are inserted as given, so callers must
		/// quote and escape strings; null Args gives empty parentheses.
		/// </summary>
		public bool NativeToWebRequest(string moduleName, JavascriptCallback jsCallback)
		{
			if(jsCallback == null)
			{
				return false;
			}

			var args = new System.Text.StringBuilder();

			for (int i = 0; jsCallback.Args != null && i < jsCallback.Args.Length; i++)
			{
				if (i > 0)
				{
					args.Append(", ");
				}

				args.Append(jsCallback.Args[i]);
			}

			var javascript = string.Format("{0}.{1}.{2}({3});", BRIDGE_MODULE_NAME, moduleName, jsCallback.FunctionName, args);
			EvaluateJavascript(javascript);
			return true;
		}
			
		private void RegisterModule(string moduleName, ModuleBase module)
		{
			_moduleRegistry[moduleName] = module;
		}

		private ModuleBase GetModule(string moduleName)
		{
			ModuleBase module = null;

			if (_moduleRegistry.Keys.Contains(moduleName))
			{
				module = _moduleRegistry[moduleName];
			}

			return module;
		}

		private string GetDeviceName(Uri uri)
		{
			return uri.Host;
		}

		private string GetModuleName(Uri uri)
		{
			// Segment 0 is the root "/"; the trailing slash is stripped from the module segment.
			if (uri.Segments.Count() < 2)
			{
				return null;
			}

			return uri.Segments[1].Replace("/", "");
		}

		private string GetMethodName(Uri uri)
		{

			// Only the third segment is used; deeper segments are ignored.
			if (uri.Segments.Count() < 3)
			{
				return null;
			}

			return uri.Segments[2].Replace("/", "");
		}
	}
}
