// Stand-in for the Parse server's data: the saved objects of each class, in memory, in the order they were first saved, seeded from
// ParseData.json (Parse's export format: dates and pointers as {"__type": ...}); the server's clock; the server's closing of events at their end.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Parse
{
	public static class ParseStore
	{
		static readonly object gate = new object();
		static readonly Dictionary<string, List<ParseObject>> classes = new Dictionary<string, List<ParseObject>>();
		static int lastId;

		// The server's clock: the data file's date, running on with the engine's unscaled time (so runs repeat); a test may move it.
		public static DateTime ClockStart;
		public static DateTime Now { get { return ClockStart.AddSeconds(Time.realtimeSinceStartup); } }

		static ParseStore() { Reset(); }

		public static void Clear()
		{
			lock (gate) classes.Clear();
		}

		// Back to the data file's objects and clock.
		public static void Reset()
		{
			lock (gate)
			{
				classes.Clear();
				lastId = 0;
				using (Stream s = typeof(ParseStore).Assembly.GetManifestResourceStream("ParseData.json"))
				using (JsonDocument doc = JsonDocument.Parse(s))
					foreach (JsonProperty cls in doc.RootElement.EnumerateObject())
					{
						if (cls.Name == "clock") { ClockStart = Date(cls.Value.GetString()); continue; }
						List<ParseObject> rows = classes[cls.Name] = new List<ParseObject>();
						foreach (JsonElement row in cls.Value.EnumerateArray())
						{
							ParseObject obj = new ParseObject(cls.Name);
							foreach (JsonProperty f in row.EnumerateObject())
								if (f.Name == "objectId") obj.ObjectId = f.Value.GetString(); else obj.data[f.Name] = Value(f.Value);
							rows.Add(obj);
						}
					}
			}
		}

		static object Value(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.Object:
					string type = e.GetProperty("__type").GetString();
					if (type == "Date") return Date(e.GetProperty("iso").GetString());
					ParseObject pointer = new ParseObject(e.GetProperty("className").GetString());
					pointer.ObjectId = e.GetProperty("objectId").GetString();
					return pointer;
				default: return null;
			}
		}

		static DateTime Date(string iso)
		{
			return DateTime.Parse(iso, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}

		// The game's server closes an event once its end date has passed on its clock (isRunning false), which is what makes the
		// event's rank rewards claimable; answering after that moment is the same as a job that ran at it.
		static void CloseEndedEvents()
		{
			List<ParseObject> events;
			if (!classes.TryGetValue("event_list", out events)) return;
			DateTime now = Now;
			foreach (ParseObject e in events)
			{
				object end;
				if (e.data.TryGetValue("endDate", out end) && end is DateTime && (DateTime)end <= now) e.data["isRunning"] = false;
			}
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
				CloseEndedEvents();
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
