(function (module) {
	var sendLog = module.log;
	// log('text') sends { Message: 'text' }, the model of the native Log method.
	module.log = function (message) {
		sendLog({ Message: String(message) });
	};
})(NativeBridge.module('RemoteConsoleLogger', ['Log'], ['useRemoteLogger']));
