// Stand-in for PUN's PhotonMessageInfo: when (on PhotonNetwork.time) a message or RPC was sent.
public class PhotonMessageInfo
{
	public PhotonMessageInfo(double timestamp) { this.timestamp = timestamp; }

	public double timestamp { get; private set; }
}
