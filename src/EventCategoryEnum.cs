// Event categories, parsed case-insensitively from the Parse event data; the values follow Common.eventBannerIDs' groups.
public enum EventCategoryEnum
{
	WIN = 0,
	NITRO = 1,
	GOLD = 2,
	TRANSFORMER = 3,
	SCREW = 4,
	DISTANCE = 5,
	DODGE = 6,
	KILL = 7
}
