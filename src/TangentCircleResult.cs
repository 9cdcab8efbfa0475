/*
 * Holds a Circle and two Vector2 points; the constructor sets all three, and private setters leave
 * them read-only to other classes.
 */
using UnityEngine;

public class TangentCircleResult {
    public Circle Circle { get; private set; }
    public Vector2 FirstIntersectionPoint { get; private set; }
    public Vector2 SecondIntersectionPoint { get; private set; }

    public TangentCircleResult(Circle circle, Vector2 firstIntersectionPoint, Vector2 secondIntersectionPoint) {
        Circle = circle;
        FirstIntersectionPoint = firstIntersectionPoint;
        SecondIntersectionPoint = secondIntersectionPoint;
    }
}
