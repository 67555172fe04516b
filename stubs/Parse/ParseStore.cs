// Stand-in for the Parse server's data: the saved objects of each class, in memory, in the order they were first saved. Seeding comes later; nothing is seeded yet.
using System.Collections.Generic;

namespace Parse
{
	public static class ParseStore
	{
		static readonly object gate = new object();
		static readonly Dictionary<string, List<ParseObject>> classes = new Dictionary<string, List<ParseObject>>();
		static int lastId;

		public static void Clear()
		{
			lock (gate) classes.Clear();
		}

		// Stores a copy of the object's fields; an object saved for the first time gets an id (sequential, so runs repeat).
		internal static void Save(ParseObject obj)
		{
			lock (gate)
			{
				if (obj.ObjectId == null) obj.ObjectId = (++lastId).ToString("D10");
				List<ParseObject> rows;
				if (!classes.TryGetValue(obj.ClassName, out rows)) classes[obj.ClassName] = rows = new List<ParseObject>();
				ParseObject copy = Copy(obj);
				int i = rows.FindIndex(r => r.ObjectId == obj.ObjectId);
				if (i >= 0) rows[i] = copy; else rows.Add(copy);
			}
		}

		// Reloads obj's fields from its stored copy; false when it was never saved.
		internal static bool Load(ParseObject obj)
		{
			lock (gate)
			{
				List<ParseObject> rows;
				ParseObject stored = classes.TryGetValue(obj.ClassName, out rows) ? rows.Find(r => r.ObjectId == obj.ObjectId) : null;
				if (stored == null) return false;
				obj.data.Clear();
				foreach (KeyValuePair<string, object> kv in stored.data) obj.data[kv.Key] = kv.Value;
				return true;
			}
		}

		// Fresh copies of the stored objects of a class, as a query returns them.
		internal static List<ParseObject> All(string className)
		{
			lock (gate)
			{
				List<ParseObject> rows;
				return classes.TryGetValue(className, out rows) ? rows.ConvertAll(Copy) : new List<ParseObject>();
			}
		}

		static ParseObject Copy(ParseObject obj)
		{
			ParseObject copy = new ParseObject(obj.ClassName);
			copy.ObjectId = obj.ObjectId;
			foreach (KeyValuePair<string, object> kv in obj.data) copy.data[kv.Key] = kv.Value;
			return copy;
		}
	}
}
