/*
 * Plays one looping frame animation at a time with immediate-mode GUI, driven through static
 * calls. PlayAnimatedImageRotate creates the manager object on first use, loads and caches the
 * frames for a gift name, then resets the frame index and timer and starts playback. Update
 * advances the frame on the interval, and OnGUI draws the current frame, rotated around the rect
 * centre when an angle is set. StopPlaying only clears the flag and leaves the cached frames in
 * place.
 */
using UnityEngine;

public class AnimatedImagesManager : MonoBehaviour
{
    /// <summary>
    /// Single instance shared by all static members. Awake sets it, or PlayAnimatedImageRotate
    /// creates it on demand; StopPlaying and CurrentImageRect need it to exist already.
    /// </summary>
    private static AnimatedImagesManager staticScript;

    private bool isPlaying;
    private Rect currentImageRect;
    private Texture[] currentImages;
    private int currentImageIndex;
    private float changeImageInterval;
    private float currentRotateAngle;

    /// <summary>
    /// Frame arrays keyed by the gift name's string, so each folder is loaded from Resources once
    /// per manager instance.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, Texture[]> imageDict = new System.Collections.Generic.Dictionary<string, Texture[]>();
    private float timeSinceLastChangeImage;

    #region Properties

    public static Rect CurrentImageRect
    {
        get { return AnimatedImagesManager.staticScript.currentImageRect; }
        set { AnimatedImagesManager.staticScript.currentImageRect = value; }
    }

    #endregion

    private void Awake()
    {
        AnimatedImagesManager.staticScript = this;
    }

    private void Update()
    {
        
        // Frames advance by at most one per Update, even when deltaTime spans several intervals.
        // The modulo keeps the remainder: with an interval of 0.1, an accumulated 0.13 leaves
        // 0.03. An interval of zero or less never advances.
        if (isPlaying && timeSinceLastChangeImage < changeImageInterval)
        {
            timeSinceLastChangeImage += Time.deltaTime;
            if (timeSinceLastChangeImage >= changeImageInterval)
            {
                timeSinceLastChangeImage %= changeImageInterval;

                currentImageIndex++;
                // Wraps to the first frame, so the animation loops until StopPlaying.
                if (currentImageIndex == currentImages.Length)
                {
                    currentImageIndex = 0;
                }
            }
        }
    }

    private void OnGUI()
    {
        if (isPlaying)
        {
            GUI.depth = -1;
            if (currentRotateAngle != 0)
            {
                GUIUtility.RotateAroundPivot(currentRotateAngle, currentImageRect.center);
            }
            GUI.DrawTexture(currentImageRect, currentImages[currentImageIndex]);
            if (currentRotateAngle != 0)
            {
                // Rotating back by the same angle restores the GUI matrix, so GUI drawn afterwards
                // is not rotated.
                GUIUtility.RotateAroundPivot(-currentRotateAngle, currentImageRect.center);
            }
        }
    }

    public static void PlayAnimatedImage(Rect _imageRect, GIFTNAMEENUM _giftName, float _changeImageInterval)
    {
        PlayAnimatedImageRotate(_imageRect, _giftName, _changeImageInterval, 0);
    }

    public static void PlayAnimatedImageRotate(Rect _imageRect, GIFTNAMEENUM _giftName, float _changeImageInterval, float rotate)
    {
        if (AnimatedImagesManager.staticScript == null)
        {
            GameObject go = new GameObject(@"AnimatedImagesManager");
            AnimatedImagesManager.staticScript = go.AddComponent<AnimatedImagesManager>();
        }

        // On a cache miss TryGetValue leaves currentImages null; it is then filled from GetImages
        // and cached below.
        bool value = AnimatedImagesManager.staticScript.imageDict.TryGetValue(_giftName.ToString(), out AnimatedImagesManager.staticScript.currentImages);
        if (!value)
        {
            AnimatedImagesManager.staticScript.currentImages = AnimatedImagesManager.staticScript.GetImages(_giftName);
            AnimatedImagesManager.staticScript.imageDict.Add(_giftName.ToString(), AnimatedImagesManager.staticScript.currentImages);
        }

        AnimatedImagesManager.staticScript.currentImageRect = _imageRect;
        AnimatedImagesManager.staticScript.currentImageIndex = 0;
        AnimatedImagesManager.staticScript.timeSinceLastChangeImage = 0;
        AnimatedImagesManager.staticScript.isPlaying = true;
        AnimatedImagesManager.staticScript.currentRotateAngle = rotate;

        AnimatedImagesManager.staticScript.changeImageInterval = _changeImageInterval;
    }

    public static void StopPlaying()
    {
        AnimatedImagesManager.staticScript.isPlaying = false;
    }

    private Texture[] GetImages(GIFTNAMEENUM giftName)
    {
        var objs = Resources.LoadAll(@"Textures/GUI/Gif/" + giftName.ToString(), typeof(Texture));
        var texs = new Texture[objs.Length];
        for (int i = 0; i < objs.Length; i++)
        {
            texs[i] = objs[i] as Texture;
        }

        return texs;
    }
}
