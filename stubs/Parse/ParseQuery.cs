// Stand-in for the Parse Unity SDK's ParseQuery: filters ParseStore's objects of one class; each Where gives a new query; results are completed Tasks.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<Func<ParseObject, bool>> filters;

		internal ParseQuery(string className) : this(className, new List<Func<ParseObject, bool>>()) { }

		ParseQuery(string className, List<Func<ParseObject, bool>> filters)
		{
			this.className = className;
			this.filters = filters;
		}

		ParseQuery<T> With(Func<ParseObject, bool> filter)
		{
			List<Func<ParseObject, bool>> more = new List<Func<ParseObject, bool>>(filters);
			more.Add(filter);
			return new ParseQuery<T>(className, more);
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return With(o => { object v; return Field(o, key, out v) && SameValue(v, value); });
		}

		public ParseQuery<T> WhereGreaterThan(string key, object value)
		{
			return With(o => { object v; int? c; return Field(o, key, out v) && (c = Compare(v, value)) != null && c > 0; });
		}

		public ParseQuery<T> WhereLessThan(string key, object value)
		{
			return With(o => { object v; int? c; return Field(o, key, out v) && (c = Compare(v, value)) != null && c < 0; });
		}

		// Pointer fields already hold their objects here, so there is nothing to include.
		public ParseQuery<T> Include(string key)
		{
			return this;
		}

		// Instance methods, so that System.Linq's async extensions of the same names don't bind.
		public Task<IEnumerable<T>> FindAsync()
		{
			return Task.FromResult<IEnumerable<T>>(Run());
		}

		public Task<T> FirstAsync()
		{
			List<T> found = Run();
			if (found.Count == 0) return Task.FromException<T>(new InvalidOperationException("No results matched the query."));
			return Task.FromResult(found[0]);
		}

		public Task<int> CountAsync()
		{
			return Task.FromResult(Run().Count);
		}

		List<T> Run()
		{
			List<T> found = new List<T>();
			foreach (ParseObject o in ParseStore.All(className))
			{
				bool match = true;
				foreach (Func<ParseObject, bool> f in filters) match &= f(o);
				if (match) found.Add((T)o);
			}
			return found;
		}

		static bool Field(ParseObject o, string key, out object value)
		{
			if (key == "objectId")
			{
				value = o.ObjectId;
				return value != null;
			}
			return o.data.TryGetValue(key, out value);
		}

		static bool SameValue(object a, object b)
		{
			if (a is ParseObject && b is ParseObject)
				return ((ParseObject)a).ObjectId != null && ((ParseObject)a).ObjectId == ((ParseObject)b).ObjectId;
			int? c = Compare(a, b);
			return c != null ? c == 0 : Equals(a, b);
		}

		// Numbers compare as numbers whatever their type, dates as UTC instants, strings by ordinal; null when the two can't be ordered.
		static int? Compare(object a, object b)
		{
			if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			if (a is DateTime && b is DateTime) return Utc((DateTime)a).CompareTo(Utc((DateTime)b));
			if (a is string && b is string) return string.CompareOrdinal((string)a, (string)b);
			return null;
		}

		static bool IsNumber(object o)
		{
			return o is int || o is long || o is short || o is byte || o is float || o is double || o is decimal;
		}

		static DateTime Utc(DateTime d)
		{
			return d.Kind == DateTimeKind.Local ? d.ToUniversalTime() : DateTime.SpecifyKind(d, DateTimeKind.Utc);
		}
	}
}
