/*
 * Keeps one persistent manager across scene loads. In debug builds it turns on and initializes the
 * reporter log viewer, and in other builds it deactivates the reporter. The static Instance is
 * found lazily by a GameObject named exactly after this type, or it is set in Awake when none is
 * found.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnityLogsViewerManager : MonoBehaviour
{
    public GameObject reporter;

    private static UnityLogsViewerManager _instance;
    public static UnityLogsViewerManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = GameObject.Find(typeof(UnityLogsViewerManager).Name);
                if (go != null)
                {
                    _instance = go.GetComponent<UnityLogsViewerManager>();
                }
            }
            return _instance;
        }

        private set
        {
            _instance = value;
        }
    }

    void Awake()
    {   
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        // The object survives scene loads in every build, so the reporter's active state is
        // decided only once, here.
        DontDestroyOnLoad(gameObject);

        if (Debug.isDebugBuild)
        {
            reporter.SetActive(true);
            reporter.GetComponent<Reporter>().Initialize();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            reporter.SetActive(false);
        }
    }
}
