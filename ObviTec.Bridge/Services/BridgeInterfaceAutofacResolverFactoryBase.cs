/*
 * Base resolver factory in which subclasses supply the parameterless Create. The scope-taking
 * overload disposes the scope of the current bridge resolver, then wraps the given Autofac scope
 * in a new BridgeAutofacResolver.
 */
using ObviTec.Data.Services;
using Autofac;

namespace ObviTec.Bridge.Services {
    public abstract class BridgeInterfaceAutofacResolverFactoryBase : IResolverFactory {
        public abstract IResolver Create();
        public virtual IResolver Create(ILifetimeScope lifetimeScope) {
            //Dispose of the current lifetime scope to keep memory usage low
            var currentResolver = BridgeResolver.GetResolver() as BridgeAutofacResolver;
            // The old scope is disposed only when the current resolver is a BridgeAutofacResolver;
            // any other resolver type, or none, is left untouched.
            if(currentResolver != null) {
                currentResolver.LifetimeScope.Dispose();
            }

            return new BridgeAutofacResolver(lifetimeScope);
        }
    }
}
