using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Control the detector of blockfall. If tank entered, the detector will detect the tank and let the block in front of tank opend.
/// </summary>
public class BlockDetector : MonoBehaviour {

    Transform blockParentTransform;//All block parent transform
    /// <summary>
    /// Collected once in Start, from siblings under the same parent.
    /// </summary>
    List<BlockEvent> blockEventScripts = new List<BlockEvent>();//All BlockEvent scripts of block

    List<Transform> tanksInDetector = new List<Transform>();//The tanks entered detector

    Dictionary<Transform, int> colliderCounts = new Dictionary<Transform, int>();//Colliders of each tank inside detector

	// Use this for initialization
	void Start () {

        //Get All blocks' BlockEvent script
        blockParentTransform = transform.parent;

        for (int i = 0; i < blockParentTransform.childCount; i++)
        {
            BlockEvent tmpScript = (blockParentTransform.GetChild(i)).GetComponent<BlockEvent>();

            if (tmpScript != null)
            {
                blockEventScripts.Add(tmpScript);
            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        // The root is used so several colliders on one car count as one entry.
        if (other.tag == "Car")
        {
            int count;
            colliderCounts.TryGetValue(other.transform.root, out count);
            colliderCounts[other.transform.root] = count + 1;
            //Add tank transform to list
            if (!tanksInDetector.Contains(other.transform.root))
            {
                tanksInDetector.Add(other.transform.root);

                //Let tank knows which block behind it
                other.transform.root.GetComponent<Car>().BlockParentTransform = blockParentTransform;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Car")
        {
            int count;
            colliderCounts.TryGetValue(other.transform.root, out count);
            if (count > 1)
            {
                colliderCounts[other.transform.root] = count - 1;
                return;
            }
            colliderCounts.Remove(other.transform.root);
            //Remove tank transform from list
            if (tanksInDetector.Contains(other.transform.root))
            {
                tanksInDetector.Remove(other.transform.root);

                //Reset tank's BlockParentTransform value
                other.transform.root.GetComponent<Car>().BlockParentTransform = null;
            }
        }

        //If no tank in detector, reset all blocks' transform
        if (tanksInDetector.Count == 0)
        {
            for (int i = 0; i < blockEventScripts.Count; i++)
            {
                blockEventScripts[i].ResetTransform();
            }
        }
    }

    /// <summary>
    /// Only AI cars get the notice; cars without an AIController are skipped.
    /// </summary>
    public void OnBlockOpen()
    {
        //If there are tanks in detector, reassign way points
        for (int i = 0; i < tanksInDetector.Count; i++)
        {
			AIController tmpScript = tanksInDetector[i].GetComponent<AIController>();

            if (tmpScript != null)
            {				
                tmpScript.OnBlockOpen();
            }
        }
    }
}
