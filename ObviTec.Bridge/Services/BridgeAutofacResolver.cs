/*
 * Wraps a given Autofac lifetime scope as a resolver by storing it in the inherited LifetimeScope
 * property.
 */
using ObviTec.Data.Services;
using Autofac;

namespace ObviTec.Bridge.Services {
    public class BridgeAutofacResolver : AutofacResolverBase {
        public BridgeAutofacResolver(ILifetimeScope lifetimeScope) {
            LifetimeScope = lifetimeScope;
        }
    }
}
