// Stand-in for the Parse Unity SDK's ParseCloud: calls a cloud function from a registry by name; "GetServerTime" answers the server's clock (ParseStore.Now) as a UTC DateTime; an unknown name faults.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseCloud
	{
		static readonly Dictionary<string, Func<IDictionary<string, object>, object>> functions = new Dictionary<string, Func<IDictionary<string, object>, object>>
		{
			{ "GetServerTime", parameters => ParseStore.Now },
		};

		// Host API: a backend stand-in may add or replace cloud functions.
		public static void Register(string name, Func<IDictionary<string, object>, object> function)
		{
			lock (functions) functions[name] = function;
		}

		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			Func<IDictionary<string, object>, object> function;
			lock (functions) functions.TryGetValue(name, out function);
			if (function == null) return Task.FromException<T>(new InvalidOperationException("Invalid function: \"" + name + "\""));
			try
			{
				return Task.FromResult(ParseObject.ConvertTo<T>(function(parameters)));
			}
			catch (Exception e)
			{
				return Task.FromException<T>(e);
			}
		}
	}
}
