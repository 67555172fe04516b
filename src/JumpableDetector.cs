/*
 * When a collider on layer 10 enters the trigger, casts a 3-unit ray along the car's forward axis
 * from each transform in jumpSpaceCheckLines against layers 12 and 24, clearing isSpaceForJump at
 * the first hit.
 */
using UnityEngine;

public class JumpableDetector : MonoBehaviour
{
    public Transform[] jumpSpaceCheckLines;

    private Transform carTransform;
    private Car carScript;

    private int layerMask;
    private int resetLayerMask;

	void Awake()
	{
        // The car is the root of this object's hierarchy, found once in Awake.
        carTransform = transform.root;
        carScript = carTransform.GetComponent<Car>();

        layerMask = (1 << 12) | (1 << 24);

        resetLayerMask = 1 << 0;
	
	}
	
	void Start()
	{
	
	}

    void Update()
    {

       
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 10)
        {
            bool isSpaceForJump = true;

            for (int i = 0; i < jumpSpaceCheckLines.Length; i++)
            {
                if (Physics.Raycast(jumpSpaceCheckLines[i].position, carTransform.forward, 3f, layerMask))
                {
                    isSpaceForJump = false;
                    break;
                }
            }

            if (isSpaceForJump)
            {
            }
        }
    }
}
