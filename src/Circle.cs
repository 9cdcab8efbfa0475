/*
 * Holds a circle's center and radius, which only the class itself can set.
 */
using UnityEngine;

public class Circle {
    public Vector2 Center { get; private set; }
    public float Radius { get; private set; }

    public Circle(Vector2 center, float radius) {
        Center = center;
        Radius = radius;
    }
}
