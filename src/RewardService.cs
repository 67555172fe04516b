// Offer-wall services whose rewards GameManager and PHPHandler check.
public enum RewardService
{
	Tapjoy = 0,
	AdColony = 1,
	Flurry = 2
}
