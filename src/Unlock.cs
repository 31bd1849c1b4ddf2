using UnityEngine;

[System.Serializable]
public class Unlock {

    public string unlockName;
    public string unlockID;
    public string unlockDescription;
    
    public UnlockCriteriaType unlockCriteriaType;
    public int unlockCriteriaCount;

    public GameObject hat;
    public GameObject weaponLeft;
    public GameObject weaponRight;

    public bool showProgress;

    public bool unlocked;

    public bool startsUnlocked;

    public Material costumeMaterial;

    /// <summary>
    /// Reads the status stored by SetUnlockStatus and sets unlocked from it. A costume that starts
    /// unlocked counts as unlocked and seen while nothing is stored.
    /// </summary>
    public UnlockStatus CheckUnlockStatus () {
        UnlockStatus status = (UnlockStatus)PlayerPrefs.GetInt(this.unlockID + ":Status");
        if (startsUnlocked && !PlayerPrefs.HasKey(this.unlockID + ":Status")) {
            status = UnlockStatus.Unlocked_Seen;
        }
        this.unlocked = status != UnlockStatus.NotUnlocked;

        return status;
    }

    public void SetUnlockStatus(UnlockStatus status) {
        // Stored per ID under "<unlockID>:Status", so duplicate IDs share one value.
        PlayerPrefs.SetInt(this.unlockID + ":Status", (int)status);
    }
}
