/*
 * Serializable palette for one theme: an id, a name and thirteen colours for the five terrain
 * layers, the sky, far mountains, near mountains and near-mountain fills. A theme built from a
 * name and number takes the default palette, while one built from another theme copies every
 * field, id included. Unity serializes the private fields through SerializeField, and every field
 * is settable through a property except the id.
 */
using UnityEngine;

[System.Serializable]
public class Theme {
    /// <summary>
    /// Written only by the constructors and CopyFromTheme, since Id has no setter.
    /// </summary>
    [SerializeField]
    private ThemeId id;
    [SerializeField]
    private string name;
    [SerializeField]
    private Color firstTerrainColor;
    [SerializeField]
    private Color secondTerrainColor;
    [SerializeField]
    private Color thirdTerrainColor;
    [SerializeField]
    private Color fourthTerrainColor;
    [SerializeField]
    private Color fifthTerrainColor;
    [SerializeField]
    private Color primarySkyColor;
    [SerializeField]
    private Color secondarySkyColor;
    [SerializeField]
    private Color primaryFarMountainColor;
    [SerializeField]
    private Color secondaryFarMountainColor;
    [SerializeField]
    private Color primaryNearMountainColor;
    [SerializeField]
    private Color secondaryNearMountainColor;
    [SerializeField]
    private Color primaryNearMountainFillColor;
    [SerializeField]
    private Color secondaryNearMountainFillColor;


    public ThemeId Id {
        get { return id; }
    }

    public string Name {
        get { return name; }
        set { name = value; }
    }

    /// <summary>
    /// TerrainIllustrator reads these in order: FirstTerrainColor colours the surface layer and
    /// FifthTerrainColor the deepest.
    /// </summary>
    public Color FirstTerrainColor {
        get { return firstTerrainColor; }
        set { firstTerrainColor = value; }
    }

    public Color SecondTerrainColor {
        get { return secondTerrainColor; }
        set { secondTerrainColor = value; }
    }

    public Color ThirdTerrainColor {
        get { return thirdTerrainColor; }
        set { thirdTerrainColor = value; }
    }

    public Color FourthTerrainColor {
        get { return fourthTerrainColor; }
        set { fourthTerrainColor = value; }
    }

    public Color FifthTerrainColor {
        get { return fifthTerrainColor; }
        set { fifthTerrainColor = value; }
    }

    public Color PrimarySkyColor {
        get { return primarySkyColor; }
        set { primarySkyColor = value; }
    }

    public Color SecondarySkyColor {
        get { return secondarySkyColor; }
        set { secondarySkyColor = value; }
    }

    public Color PrimaryFarMountainColor {
        get { return primaryFarMountainColor; }
        set { primaryFarMountainColor = value; }
    }

    public Color SecondaryFarMountainColor {
        get { return secondaryFarMountainColor; }
        set { secondaryFarMountainColor = value; }
    }

    public Color PrimaryNearMountainColor {
        get { return primaryNearMountainColor; }
        set { primaryNearMountainColor = value; }
    }

    public Color SecondaryNearMountainColor {
        get { return secondaryNearMountainColor; }
        set { secondaryNearMountainColor = value; }
    }

    public Color PrimaryNearMountainFillColor {
        get { return primaryNearMountainFillColor; }
        set { primaryNearMountainFillColor = value; }
    }

    public Color SecondaryNearMountainFillColor {
        get { return secondaryNearMountainFillColor; }
        set { secondaryNearMountainFillColor = value; }
    }

