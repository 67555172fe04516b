/*
 * Switches a button between two states: InvisibleButton disables its BoxCollider and
 * UIButtonColor, applies disableMat and turns the label black; VisibleButton re-enables both,
 * applies enableMat and turns the label white.
 */
using UnityEngine;

public class ButtonControl : MonoBehaviour
{
    public Material disableMat;
    public Material enableMat;
    public Renderer bgRender;
    public UILabel _text;

    public void InvisibleButton()
    {
        gameObject.GetComponent<BoxCollider>().enabled = false;
        gameObject.GetComponent<UIButtonColor>().enabled = false;
        bgRender.material = disableMat;
        _text.color = Color.black;
    }

    public void VisibleButton()
    {
        gameObject.GetComponent<BoxCollider>().enabled = true;
        gameObject.GetComponent<UIButtonColor>().enabled = true;
        bgRender.material = enableMat;
        _text.color = Color.white;
    }
}
