/*
 * Builds the tutorial's second landform as a fixed chain of seven platforms. After the left wall,
 * each platform starts at the previous one's upper-right corner, so the call order fixes the
 * positions and the indices the properties read. Generate then plants the carrot, untags the walls
 * and illustrates the platforms.
 */
using UnityEngine;

/// <summary>
/// The tutorial's second landform, between two waterfalls: a small hill with a carrot on its peak.
/// Platforms: left wall, starting platform, slope up, peak platform, slope down, ending platform, right wall.
/// </summary>
public class Hill : Landform {

    private const float FLAT_PLATFORM_LENGTH = 3f;

    public override GameObject StartingPlatform {
        get {
            // Index 1, right after the left wall at index 0.
            return platforms[1];
        }
    }

    public override GameObject PeakPlatform {
        get {
            // Index 3 is the flat top between the rising slope at 2 and the falling slope at 4.
            return platforms[3];
        }
    }

    public override GameObject EndingPlatform {
        get {
            // With seven platforms, Count - 2 is 5, the last flat platform before the right wall.
            return platforms[platforms.Count - 2];
        }
    }

    public override GameObject LeftWall {
        get {
            // Null until IsGenerated is true.
            return IsGenerated ? platforms[0] : null;
        }
    }

    public override GameObject RightWall {
        get {
            return IsGenerated ? platforms[platforms.Count - 1] : null;
        }
    }

    public Hill(Vector3 leftAnchor) : base(leftAnchor) {
    }

    public override void Generate(bool async) {
        // Clearing first keeps the fixed indices valid when Generate runs again.
        platforms.Clear();
        // The wall hangs by its upper-right corner at leftAnchor, where the starting platform also
        // begins.
        GeneratePlatform(WALL_LENGTH, WALL_ANGLE, leftAnchor, PlatformCorner.UpperRight);
        GeneratePlatform(FLAT_PLATFORM_LENGTH, 0f, leftAnchor, PlatformCorner.UpperLeft);
        GeneratePlatform(Mountain.PEAK_SLOPE_LENGTH, Mountain.PEAK_SLOPE_ANGLE, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        GeneratePlatform(FLAT_PLATFORM_LENGTH, 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        // Same length as the climb with the angle negated, so this slope mirrors the rise down to
        // the ending platform.
        GeneratePlatform(Mountain.PEAK_SLOPE_LENGTH, -Mountain.PEAK_SLOPE_ANGLE, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        GeneratePlatform(FLAT_PLATFORM_LENGTH, 0f, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        GeneratePlatform(WALL_LENGTH, -WALL_ANGLE, GetCornerOfPlatform(LastGeneratedPlatform, PlatformCorner.UpperRight), PlatformCorner.UpperLeft);
        // Runs after the platforms exist, because the carrot is placed on PeakPlatform, which is
        // platforms[3].
        PlantCarrot(PeakPlatform, true);
        UntagWalls();
        Illustrate(async);
    }
}
