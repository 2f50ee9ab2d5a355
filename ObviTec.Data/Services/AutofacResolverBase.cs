using Autofac;
using System;

namespace ObviTec.Data.Services
{
    /// <summary>
    /// Subclasses must set LifetimeScope before any Resolve call.
    /// </summary>
    public abstract class AutofacResolverBase : IResolver
    {
		public ILifetimeScope LifetimeScope { get; protected set; }

		public virtual T Resolve<T>() where T : class
		{
			return LifetimeScope.Resolve<T>();
		}

		public virtual object Resolve(Type type)
		{
			return LifetimeScope.Resolve(type);
		}
	}
}
