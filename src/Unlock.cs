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
    /// Always marks this unlock as unlocked and still returns Locked.
    /// </summary>
    public UnlockStatus CheckUnlockStatus () {
        this.unlocked = true;

        return UnlockStatus.Locked;
    }

    public void SetUnlockStatus(UnlockStatus status) {
        // Stored per ID under "<unlockID>:Status", so duplicate IDs share one value.
        PlayerPrefs.SetInt(this.unlockID + ":Status", (int)status);
    }
}
