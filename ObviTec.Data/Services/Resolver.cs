/*
 * Static holder for one process-wide IResolver; SetResolver must run before any Resolve call, or
 * the call throws NullReferenceException.
 */
using System;

namespace ObviTec.Data.Services
{
	public static class Resolver
	{
		private static IResolver _instance;

		public static void SetResolver(IResolver resolver)
		{
			_instance = resolver;
		}

		public static bool IsInitialized()
        {
			return _instance != null;
        }

		public static T Resolve<T>() where T : class
		{
			return _instance.Resolve<T>();
		}

		public static object Resolve(Type type)
        {
			return _instance.Resolve(type);
        }
	}
}
