/*
 * Empty marker attribute that, like ExportCallback, is allowed only on methods.
 */
using System;

namespace ObviTec.Bridge.V1.Attributes {
    [AttributeUsage(AttributeTargets.Method)]
    public class ExportJavascriptAttribute : Attribute {
    }
}
