// Stand-in for the game's league server (ranking.php): the scores it was sent are the scores it ranks.
// Each racer (by device) plays in a league tier (0 bronze .. 3 diamond); a finish earns points by
// position. `select` answers the weekly and all-time tables in the client's format
// (weekly:::alltime, each diamond&gold&silver&bronze&user); names go out as they came in. At the end of a
// week the top three of each tier earn screws (the reward list RankingTableGUI shows) and move up a
// tier; `check_reward` answers "rank:tier:screws" for one reward owed, once, or "0".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

public partial class Backend
{
	class Racer
	{
		public string Name;
		public int Tier, WeekRaces, WeekScore, Races, Score;
	}

	// Points for finishing 1st, 2nd, ...; later places earn none but the race counts.
	static readonly int[] PositionPoints = { 10, 6, 4, 2, 1 };

	readonly Dictionary<string, Racer> racers = new Dictionary<string, Racer>();
	readonly List<KeyValuePair<string, string>> rewardsOwed = new List<KeyValuePair<string, string>>();
	int week = CalendarWeek();

	static int CalendarWeek()
	{
		DateTime now = DateTime.UtcNow;
		return ISOWeek.GetYear(now) * 100 + ISOWeek.GetWeekOfYear(now);
	}

	string Ranking(Dictionary<string, string> form)
	{
		if (CalendarWeek() != week) EndWeek();
		string device = Field(form, "deviceID");
		switch (Field(form, "action"))
		{
		case "update":
			int position;
			if (device == "" || !int.TryParse(Field(form, "posittion"), out position) || position < 1) return "ERROR";
			Racer r;
			if (!racers.TryGetValue(device, out r)) racers[device] = r = new Racer();
			r.Name = Field(form, "name");
			int points = position <= PositionPoints.Length ? PositionPoints[position - 1] : 0;
			r.WeekRaces++; r.Races++;
			r.WeekScore += points; r.Score += points;
			return "OK";
		case "select":
			return Tables(device, true) + ":::" + Tables(device, false);
		case "check_reward":
			int i = rewardsOwed.FindIndex(p => p.Key == device);
			if (i < 0) return "0";
			string reward = rewardsOwed[i].Value;
			rewardsOwed.RemoveAt(i);
			return reward;
		}
		return "ERROR";
	}

	// A tier's table, best first: this week's racers by weekly score, or everyone by all-time score.
	List<KeyValuePair<string, Racer>> Table(int tier, bool weekly)
	{
		return racers.Where(p => p.Value.Tier == tier && (!weekly || p.Value.WeekRaces > 0))
			.OrderByDescending(p => weekly ? p.Value.WeekScore : p.Value.Score).ThenBy(p => p.Value.Name, StringComparer.Ordinal).ToList();
	}

	string Tables(string device, bool weekly)
	{
		StringBuilder sb = new StringBuilder();
		for (int tier = 3; tier >= 0; tier--)
		{
			foreach (KeyValuePair<string, Racer> p in Table(tier, weekly))
				sb.Append(p.Value.Name).Append(':').Append(weekly ? p.Value.WeekRaces : p.Value.Races)
					.Append(':').Append(weekly ? p.Value.WeekScore : p.Value.Score).Append(';');
			sb.Append('&');
		}
		Racer me;
		if (racers.TryGetValue(device, out me))
		{
			int rank = Table(me.Tier, weekly).FindIndex(p => p.Key == device) + 1;
			sb.Append(me.Name).Append(':').Append(rank).Append(':').Append(weekly ? me.WeekRaces : me.Races)
				.Append(':').Append(weekly ? me.WeekScore : me.Score).Append(':').Append(me.Tier);
		}
		return sb.ToString();
	}

	// Closes the league week (the calendar does it on the first request of a new week): the top three
	// of each tier who scored earn (index + 1) * 50 screws, index = 2 for 1st, 1 for 2nd, 0 for 3rd,
	// plus the tier, and move up a tier; weekly scores start again.
	public void EndWeek()
	{
		lock (this)
		{
			week = CalendarWeek();
			List<Racer> promoted = new List<Racer>();
			for (int tier = 0; tier <= 3; tier++)
			{
				List<KeyValuePair<string, Racer>> table = Table(tier, true);
				for (int rank = 1; rank <= 3 && rank <= table.Count && table[rank - 1].Value.WeekScore > 0; rank++)
				{
					int screws = ((3 - rank) + tier + 1) * 50;
					rewardsOwed.Add(new KeyValuePair<string, string>(table[rank - 1].Key, rank + ":" + tier + ":" + screws));
					promoted.Add(table[rank - 1].Value);
				}
			}
			foreach (Racer r in promoted) r.Tier = Math.Min(3, r.Tier + 1);
			foreach (Racer r in racers.Values) r.WeekRaces = r.WeekScore = 0;
		}
	}
}
