using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services
{
	/// <summary>
	/// One service a type: registering a type again replaces the earlier service.
	/// </summary>
	public class ServiceLocator
	{
		public static readonly ServiceLocator Instance = new ServiceLocator();

		private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

		public void RegisterService<T>(T service)
		{
			services[typeof(T)] = service;
		}

		public T GetService<T>()
		{
			return (T)services[typeof(T)];
		}
	}
}
