// One row of an event's leaderboard, as ParseHandler reads it from the server.
public class EventLeaderBoardScore
{
	public string racerName;
	public int eventScore;
}
