/*
 * Holds one checkpoint's place on the track and finds the checkpoint after it. Main-path
 * checkpoints are stored in TrackManager.checkPointTransforms. Shortcut checkpoints live in their
 * ShortcutCheckpointParent's list and carry the main-path indices where the shortcut branches off
 * and where it rejoins.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
	public Transform myTranform;
	public Vector3 eulerReset;

    /// <summary>
    /// On a shortcut, this reports the main-path checkpoint where the branch starts, while
    /// ShooterIndex reports the one where it rejoins.
    /// </summary>
    public int OfficialIndex
    {
        get { return (!isShortcutCheckPoint) ? index : startMainpathCheckpoint; }
    }

    public int ShooterIndex
    {
        get { return (!isShortcutCheckPoint) ? index : endMainpathCheckpoint; }
    }

	public int index = 0;

    public bool isEndPoint = false;

    public ShortcutCheckpointParent shortcutParent;
    public bool isEndShortcutPoint = false;
    public bool isShortcutCheckPoint = false;
    public int startMainpathCheckpoint = 0;
    public int endMainpathCheckpoint = 0;

	void Awake(){
		myTranform = transform;
	}

    /// <summary>
    /// On a shortcut, index is the position in shortcutParent.checkPointList. The last main
    /// checkpoint must have isEndPoint set, or index + 1 runs past the array instead of wrapping to
    /// 0.
    /// </summary>
    public Checkpoint GetNextCheckPoint()
    {
        if (!isShortcutCheckPoint)
        {
            if (!isEndPoint)
            {
                return TrackManager.checkPointTransforms[index + 1].GetComponent<Checkpoint>();
            }
            else
            {
                return TrackManager.checkPointTransforms[0].GetComponent<Checkpoint>();
            }
        }
        else
        {
            if (!isEndShortcutPoint)
            {
                return (shortcutParent.checkPointList[index + 1]);
            }
            else
            {
                return TrackManager.checkPointTransforms[endMainpathCheckpoint].GetComponent<Checkpoint>();
            }
            
        }
    }
}
