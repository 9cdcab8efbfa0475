/*
 * Keeps the current Theme and the shared sprites, and re-themes the world when another bunny
 * becomes active. OnNewBunnySelected reads the active bunny's ThemeId and looks it up in the
 * ThemeDatabase. It then refreshes the terrain colours, the background mountains and the world, in
 * that order. Instance falls back to a scene object named ThemeManager when Awake has not yet run.
 */
using UnityEngine;

public class ThemeManager : MonoBehaviour {
    [SerializeField]
    private ThemeDatabase themeDatabase;

    public Sprite carrotSprite, carrotCurrencyIcon, bellSprite, ingotSprite, peachSprite, coinSprite;
    public Sprite candyGirlSprite, candyBoySprite, chalkSprite, bookSprite, beakerSprite;
    public Sprite bigDirtPatchSprite, smallDirtPatchSprite, bigGem, smallGem, lamp01;
    public Sprite chinese_couplet_simplified_1, chinese_couplet_simplified_2, chinese_couplet_traditional_1, chinese_couplet_traditional_2;

    private static ThemeManager _instance;
    public static ThemeManager Instance {
        get {
            // GameObject.Find sees only active objects, so an inactive or differently named host
            // leaves Instance null.
            if (_instance == null) {
                GameObject container = GameObject.Find(typeof(ThemeManager).Name);
                if (container != null) {
                    _instance = container.GetComponent<ThemeManager>();
                }
            }
            return _instance;
        }
        private set { _instance = value; }
    }

    public Theme CurrentTheme { get; private set; }

    /// <summary>
    /// The prop and its flipping come from the active bunny, not from CurrentTheme.
    /// </summary>
    public Sprite CurrentForegroundProp {
        get { return BunniesManager.Instance.ActiveBunny.ForegroundProp; }
    }

    public bool CanPropsBeFlipped {
        get { return BunniesManager.Instance.ActiveBunny.CanPropsBeFlipped; }
    }

    private void Awake() {
        // The first instance set or found stays; a later Awake does not replace it.
        if (Instance == null) {
            Instance = this;
        }
    }

    public void OnNewBunnySelected() {
        // A null Themes list falls back like an unknown id; for example, Disco, sixth after
        // Default, gives new Theme("Disco", 6).
        ThemeId id = BunniesManager.Instance.ActiveBunny.ThemeId;
        // A theme missing from the database keeps Theme's default colours.
        CurrentTheme = themeDatabase.Themes?.Find(theme => theme.Id == id) ?? new Theme(id.ToString(), (int)id);

        TerrainIllustrator.Instance.ConfigureColors();
        BackgroundMountainsManager.Instance.OnThemeChanged(CurrentTheme);
        WorldManager.Instance.OnThemeChanged(); // it also tells PoolManager, once the prefabs have the new theme
    }
}
