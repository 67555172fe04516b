// The two forms of a transformer tank.
public enum CarFormEnum
{
	Tank = 0,
	Robot = 1
}
