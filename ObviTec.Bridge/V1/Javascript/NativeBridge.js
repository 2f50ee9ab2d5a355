// Bridge between the page and the app. A request is a link
// calvefen://device/<Module>/<Method>?<key>=<value>...; one is sent at a time, by setting
// window.location.href, and the next waits until the app calls NativeBridge.acknowledgeRequest().
// The app calls back with NativeBridge.<Module>.<callback>(<args>); the page hears every callback
// the same way, with NativeBridge.<Module>.on('<callback>', listener).
(function (window) {
	var pending = [];
	var waiting = false;

	function sendNext() {
		if (waiting || pending.length === 0) {
			return;
		}
		waiting = true;
		window.location.href = pending.shift();
	}

	function request(moduleName, methodName, parameters) {
		var query = [];
		for (var key in parameters) {
			query.push(encodeURIComponent(key) + '=' + encodeURIComponent(parameters[key]));
		}
		var url = 'calvefen://device/' + moduleName + '/' + methodName;
		pending.push(query.length > 0 ? url + '?' + query.join('&') : url);
		sendNext();
	}

	function lowerFirst(name) {
		return name.charAt(0).toLowerCase() + name.substring(1);
	}

	window.NativeBridge = {
		acknowledgeRequest: function () {
			waiting = false;
			sendNext();
		},

		// methods: the module's native methods, called from the page by their camel-case names
		// with an optional object of parameters; callbacks: the functions the app calls back.
		module: function (moduleName, methods, callbacks) {
			var listeners = {};
			var module = {
				on: function (callbackName, listener) {
					(listeners[callbackName] = listeners[callbackName] || []).push(listener);
				}
			};
			methods.forEach(function (methodName) {
				module[lowerFirst(methodName)] = function (parameters) {
					request(moduleName, methodName, parameters || {});
				};
			});
			callbacks.forEach(function (callbackName) {
				module[callbackName] = function () {
					var args = arguments;
					(listeners[callbackName] || []).forEach(function (listener) {
						listener.apply(null, args);
					});
				};
			});
			window.NativeBridge[moduleName] = module;
			return module;
		}
	};
})(window);