    /// <summary>
    /// These are instance fields; C# runs field initializers before any constructor body, so they
    /// are set by the time SetDefaultColors reads them.
    /// </summary>
    private readonly Color DEFAULT_FIRST_TERRAIN_COLOR = new Color(0.345f, 0.122f, 0.349f);
    private readonly Color DEFAULT_SECOND_TERRAIN_COLOR = new Color(1f, 0.843f, 0.165f);
    private readonly Color DEFAULT_THIRD_TERRAIN_COLOR = new Color(1f, 0.937f, 0.741f);
    private readonly Color DEFAULT_FOURTH_TERRAIN_COLOR = new Color(0.894f, 0.659f, 0.4745f);
    private readonly Color DEFAULT_FIFTH_TERRAIN_COLOR = new Color(0.290f, 0.188f, 0.20f);
    private readonly Color DEFAULT_PRIMARY_SKY_COLOR = new Color(0.5098f, 0.9019f, 0.9098f);
    private readonly Color DEFAULT_SECONDARY_SKY_COLOR = new Color(0.8196f, 1f, 0.8667f);
    private readonly Color DEFAULT_PRIMARY_FAR_MOUNTAIN_COLOR = new Color(0.5294f, 0.898f, 0.8549f);
    private readonly Color DEFAULT_SECONDARY_FAR_MOUNTAIN_COLOR = new Color(0.251f, 0.5255f, 0.6784f);
    private readonly Color DEFAULT_PRIMARY_NEAR_MOUNTAIN_COLOR = new Color(0.5843f, 0.9098f, 0.851f);
    private readonly Color DEFAULT_SECONDARY_NEAR_MOUNTAIN_COLOR = new Color(0.2745f, 0.5922f, 0.7294f);
    private readonly Color DEFAULT_PRIMARY_NEAR_MOUNTAIN_FILL_COLOR = new Color(0.4f, 0.8235f, 0.8314f);
    private readonly Color DEFAULT_SECONDARY_NEAR_MOUNTAIN_FILL_COLOR = new Color(0.2824f, 0.5255f, 0.6745f);

    /// <summary>
    /// Casting an int to an enum accepts values outside its named members, so any number becomes an
    /// id; every colour then takes its default.
    /// </summary>
    public Theme(string name, int number) {
        this.name = name;
        this.id = (ThemeId) number;
        SetDefaultColors();
    }

    /// <summary>
    /// Skips the defaults because CopyFromTheme overwrites every serialized field; a null argument
    /// throws NullReferenceException.
    /// </summary>
    public Theme(Theme theme) {
        CopyFromTheme(theme);
    }
    
    /// <summary>
    /// Copies all fifteen serialized fields. Color is a struct, so the copies are independent
    /// values, and the shared name string is immutable.
    /// </summary>
    public void CopyFromTheme(Theme theme) {
        this.id = theme.id;
        this.name = theme.name;
        this.firstTerrainColor = theme.firstTerrainColor;
        this.secondTerrainColor = theme.secondTerrainColor;
        this.thirdTerrainColor= theme.thirdTerrainColor;
        this.fourthTerrainColor = theme.fourthTerrainColor;
        this.fifthTerrainColor = theme.fifthTerrainColor;
        this.primarySkyColor = theme.primarySkyColor;
        this.secondarySkyColor = theme.secondarySkyColor;
        this.primaryFarMountainColor = theme.primaryFarMountainColor;
        this.secondaryFarMountainColor = theme.secondaryFarMountainColor;
        this.primaryNearMountainColor = theme.primaryNearMountainColor;
        this.secondaryNearMountainColor = theme.secondaryNearMountainColor;
        this.primaryNearMountainFillColor = theme.primaryNearMountainFillColor;
        this.secondaryNearMountainFillColor = theme.secondaryNearMountainFillColor;
    }

    /// <summary>
    /// Assigns each colour its DEFAULT_ counterpart and leaves id and name as the caller set them.
    /// </summary>
    private void SetDefaultColors() {
        this.firstTerrainColor = DEFAULT_FIRST_TERRAIN_COLOR;
        this.secondTerrainColor = DEFAULT_SECOND_TERRAIN_COLOR;
        this.thirdTerrainColor= DEFAULT_THIRD_TERRAIN_COLOR;
        this.fourthTerrainColor = DEFAULT_FOURTH_TERRAIN_COLOR;
        this.fifthTerrainColor = DEFAULT_FIFTH_TERRAIN_COLOR;
        this.primarySkyColor = DEFAULT_PRIMARY_SKY_COLOR;
        this.secondarySkyColor = DEFAULT_SECONDARY_SKY_COLOR;
        this.primaryFarMountainColor = DEFAULT_PRIMARY_FAR_MOUNTAIN_COLOR;
        this.secondaryFarMountainColor = DEFAULT_SECONDARY_FAR_MOUNTAIN_COLOR;
        this.primaryNearMountainColor = DEFAULT_PRIMARY_NEAR_MOUNTAIN_COLOR;
        this.secondaryNearMountainColor = DEFAULT_SECONDARY_NEAR_MOUNTAIN_COLOR;
        this.primaryNearMountainFillColor = DEFAULT_PRIMARY_NEAR_MOUNTAIN_FILL_COLOR; 
        this.secondaryNearMountainFillColor = DEFAULT_SECONDARY_NEAR_MOUNTAIN_FILL_COLOR;
    }
}
