// Animated images; the name is the folder under Resources/Textures/GUI/Gif.
public enum GIFTNAMEENUM
{
	Star = 0,
	TankRun = 1
}
