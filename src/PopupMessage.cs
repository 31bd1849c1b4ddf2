/*
 * Shows queued text messages one at a time in a panel that slides in, stays for timeShown and
 * slides out. Messages leave the list oldest first, and the next one starts either when queued
 * while nothing is showing or when the previous one finishes sliding out. The tweens use unscaled
 * time, so messages still play while the game's time scale is changed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PopupMessage : MonoBehaviour {

	public static PopupMessage Instance;

	public List<string> popUpMessages = new List<string>();
	private UIObject uiObject;
	private bool showing;
	private RectTransform rectTransform;

	public float timeShown;

	public Text popUpText;

	void Awake()
	{
		Instance = this;
		uiObject = gameObject.GetComponent<UIObject>();
		rectTransform = GetComponent<RectTransform>();
		// Starts hidden, and appears only when a message is shown.
		gameObject.SetActive(false);
	}

	public void QueueMessage(string message)
	{
		popUpMessages.Add(message);
		CheckIfShouldShow();
	}

	private void CheckIfShouldShow()
	{
		if(!showing && popUpMessages.Count > 0)
		{
			// The message at index 0 is the oldest, and it is removed as soon as it starts
			// showing.
			ShowMessage(popUpMessages[0]);
			popUpMessages.RemoveAt(0);
		}
	}

	private void ShowMessage(string message)
	{
		gameObject.SetActive(true);
		showing = true;

		popUpText.text = message;

		// The slide-in waits 0.25 s, and the unlock sound uses the same delay so it lands with the
		// slide.
		rectTransform.DOAnchorPos(uiObject.positionVisible, 0.25f).SetUpdate(true).SetEase(Ease.OutCubic).SetDelay(0.25f).OnComplete(HideMessage);

		AudioManager.Instance.PlayClipAfterDelay(AudioManager.Instance.newCostumeUnlocked, 0.25f);
	}

	private void HideMessage()
	{
		// showing is cleared only when the slide-out actually starts, after the timeShown wait.
		rectTransform.DOAnchorPos(uiObject.positionHidden, 0.25f).SetUpdate(true).SetEase(Ease.OutCubic).SetDelay(timeShown).OnComplete(EndMessage).OnStart(SetToNotShowing);
	}

	private void SetToNotShowing()
	{
		showing = false;
	}

	private void EndMessage()
	{
		// A message queued while this one slid out is already showing and keeps the popup up.
		gameObject.SetActive(showing);
		CheckIfShouldShow();
	}




}
