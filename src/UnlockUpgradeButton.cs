/*
 * Shows or hides one upgrade button for the showroom's selected tank and sets its image from a
 * shared list.
 */
using UnityEngine;

public class UnlockUpgradeButton: MonoBehaviour
{
    public UITexture textMesh;

    public UITexture texTank;

    private int buttonIndex;

    private void Awake()
    {
        // The button index is the number that follows the first 11 characters of the GameObject's
        // name.
        buttonIndex = int.Parse(this.name.Substring(11));
        ShowRoomManager.UpgradeButtons.Add(this);
    }


    // Use this for initialization
    void Start() 
    {
        UpdateUnlockStatus();
    }

    public void UpdateUnlockStatus() 
    {
            bool haveUpgrade = GameManager.HaveTankType(ShowRoomManager.selectedTankIndex +1 , buttonIndex);
            if (!haveUpgrade)
            {
				this.gameObject.SetActive(false);
                return;
            }
            
            this.gameObject.SetActive(true);
 			// Images are stored ten per tank, so tank index 2 and button 3 pick entry 23. Tank
 			// numbers passed to GameManager are one-based.
 			texTank.material = ShowRoomManager.ListUpgradeTankImage[ShowRoomManager.selectedTankIndex*10 + buttonIndex];
            bool unlocked = GameManager.IsTankUnlocked(ShowRoomManager.selectedTankIndex + 1, buttonIndex);

            // Either way, textMesh ends disabled when the upgrade is unlocked and enabled when it
            // is locked.
            if (unlocked)
            {
                textMesh.enabled = false;
            } else 
            {
                textMesh.enabled = false;
                textMesh.enabled = true;
            }
    }
}
