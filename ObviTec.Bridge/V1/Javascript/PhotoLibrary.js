NativeBridge.module('PhotoLibrary', ['Show'], ['photoSelected']);
