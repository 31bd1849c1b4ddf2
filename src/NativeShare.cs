/*
 * Captures the screen, shows it in a UI image and shares it through an Android send intent.
 * TakeScreenShot is a coroutine: it reads the finished frame into a texture, saves a file under
 * the persistent data path, waits the given delay, then shows the texture as a sprite and scales
 * in the share panel if the game is over. SaveScreenshot keeps only the newest file by remembering
 * its name in PlayerPrefs and deleting the previous one. ShareScreenshotWithText uses the name
 * from the latest capture, so a capture must run before sharing.
 */
using System;
using System.Collections;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class NativeShare : MonoBehaviour
{
	public static NativeShare Instance;

	public string screenshotName;
	/// <summary>
	/// Kept between captures so the previous texture and its sprite can be destroyed before a new
	/// one is made.
	/// </summary>
	private Texture2D screenshotTexture;

	public Image screenshotUIImage;

	private string lastImageTaken;

	public RectTransform uiParent;


	void Awake()
	{
		Instance = this;
	}


	/// <summary>
	/// The file name comes from the game time with dots removed, so a capture at 12.5 s becomes
	/// "Handbrake125.png".
	/// </summary>
	public IEnumerator TakeScreenShot(float delayOnShow)
	{
		// ReadPixels must run after the frame has finished rendering, which is why the coroutine
		// waits for end of frame first.
		yield return new WaitForEndOfFrame();
		screenshotName = "Handbrake" + Time.time.ToString();
		screenshotName = screenshotName.Replace(".", string.Empty);
		screenshotName += ".png";

			// Frees the last run's screenshot before the new one replaces it.
			if(screenshotTexture)
			{
				Destroy(screenshotUIImage.sprite);
				Destroy(screenshotTexture);
			}
			screenshotTexture = new Texture2D(Screen.width, Screen.height);
			screenshotTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		

		SaveScreenshot (screenshotName);
		yield return new WaitForSeconds(delayOnShow);
		// The pixels are read before the delay but only uploaded and shown after it.
		screenshotTexture.Apply();
		screenshotUIImage.sprite = Sprite.Create(screenshotTexture, new Rect(0f, 0f, screenshotTexture.width, screenshotTexture.height), new Vector2(0.5f, 0.5f));
		screenshotUIImage.SetAllDirty();
		screenshotUIImage.gameObject.SetActive(true);

		if(GameManager.Instance.gameState == GameManager.GameState.gameOver)
		{
			uiParent.gameObject.SetActive(true);
			uiParent.DOScale(1f, 0.5f);
		}
		
	}

	private void SaveScreenshot(string filename)
	{
		// On mobile, Unity writes a bare file name under the persistent data path, so both
		// branches produce the path that ShareScreenshotWithText later rebuilds.
		if(Application.isMobilePlatform)
		{
			Application.CaptureScreenshot(filename);
		}
		else
		{
			Application.CaptureScreenshot(Application.persistentDataPath + "/" + filename);
		}

		// An empty name means no earlier capture is recorded, so there is nothing to delete.
		lastImageTaken = PlayerPrefs.GetString("lastImageTaken");
		if(lastImageTaken != string.Empty)
		{
			string lastImageFilepath = Application.persistentDataPath + "/" + lastImageTaken;
			if(File.Exists(lastImageFilepath))
			{
				File.Delete(lastImageFilepath);
			}
		}
		
		PlayerPrefs.SetString("lastImageTaken", filename);
		
	}

	public void HideScreenshot(float delay)
	{
		// Scales the panel out after the delay, and hides both the panel and the image only once
		// that tween completes.
		uiParent.DOScale(0f, 0.5f).SetDelay(delay).OnComplete(DeactivateScreenshot);
	}

	public void DeactivateScreenshot()
	{
		uiParent.gameObject.SetActive(false);
		screenshotUIImage.gameObject.SetActive(false);
	}

	public void ShareScreenshotWithText(string text)
	{
		string screenShotPath = Application.persistentDataPath + "/" + screenshotName;

		Share(text, screenShotPath, "", "");	
	}



	/// <summary>
	/// Builds an ACTION_SEND intent with the PNG as a file URI stream plus the text, then opens the
	/// system chooser with the subject as its title. This only works on Android.
	/// </summary>
	public void Share(string shareText, string imagePath, string url, string subject = "")
	{
			// Create intent for action send
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			AndroidJavaObject intentAcs = new AndroidJavaObject("android.content.Intent");
			intentAcs.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

			// Create image URI to add in intent
			AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
			AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);



			

			intentAcs.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
			intentAcs.Call<AndroidJavaObject>("setType", "image/png");
			intentAcs.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);

			// Create Unity's current activity
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

			AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentAcs, subject);
			currentActivity.Call("startActivity", jChooser);
	}


	


	void Update()
	{
		if(Input.GetKeyDown(KeyCode.T))
		{
			// The T key saves an extra capture at four times the screen resolution.
			Application.CaptureScreenshot(Application.persistentDataPath + "/Valet" + Time.time.ToString() + ".png", 4);
		}
	}

}
