using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controle the blocks to open when it be hit.
/// </summary>
public class BlockEvent : MonoBehaviour 
{
    Transform myTransform;
    bool isShot = false;

    Vector3 origionalPos;
    Quaternion origionalRot;
	
    public Transform beforeWayPoint;
    public Transform afterWayPoint;

    BlockDetector blockDetectorScript;
	// Use this for initialization
	void Start () {
        //Store original transform
        myTransform = transform;
        origionalPos = transform.position;
        origionalRot = transform.rotation;

        blockDetectorScript = myTransform.parent.GetComponentInChildren<BlockDetector>();
	}

    //Hit event
    public void OnHit(Car shooter, Vector3 hitPoint)
    {
        //Let block rollover
        isShot = true;
        myTransform.rigidbody.isKinematic = false;
        // Radius 1 around the hit point; physics then lets the block fall open.
        myTransform.rigidbody.AddExplosionForce(2000f, hitPoint, 1);

        // The block is listed once however often it is hit; ResetTransform removes that one
        // entry.
        if (!TrackManager.OpenedBlocks.Contains(this))
            TrackManager.OpenedBlocks.Add(this);

        //Block opened, the tanks must reassign way point 
        blockDetectorScript.OnBlockOpen();
    }

    public Transform GetNextWayPoint(Transform currentWayPoint)
    {
        // Only the before-waypoint leads through the opened block; any other returns null.
        if (currentWayPoint == beforeWayPoint)
        {
            return afterWayPoint;
        }
        else
        {
            return null;
        }
    }

    //Reset block transform when tank is out
    public void ResetTransform()
    {
        if (isShot)
        {
            isShot = false;
            myTransform.position = origionalPos;
            myTransform.rotation = origionalRot;
            myTransform.rigidbody.isKinematic = true;

            TrackManager.OpenedBlocks.Remove(this);
        }
    }
}
