// Stand-in for the Parse Unity SDK's ParseObject: a class name, an object id (given on first save) and fields; saved into and fetched from ParseStore (memory).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		internal readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public ParseObject(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }
		public string ObjectId { get; set; }

		public object this[string key]
		{
			get { return data[key]; }
			set { data[key] = value; }
		}

		// Like Parse, adding a key that is already there is an error.
		public void Add(string key, object value)
		{
			data.Add(key, value);
		}

		public T Get<T>(string key)
		{
			return ConvertTo<T>(data[key]);
		}

		public Task SaveAsync()
		{
			ParseStore.Save(this);
			return Task.CompletedTask;
		}

		public Task<ParseObject> FetchAsync()
		{
			if (ObjectId == null || !ParseStore.Load(this))
				return Task.FromException<ParseObject>(new InvalidOperationException("Object not found."));
			return Task.FromResult(this);
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		// Parse hands numbers back as long/double and dates as DateTime; the callers ask for int, string, DateTime, ParseObject.
		internal static T ConvertTo<T>(object value)
		{
			if (value is T) return (T)value;
			Type target = typeof(T);
			if (value == null)
			{
				if (!target.IsValueType) return default(T);
				throw new InvalidCastException("null can't be read as " + target.Name);
			}
			if (target == typeof(DateTime) && value is string)
				return (T)(object)DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
			if (value is IConvertible && (target.IsPrimitive || target == typeof(decimal)))
				return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
			throw new InvalidCastException(value.GetType().Name + " can't be read as " + target.Name);
		}
	}
}
