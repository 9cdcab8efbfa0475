/*
 * Builds the tutorial's opening landform as a fixed chain of six platforms. After the first three,
 * each platform starts at the previous one's upper-right corner, so the order of the calls fixes
 * both the positions and the list indices that the properties read. When the chain is done,
 * Generate untags the walls and illustrates the platforms.
 */
using UnityEngine;

/// <summary>
/// The tutorial's first landform: the ground the bunny starts on, a step up, and the cliff's edge above the first waterfall.
/// Platforms: left wall, bunny starting platform, starting platform, slope, peak (also ending) platform, right wall.
/// </summary>
public class Cliff : Landform {

    private const float STARTING_PLATFORM_LENGTH = 4f;
    private const float PEAK_PLATFORM_LENGTH = 3f;

    public override GameObject StartingPlatform {
        get {
            // Index 2, because index 0 is the left wall and index 1 is the bunny's starting
            // platform.
            return platforms[2];
        }
    }

    public override GameObject PeakPlatform {
        get {
            // With six platforms, Count - 2 is also 4, so this flat top is the ending platform as
            // well.
            return platforms[4];
        }
    }

    public override GameObject EndingPlatform {
        get {
            return platforms[platforms.Count - 2];
        }
    }

    public override GameObject LeftWall {
        get {
            // Null until IsGenerated is true, so callers must handle a wall that does not exist
            // yet.
            return IsGenerated ? platforms[0] : null;
        }
    }

    public override GameObject RightWall {
        get {
            return IsGenerated ? platforms[platforms.Count - 1] : null;
        }
    }

    public Cliff(Vector3 leftAnchor) : base(leftAnchor) {
    }

    public override void Generate(bool async) {
        // Clearing first keeps the fixed indices valid when Generate runs again.
        platforms.Clear();
        // The bunny's platform lies to the left of leftAnchor, so the landform reaches
        // BUNNY_STARTING_PLATFORM_LENGTH past the anchor.
        Vector3 bunnyStartingPlatformAnchor = leftAnchor + Vector3.left * BUNNY_STARTING_PLATFORM_LENGTH;
        // The wall hangs from its upper-right corner at the bunny platform's left end, so it
        // closes off the left side.
        GeneratePlatform(WALL_LENGTH, WALL_ANGLE, bunnyStartingPlatformAnchor, PlatformCorner.UpperRight);
        GeneratePlatform(BUNNY_STARTING_PLATFORM_LENGTH, 0f, bunnyStartingPlatformAnchor, PlatformCorner.UpperLeft);
        GeneratePlatform(STARTING_PLATFORM_LENGTH, 0f, leftAnchor, PlatformCorner.UpperLeft);
        GeneratePlatform(Mountain.PEAK_SLOPE_LENGTH, Mountain.PEAK_SLOPE_ANGLE, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        GeneratePlatform(PEAK_PLATFORM_LENGTH, 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        // The negated angle mirrors the left wall, and it drops from the peak platform's right
        // end.
        GeneratePlatform(WALL_LENGTH, -WALL_ANGLE, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        UntagWalls();
        Illustrate(async);
    }
}
