/*
 * Persists whether the testing panel is shown, as 1 or 0 in PlayerPrefs. The setter saves the flag
 * and shows or hides the panel, and ToggleTestingUI flips it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestingParameters : MonoBehaviour {
    public bool TestingUIEnabled {
        get {
            return PlayerPrefs.GetInt("TestingUIEnabled") == 1;
        }

        set {
            PlayerPrefs.SetInt("TestingUIEnabled", value ? 1 : 0);
            PlayerPrefs.Save();
            this.TestingUIPanel.SetActive(value);
        }
    }

    public GameObject TestingUIPanel;
    public InputField SlopeFrictionField;
    public InputField SlopeBounceField;
    public InputField PlatformFrictionField;
    public InputField PlatformBounceField;
    public InputField MinAngleField;
    public InputField MaxAngleField;
    public InputField GravityField;

    private void Start() {
        // On first run the key is written as false, so later reads find a stored value.
        if (!PlayerPrefs.HasKey("TestingUIEnabled")) {
            TestingUIEnabled = false;
        }

        this.TestingUIPanel.SetActive(TestingUIEnabled);
    }

    public void ToggleTestingUI() {
        TestingUIEnabled = !TestingUIEnabled;
    }
}
