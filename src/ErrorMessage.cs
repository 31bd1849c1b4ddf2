/*
 * Runs a single popup with a title and a body. ShowErrorMessage shows it after a delay.
 * HideErrorMessage restores the start UI, based on the error type saved when the popup was shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ErrorMessage : MonoBehaviour
{
    public enum ErrorType
    {
        None,
        GameOverTip,
        LeaderboardError,
        PurchaseError
    }

    public static ErrorMessage Instance;
    public bool showing;
    public Text title;
    public Text body;

    private UIObject uiObject;
    private ErrorType errorType;

    void Awake()
    {
        Instance = this;
        uiObject = GetComponent<UIObject>();
        // The popup starts hidden.
        gameObject.SetActive(false);
    }

    public void ShowErrorMessage(string titleText, string bodyText, float delay, ErrorType _errorType)
    {
        // The object must be active first, because Unity will not start a coroutine on an inactive
        // object.
        gameObject.SetActive(true);

        StartCoroutine(ShowErrorMessageCoroutine(titleText, bodyText, delay, _errorType));
    }

    IEnumerator ShowErrorMessageCoroutine(string titleText, string bodyText, float delay, ErrorType _errorType)
    {
        yield return new WaitForSeconds(delay);

        showing = true;
        errorType = _errorType;

        // Purchase errors keep the start UI visible, so closing one restores nothing.
        if (errorType != ErrorType.PurchaseError)
        {
            UIManager.Instance.HideStartUI();
        }
        title.text = titleText;
        body.text = bodyText;
        uiObject.Show(0f, false);
    }

    public void HideErrorMessage()
    {
        showing = false;
        uiObject.Hide(0f, true);

        // A game-over tip restores tap-to-begin and the start navigation. A leaderboard error
        // restores only tap-to-begin.
        if (errorType == ErrorType.GameOverTip)
        {
            UIManager.Instance.ShowTapToBeginJustUI();
            UIManager.Instance.ShowStartNav(0.5f, false);
        }
        else if (errorType == ErrorType.LeaderboardError)
        {
            UIManager.Instance.ShowTapToBeginJustUI();
        }
    }
}
