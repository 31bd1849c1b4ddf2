/*
 * Shows tutorial prompts for the enemy SpawnManager reports as next. It highlights the matching
 * color button, shows color instructions and text for the early spawns, and clears every prompt
 * when given null. The hazard panel also switches camera following off and on.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
	public ControlsButton red;
	public ControlsButton blue;
	public GameObject instructionsLeftGO;
	public GameObject instructionsRightGO;
	public Text instructionsLeft;
	public Text instructionsRight;
    public GameObject hazardInstructions;
    public GameObject blueInstructions;
    public GameObject redInstructions;
    public Text blueInstructionsText;
    public Text redInstructionsText;
    public bool shouldShowTutorial;
	public float scaleToFloat;
	public AttackColor currentAttackColor;

	/// <summary>
	/// Saves the enemy's color even when the tutorial is off. Prompts appear only for spawnNumber
	/// below 10, and a color other than Blue or Red highlights both buttons.
	/// </summary>
	public void UpdateTutorial(Enemy enemy)
	{
		if (enemy)
		{
			currentAttackColor = enemy.attackColor;
			if (shouldShowTutorial)
			{
				ResetButtons();
				if (enemy.spawnNumber < 10) {
					if (enemy.attackColor == AttackColor.Blue) 
					{
						blue.ShowTutorial ();
						// The color instruction panels appear only for spawns 0 to 4.
						if (enemy.spawnNumber <= 4) {
							blueInstructions.SetActive (true);
						}
					} 
					else if (enemy.attackColor == AttackColor.Red) 
					{
						red.ShowTutorial ();
						if (enemy.spawnNumber <= 4) {
							redInstructions.SetActive (true);
						}
					} 
					else 
					{
						blue.ShowTutorial ();
						red.ShowTutorial ();
					}

					// Spawn 0 gets the opening line, spawns 1 to 3 the follow-up and spawn 4 the
					// last one; later spawns leave the text as it is.
					if (enemy.spawnNumber == 0) 
					{
						SetControlsInstructionsText ("tap correct color to attack next enemy");
					} 
					else if (enemy.spawnNumber < 4) 
					{
						SetControlsInstructionsText ("...and the next one");
					} 
					else if (enemy.spawnNumber == 4) 
					{
						SetControlsInstructionsText ("ok, i think you get it");
					}
				}
			}
		}
		else
		{
			ResetButtons();
		}
	}

	public void EndTutorial()
	{
		ResetButtons();
	}

	/// <summary>
	/// Everything is cleared first so only the prompts for the current enemy show. Hiding the
	/// hazard panel here also turns camera following back on.
	/// </summary>
	private void ResetButtons()
	{
		red.ResetButton();
		blue.ResetButton();
		instructionsRightGO.SetActive (false);
		instructionsLeftGO.SetActive (false);
        redInstructions.SetActive(false);
        blueInstructions.SetActive(false);
        ShowHazardInsturctions(false);
    }

	public void StartTutorial()
	{
        SpawnManager.Instance.CheckTutorialForNextEnemy();
	}

    /// <summary>
    /// The camera stops following while the hazard panel is shown and follows again once it is
    /// hidden.
    /// </summary>
    public void ShowHazardInsturctions(bool show)
    {
        if (show)
        {
            GameManager.Instance.cameraFollow.shouldBeFollowing = false;
            
        } else
        {
            GameManager.Instance.cameraFollow.shouldBeFollowing = true;
        }
        hazardInstructions.SetActive(show);
    }

    private void SetControlsInstructionsText(string text)
    {
        redInstructionsText.text = text;
        blueInstructionsText.text = text;
    }
}
