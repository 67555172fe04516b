/*
 * On start, links each listed checkpoint back to this object through its shortcutParent.
 */
using UnityEngine;

public class ShortcutCheckpointParent : MonoBehaviour 
{
	public Checkpoint[] checkPointList;

	void Start()
	{
		for(int i = 0; i < checkPointList.Length; i++)
		{
			checkPointList[i].shortcutParent = this;
		}
	}
}
