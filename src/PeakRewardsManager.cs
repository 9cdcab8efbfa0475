/*
 * Holds inspector data: mountain indices, reward bunnies and a star prefab. When unset, Instance
 * finds the GameObject named after the class. Awake registers the first instance and does not
 * persist it or destroy any duplicates.
 */
using UnityEngine;

public class PeakRewardsManager : MonoBehaviour {
    public int[] mountainIndices;
    public Bunny[] rewardBunnies;
    public GameObject peakRewardStarPrefab;

    private static PeakRewardsManager _instance;
    public static PeakRewardsManager Instance {
        get {
            if (_instance == null) {
                GameObject container = GameObject.Find(typeof(PeakRewardsManager).Name);
                if (container != null) {
                    _instance = container.GetComponent<PeakRewardsManager>();
                }
            }
            return _instance;
        }
        private set { _instance = value; }
    }

    private void Awake() {
        if (Instance == null) {
            Instance = this;
        }
    }
}
