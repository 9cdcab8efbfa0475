using System;
using UnityEngine;
using UnityEngine.Purchasing;

/*
 * LanguageManager
 * 
 * Class to control and handle all things language related.
 */
public class LanguageManager : MonoBehaviour {
    /// <summary> The Language of the device the user is currently using. </summary>
    private Language systemLanguage;

    /// <summary>
    /// Returns the Language of the device the user is currently using.
    /// </summary>
    public Language SystemLanguage
    {
        get
        {
            if(DebugOptions.ForceLanguage)
            {
                return DebugOptions.Language;
            }

            return systemLanguage;
        }
    }

    /// <summary>
    /// variable to hold static instance of LanguageManager.
    /// </summary>
    private static LanguageManager _instance;

    /// <summary>
    /// returns instance of LanguageManager or tries to find it and returns it;
    /// </summary>
    public static LanguageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = GameObject.Find(typeof(LanguageManager).Name);
                if (go != null)
                {
                    _instance = go.GetComponent<LanguageManager>();
                }
            }
            return _instance;
        }
        private set
        {
            _instance = value;
        }
    }

    //============================================================

    // Use this for initialization
    void Awake () {
        // If we have not instance, we set this one to be the instance and flag it to not be destroyed between scenes.
        if(Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        // Extract the language from the run-time system
        ExtractLanguage();
    }

    /// <summary>
    /// Method to extract the language from the run-time system
    /// </summary>
    private void ExtractLanguage()
    {
        string rawSystemLanguage = null;

        try
        {
            AndroidJavaObject languageExtractorObj = new AndroidJavaObject("velvezo.LanguageExtractor");
            rawSystemLanguage = languageExtractorObj.Call<string>("GetSystemLanguage");
            languageExtractorObj.Dispose();

            string[] split = rawSystemLanguage.Split('_');
            string baseLanguage = split[0];

            // Since chinese has many varients we need to identify if the user is in mainland China or elsewhere
            if (baseLanguage.ToLower().Equals("zh"))
            {
                systemLanguage = Language.ChineseSimplified;

                if (rawSystemLanguage.ToLower().Contains("hant") || rawSystemLanguage.ToLower().Contains("hk") || rawSystemLanguage.ToLower().Contains("mo") || rawSystemLanguage.ToLower().Contains("tw"))
                {
                    // If the raw string has Hant then we switch to traditional mandarin
                    systemLanguage = Language.ChineseTraditional;
                }
            }
            else
            {
                systemLanguage = Language.English;
            }
        }
        catch (Exception err)
        {
            Debug.LogWarning("Error extracting System Language! Defaulting to English: " + err.Message);
            systemLanguage = Language.English;
        }
    }
}
