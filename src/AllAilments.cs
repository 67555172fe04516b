// Ailment numbers (Ailment.SetAilment) by name: ARounds spins a car and puts it back in place.
public enum AllAilments
{
	ARounds = 11
}
