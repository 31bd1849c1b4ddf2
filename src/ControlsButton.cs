/*
 * Drives how an on-screen control button looks. It can show a looping punch-scale tutorial hint
 * with its label, a greyed-out state at quarter alpha, or pressed and unpressed sprites.
 * ResetButton brings back normal scale, a hidden label and the color captured at startup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ControlsButton : MonoBehaviour {

	public Text text;

	public Image image;
	public Sprite buttonPressed;
	public Sprite buttonNotPressed;

	private RectTransform rectTransform;

	private Color initialColor;

	private bool pressed;

	void Awake()
	{
		init ();
	}

	private void init()
	{
		rectTransform = GetComponent<RectTransform> ();
		initialColor = image.color;
	}

	public void ShowTutorial()
	{
		ResetButton ();

		Vector3 punch = new Vector3 (0.2f, 0.2f, 0.2f);
		// SetLoops(-1) repeats the punch forever; only the DOKill in ResetButton stops it.
		rectTransform.DOPunchScale (punch, 0.5f, 1).SetLoops (-1);

		text.gameObject.SetActive (true);
	}

	public void GreyOut()
	{
		ResetButton ();
		Color color = initialColor;
		color.a = 0.25f;
		image.color = color;
	}

	public void ResetButton()
	{
		// Lets ResetButton run even before Awake has cached the RectTransform and the starting
		// color.
		if (!rectTransform) {
			init ();
		}

		rectTransform.DOKill ();
		rectTransform.localScale = Vector3.one;
		text.gameObject.SetActive (false);

		image.color = initialColor;
	}

	public void PressButton()
	{
		image.sprite = buttonPressed;
	}

	public void StopPressingButton()
	{
		image.sprite = buttonNotPressed;
	}

	public void UpdatePressed(bool isPressed)
	{
		// The sprite changes only when the pressed state flips, so calling this every frame with
		// the same value does nothing.
		if (isPressed) {
			if (!pressed) {
				PressButton ();
			}
		} else {
			if (pressed) {
				StopPressingButton ();
			}
		}

		pressed = isPressed;
	}

}
