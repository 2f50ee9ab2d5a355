NativeBridge.module('ViewPort', [], ['scroll', 'resize', 'orientation']);
