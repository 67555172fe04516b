// Stand-in for PUN's PhotonStream: the ordered values of one OnPhotonSerializeView, written by the owner and read back in the same order.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
	readonly bool write;
	readonly Queue<object> data;

	// Host API: a writing stream starts empty; a reading stream holds what a writing one sent (ToArray).
	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = incomingData == null ? new Queue<object>() : new Queue<object>(incomingData);
	}

	public bool isWriting { get { return write; } }

	public void SendNext(object obj)
	{
		if (!write)
		{
			Debug.LogError("Error: you cannot write/send to this stream as it's not writing!");
			return;
		}
		data.Enqueue(obj);
	}

	public object ReceiveNext()
	{
		if (write)
		{
			Debug.LogError("Error: you cannot read this stream as it's writing!");
			return null;
		}
		return data.Count > 0 ? data.Dequeue() : null;
	}

	public object[] ToArray() { return data.ToArray(); }
}
