// AIController's states: driving as seen, or simulated while out of view.
public enum AISTATE
{
	Visible = 0,
	Simulating = 1
}
