/*
 * Base of every bridge module. On construction it finds by reflection the methods marked
 * ExportJavascript (callable from the page) and ExportCallback (allowed to call back into the
 * page), keyed by method name, then lets the subclass subscribe to messages. NativeWebBridge calls
 * CallMethodFromJavascript for incoming page requests, while subclasses call
 * CallJavascriptFunction to reach the page under ModuleName.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using ObviTec.Data.Messages;
using ObviTec.Data.Services;
using ObviTec.Bridge.V1.Services;
using ObviTec.Bridge.V1.Attributes;
using ObviTec.Bridge.V1.Models;

namespace ObviTec.Bridge.V1.Modules
{
	public abstract class ModuleBase : IDisposable
	{
		//---- Public Properties  -----
		public string ModuleName
		{
			get;
			private set;
		}

		//---- Protected Member Variables  -----
		protected IMessagingService _messagingService;
		protected IJsonService _jsonService;
		protected Dictionary<string, MethodInfo> _exportedMethods;
		protected Dictionary<string, MethodInfo> _javascriptCallbacks; 

		//---- Constructor  -----
		public ModuleBase()
		{
			_messagingService = Resolver.Resolve<IMessagingService>();
			_jsonService = Resolver.Resolve<IJsonService>();

			_exportedMethods = new Dictionary<string, MethodInfo>();
			_javascriptCallbacks = new Dictionary<string, MethodInfo>();
			// The class name is also the key NativeWebBridge registers the module under, so page
			// requests and callbacks share one name, e.g. "Camera".
			ModuleName = this.GetType().Name;

			ExportMethodsToJavascript();
			ExportJavascriptCallbacks();
			// This virtual call runs before a subclass constructor body, so overrides must not
			// rely on fields that constructor sets.
			SubscribeToMessages();
		}

		//---- Public Methods  -----
		public void Dispose()
		{
			UnsubscribeFromMessages();
		}

		//---- Protected Methods  -----
		protected virtual void SubscribeToMessages()
		{
		}

		protected virtual void UnsubscribeFromMessages()
		{
		}

		//---- Private Methods  -----
		private void ExportMethodsToJavascript()
		{
			// GetRuntimeMethods includes private and inherited methods; when several share a name,
			// only the first one met is kept.
			var methods = this.GetType().GetRuntimeMethods().Where(m => m.GetCustomAttributes(typeof(ExportJavascriptAttribute), false).Count() > 0).ToList();
			foreach(var method in methods)
			{
				if(!_exportedMethods.Keys.Contains(method.Name))
				{
					_exportedMethods[method.Name] = method;
				}
			}
		}

		private void ExportJavascriptCallbacks()
		{
			var methods = this.GetType().GetRuntimeMethods().Where(m => m.GetCustomAttributes(typeof(ExportCallbackAttribute), false).Count() > 0).ToList();
			foreach(var method in methods)
			{
				if(!_javascriptCallbacks.Keys.Contains(method.Name))
				{
					_javascriptCallbacks[method.Name] = method;
				}
			}
		}

		//---- Public Methods  -----
		public virtual bool CallMethodFromJavascript(string methodName, string parametersAsJson)
		{
			MethodInfo method = null;
			if (_exportedMethods.Keys.Contains(methodName))
			{
				method = _exportedMethods[methodName];
			}

			if (method == null)
			{
				return false;
			}

			// Only methods with zero or one parameter can be called; the one parameter receives
			// the whole query as a single deserialized object.
			if (method.GetParameters().Count() > 1)
			{
				return false;
			}

			Type parameterType = null;
			if (method.GetParameters().Count() != 0)
			{
				// The parameter's own type, from whichever assembly defines it.
				parameterType = method.GetParameters().First().ParameterType;
			}

			object parameterObject = null;
			// With a parameter but blank JSON, the method is still invoked, with null as its
			// argument.
			if (parameterType != null && !string.IsNullOrWhiteSpace(parametersAsJson))
			{
				parameterObject = _jsonService.DeserializeObject(parametersAsJson, parameterType);
			}

			if (parameterType == null)
			{
				method.Invoke(this, null);
			}
			else
			{
				method.Invoke(this, new object[] { parameterObject });
			}

			return true;
		}

		/// <summary>
		/// CallerMemberName fills methodName with the calling method, so the call reaches the page
		/// only when that method carries ExportCallback; otherwise it returns silently.
		/// </summary>
		protected void CallJavascriptFunction(JavascriptCallback callback, [CallerMemberName]string methodName = null)
		{
			var nativeWebBridge = BridgeResolver.Resolve<INativeWebBridge>();

			MethodInfo method = null;
			if (_javascriptCallbacks.Keys.Contains(methodName))
			{
				method = _javascriptCallbacks [methodName];
			}

			if (method == null)
			{
				return;
			}

			nativeWebBridge.NativeToWebRequest(ModuleName, callback);
		}
	}
}
