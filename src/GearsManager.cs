using UnityEngine;

public class GearsManager : MonoBehaviour {
    public Transform[] listGears;
    public float[] angleRotation;
    // Use this for initialization
    void Start()
    {
    
    }
    // Update is called once per frame
    void Update()
    {
        for (int t = 0; t < listGears.Length; t++)
        {
            // angleRotation[t] is degrees per second about world Z; the array must be at least as
            // long as listGears.
            listGears[t].RotateAround(new Vector3(0f, 0f, 1), angleRotation[t]*Time.deltaTime);
        }
    }
}
