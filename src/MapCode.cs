// The six race maps; the value indexes the per-map tables (Common.lapNosByMap, WinNumberOfMaps).
public enum MapCode
{
	City = 0,
	Seashore = 1,
	Mountain = 2,
	Wildness = 3,
	Summer = 4,
	Moon = 5
}
