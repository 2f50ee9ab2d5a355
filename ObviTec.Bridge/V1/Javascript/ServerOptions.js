NativeBridge.module('ServerOptions', ['Invalidate'], []);
