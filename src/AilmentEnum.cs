// Ailment numbers (Ailment.SetAilment) by name; Knocked, Soaked and Eletric have no implementation there.
public enum AilmentEnum
{
	Stun = 3,
	Speed = 5,
	Slow = 6,
	Handling = 7,
	Boost = 9,
	Transform = 12,
	Knocked = 17,
	Soaked = 18,
	Eletric = 19
}
