NativeBridge.module('Keyboard', ['ShowKeyboardOnFocus', 'DisableShowKeyboardOnFocus'], []);
