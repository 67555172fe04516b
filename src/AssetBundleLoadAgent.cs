using UnityEngine;

/// <summary>
/// Holds material and texture-name arrays assigned in the editor.
/// </summary>
public class AssetBundleLoadAgent : MonoBehaviour {

    
	public Material[] allMaterials;

    public string[] allTexNames;

	// Use this for initialization
	void Start ()
    {
	
	}
	
    
}
