using UnityEngine;
using UnityEngine.SceneManagement;

/*
 * Loading Screen Manager
 * 
 * Manages the loading screen scene which comes before the start menu.
 */


/// <summary>
/// Class to manage the loading screen.
/// </summary>
public class LoadingScreenManager : MonoBehaviour {
    /// <summary> Screen time.</summary>
    public float screenTime;
    /// <summary> next screen to load after we're done.</summary>
    public string nextScreen;

    /// <summary> Fat bunny title prefab. </summary>
    [Header("Title")]
    public GameObject Title_FatBunny;

    /// <summary> Kawaii bunny title prefab. </summary>
    public GameObject Title_KawaiiBunny;

    /// <summary> start time used to calc when we go to the next scene.</summary>
    private float startTime;

    /// <summary>
    /// Sets up the screen time if not already.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 60;
        startTime = Time.time;
        screenTime = screenTime > 0 ? screenTime : 3;
        Title_FatBunny.SetActive(PublisherManager.Instance.ActiveBranding != PublisherManager.BrandingOptions.DORSALIO_KAWAIIBUNNY);
        Title_KawaiiBunny.SetActive(PublisherManager.Instance.ActiveBranding == PublisherManager.BrandingOptions.DORSALIO_KAWAIIBUNNY);
    }

    // Update is called once per frame
    void Update () {
		if(Time.time - startTime > screenTime)
        {
            SceneManager.LoadScene(nextScreen);
        }
	}
}
