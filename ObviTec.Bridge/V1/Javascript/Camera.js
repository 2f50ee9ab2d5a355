NativeBridge.module('Camera', ['ShowCamera', 'CloseCamera'], ['takePicture']);
