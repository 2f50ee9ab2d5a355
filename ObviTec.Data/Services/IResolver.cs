/*
 * Dependency lookup by generic type parameter or by runtime Type.
 */
using System;

namespace ObviTec.Data.Services
{
	public interface IResolver
	{
		T Resolve<T>() where T : class;
		object Resolve(Type type);
	}
}
