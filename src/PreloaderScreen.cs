/*
 * Runs the startup sequence. It keeps the screen awake, starts tracking, then fades a logo screen
 * in, holds it 1.5 seconds and fades it out. It then fades in the game loading screen, checks the
 * connection and loads the scene at build index 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Helpers;
using UI;
using UnityEngine.SceneManagement;

public class PreloaderScreen : MenuBase
{
    [SerializeField] private CanvasGroup gameLoadingScreen;
    [SerializeField] private CanvasGroup syneNexLoadingScreen;

    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        GoogleAnalytics.StartTracking();

        StartCoroutine(ShowSyneNexLogo());
    }

    IEnumerator ShowSyneNexLogo()
    {
        syneNexLoadingScreen.alpha = 0;
        gameLoadingScreen.alpha = 0;

        syneNexLoadingScreen.gameObject.SetActive(true);
        gameLoadingScreen.gameObject.SetActive(false);

        while (syneNexLoadingScreen.alpha < 1)
        {
            // A rate of 2 per second reaches full opacity in about half a second. The fade-out at
            // rate 3 takes about a third of a second, and the loading fade at rate 1 takes about
            // one second.
            syneNexLoadingScreen.alpha += Time.deltaTime * 2;
            yield return null;
        }

        yield return new WaitForSeconds(1.5f);

        while (syneNexLoadingScreen.alpha > 0)
        {
            syneNexLoadingScreen.alpha -= Time.deltaTime * 3;
            yield return null;
        }

        syneNexLoadingScreen.gameObject.SetActive(false);
        gameLoadingScreen.gameObject.SetActive(true);

        while (gameLoadingScreen.alpha < 1)
        {
            gameLoadingScreen.alpha += Time.deltaTime * 1;
            yield return null;
        }

        Application.targetFrameRate = 1;

        StartCoroutine(SetupInitialization());
    }

    IEnumerator SetupInitialization()
    {
        GameSettings.haveInternetConnection = Utility.CheckInternetConnection();

        // A failed first check gets one retry after a second, and the stored flag keeps whatever
        // that second check returns.
        if (!GameSettings.haveInternetConnection)
        {
            yield return new WaitForSeconds(1.0f);

            GameSettings.haveInternetConnection = Utility.CheckInternetConnection();
        }

        yield return new WaitForSeconds(1.0f);

        SceneManager.LoadScene(1);
    }
}
