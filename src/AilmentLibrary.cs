// Ailment numbers (Ailment.SetAilment) by name: BURN burns, DART marks a car carried off its own control (like a nitro flight).
public class AilmentLibrary
{
	public enum AilmentNumber
	{
		BURN = 2,
		DART = 10
	}
}
