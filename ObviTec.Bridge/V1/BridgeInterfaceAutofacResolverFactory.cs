/*
 * Each Create call opens a fresh bridge lifetime scope and passes it to the base class, so every
 * resolver gets its own bridge and modules.
 */
using ObviTec.Bridge.Services;
using ObviTec.Data.Services;
using Autofac;
using ObviTec.Bridge.V1.Services;
using ObviTec.Bridge.V1.Modules;

namespace ObviTec.Bridge.V1
{
	public class BridgeInterfaceAutofacResolverFactory : BridgeInterfaceAutofacResolverFactoryBase
	{
		public override IResolver Create()
		{
			var lifetimeScope = BridgeInterfaceAutofacConfig.GetLifetimeScope();
			return base.Create(lifetimeScope);
		}
	}
}
