/*
 * Empty marker attribute that can be applied only to methods.
 */
using System;

namespace ObviTec.Bridge.V1.Attributes {
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportCallbackAttribute : Attribute {
    }
}
