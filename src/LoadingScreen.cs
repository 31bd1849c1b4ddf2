/*
 * Hides the loading screen the first time EndLoading is called, either by the caller or after four
 * seconds of the timeout timer. After the given delay it starts the music and the app, then
 * deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour {

    private bool loaded;
    private bool timeOutTimerStarted;
    private float timeOutTimer;

    public void StartTimeOutTimer ()
    {
        timeOutTimerStarted = true;
    }

    public void EndLoading (float delay)
    {
        // After four seconds Update calls this on every frame until the object is deactivated, and
        // this flag makes those extra calls do nothing.
        if (!loaded)
        {
            loaded = true;
            StartCoroutine(EndLoadingWithDelay (delay));
        }
    }

    IEnumerator EndLoadingWithDelay (float delay)
    {
        yield return new WaitForSeconds (delay);
        AudioManager.Instance.musicAudioSource.Play();
        UIManager.Instance.StartApp();
        gameObject.SetActive(false);
    }

    void Update ()
    {
        if (timeOutTimerStarted)
        {
            timeOutTimer += Time.deltaTime;

            if (timeOutTimer >= 4f)
            {
                EndLoading(0f);
            }
        }
    }
}
