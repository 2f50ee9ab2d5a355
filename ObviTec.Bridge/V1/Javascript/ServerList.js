NativeBridge.module('ServerList', ['ShowServerList'], []);
