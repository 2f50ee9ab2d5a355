/*
 * Holds one process-wide IResolver in a static field and forwards Resolve calls to it; SetResolver
 * must run first, since both Resolve overloads dereference the field.
 */
using System;
using Autofac;
using ObviTec.Data.Services;

namespace ObviTec.Bridge
{
	public static class BridgeResolver
	{
		static IResolver _instance;

		public static void SetResolver(IResolver resolver)
		{
			_instance = resolver;
		}

		public static IResolver GetResolver ()
		{
			return _instance;
		}

		public static T Resolve<T> () where T: class
		{
			return _instance.Resolve<T>();
		}

		public static object Resolve(Type type)
		{
			return _instance.Resolve(type);
		}
	}
}
