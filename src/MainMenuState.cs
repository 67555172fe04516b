// The panels of the main menu (underscores avoid the keywords continue and event).
public enum MainMenuState
{
	main = 0,
	startgame = 1,
	_continue = 2,
	setting = 3,
	help = 4,
	rank = 5,
	dailymission = 6,
	_event = 7,
	multiplay = 8
}
