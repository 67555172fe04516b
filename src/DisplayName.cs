/*
 * Keeps a name label facing the camera and scales it with distance. In deathmatch the text turns
 * red. CreateMedalIcon attaches a medal prefab above the label.
 */
using UnityEngine;

public class DisplayName : MonoBehaviour 
{
	private Transform myTransform;
	private Vector3 origionalScale;
	
	void Start () 
	{
		myTransform = transform as Transform;
		origionalScale = myTransform.localScale;
		
		if(GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
		{
			TextMesh textComponent = GetComponentInChildren<TextMesh>();
			
			textComponent.color = Color.red;
			textComponent.fontStyle = FontStyle.Normal;
		}
	}
	
	public void CreateMedalIcon(int medalLevel)
	{
		if(medalLevel > 0)
		{
			if(medalLevel > 30)
			{
				medalLevel = 30;
			}
			// Levels are capped at 30 and paired by integer division: 1 and 2 load MedalBG1, 3 and
			// 4 load MedalBG2, and 29 and 30 load MedalBG15.
			string iconPath = "Prefabs/MedalBG" + (medalLevel + 1)/2;
			GameObject medalIcon = (GameObject)Instantiate(Resources.Load(iconPath),Vector3.zero, Quaternion.identity);
			medalIcon.transform.parent = transform;
			medalIcon.transform.localPosition = new Vector3(0, 0.7f, 0);
			medalIcon.transform.localRotation = Quaternion.Euler(Vector3.zero);
			medalIcon.transform.localScale = new Vector3(2.375f, 3f, 5f);
		}	
	}
	
	void Update () {
		myTransform.forward = CameraControl.ChildCamera.forward;
		// Scale factor is squared distance over 1600, clamped to 1..3: it is 1 up to 40 units away
		// and reaches 3 at about 69.3 units.
		float distance = (myTransform.position - CameraControl.ParentCamera.position).sqrMagnitude/1600f;
		if(distance > 3)
			distance = 3;
		if(distance < 1)
			distance = 1;
		myTransform.localScale = distance*origionalScale;
	}
}
