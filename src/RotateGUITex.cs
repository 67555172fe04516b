/*
 * Draws a GUITexture's image through OnGUI, rotated about a pivot by an angle that FixedUpdate
 * advances once a delay has run out. Awake captures the texture, turns its pixel inset into a
 * screen rect and normalizes the start and end angles. Start then hides the component so only the
 * rotated copy shows.
 */
using UnityEngine;

public class RotateGUITex : MonoBehaviour {

    // delay before start 
    public float rotateDelay = 1f;
    // rotation speed
    public float rotateSpeed = 10f;
    // angle the rotation starts at
    public float startDegree = -90f;
    // angle the rotation ends at
    public float endDegree = 90f;
    // clockwise or not
    public bool isClockwise = true;

    // update the rotation continually
    public bool isLoop = false;



    private GUITexture guiTex;
    private Texture origionalTex;
    private Rect origionalRect;

    public Vector2 pivot;
    private float currentDegree;

    private int depth;

    void Awake() {
        depth = (int)transform.position.z;
        guiTex = guiTexture;
        origionalTex = guiTex.texture;
        // pixelInset is measured from screen centre with y pointing up, so this shifts it to a
        // top-left origin and flips y; on an 800x600 screen, inset (-50,-20,100,40) gives x=350,
        // y=280.
        origionalRect = new Rect(guiTex.pixelInset.x + Screen.width / 2f, Screen.height / 2f - guiTex.pixelInset.y - guiTex.pixelInset.height, guiTex.pixelInset.width, guiTex.pixelInset.height);
        
        if (startDegree < 0)
        {
            startDegree += 360f;
        }
        if (endDegree <= 0)
        {
            endDegree += 360;
        }
        // Places the end angle on the side the rotation turns towards.
        if (isClockwise && endDegree < startDegree)
        {
            // For example, start -90 and end 90 become 270 and 450, a 180-degree clockwise sweep.
            endDegree += 360f;
        }
        if (!isClockwise && endDegree > startDegree)
        {
            endDegree -= 360f;
        }
        currentDegree = startDegree;
    }

    void Start () {
        guiTexture.enabled = false;
	}

    void FixedUpdate () {
        // Rotation starts on the first fixed step after the countdown reaches zero or below.
        if (rotateDelay <= 0)
        {
            if (isClockwise)
            {
                currentDegree += rotateSpeed * Time.fixedDeltaTime;
                if (!isLoop && currentDegree > endDegree)
                    currentDegree = endDegree;
            }
            else
            {
                currentDegree -= rotateSpeed * Time.fixedDeltaTime;
                if (isLoop && currentDegree < 0)
                {
                    currentDegree += 360;
                }
                if (!isLoop && currentDegree < endDegree)
                    currentDegree = endDegree;
            }
        }
        else
        {
            rotateDelay -= Time.fixedDeltaTime;
        }
    }

    void OnGUI()
    {
        // The transform's z position sets draw order among GUI layers.
        GUI.depth = depth;
        // The pivot is an offset from the rect's top-left corner; the matching negative rotation
        // below restores GUI.matrix for later drawing.
        GUIUtility.RotateAroundPivot(currentDegree, pivot + new Vector2(origionalRect.x, origionalRect.y));
        GUI.DrawTexture(origionalRect, origionalTex);
        GUIUtility.RotateAroundPivot(-currentDegree, pivot + new Vector2(origionalRect.x, origionalRect.y));
    }
}
