// The game's record of an event the player took part in: its name, description and best score (PlayerData stores "desc;score" under the name).
public class EventInfo
{
	public string eventName;
	public string eventDesciprtion;
	public int score;
}
