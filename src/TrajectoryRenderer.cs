/*
 * OnForceUpdate places the dots for a launch velocity. It adds SpriteRenderer children only when
 * the pool runs short and reuses them on later calls. UpdateDots then activates the first
 * numDotsInUse dots, and only while the preview is shown. Hide also zeroes the count, so a Show
 * right after Hide displays nothing until the next OnForceUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dotted preview of a jump: dots along the path of the launch velocity under Gravity, every TimeStep seconds,
/// as far as LineOfSight.
/// </summary>
public class TrajectoryRenderer : MonoBehaviour
{
    public enum DistanceMeasure
    {
        Horizontal
    }

    public enum FadeType
    {
        None
    }

    /// <summary>
    /// Must be above zero: with zero, t never grows and OnForceUpdate's loop never reaches the
    /// break.
    /// </summary>
    public float TimeStep { get; set; }
    public float LineOfSight { get; set; }
    public DistanceMeasure LineOfSightConstraint { get; set; }
    public FadeType LineOfSightFadeType { get; set; }
    public Vector2 Gravity { get; set; }
    public Sprite Sprite { get; set; }

    private float opacity = 1f;
    private bool isShown;
    private int numDotsInUse;
    private List<SpriteRenderer> dots = new List<SpriteRenderer>();

    public float Opacity
    {
        get { return opacity; }
        set
        {
            opacity = value;
            foreach (SpriteRenderer dot in dots)
            {
                // Only alpha changes; the white tint leaves the sprite's own colours as they are.
                dot.color = new Color(1f, 1f, 1f, opacity);
            }
        }
    }

    public void Show()
    {
        isShown = true;
        UpdateDots();
    }

    public void Hide()
    {
        isShown = false;
        numDotsInUse = 0;
        UpdateDots();
    }

    public void OnForceUpdate(Vector2 launchVelocity)
    {
        numDotsInUse = 0;
        for (float t = TimeStep; ; t += TimeStep)
        {
            // Position under constant acceleration, s = v·t + g·t²/2: v (4,6), g (0,-10), t 0.5
            // gives (2, 3 - 1.25) = (2, 1.75).
            Vector3 offset = launchVelocity * t + Gravity * (0.5f * t * t);
            // Only horizontal distance ends the path: with an x speed of 4, TimeStep 0.5 and
            // LineOfSight 5, dots land at x 2 and 4, and x 6 stops the loop.
            if (Mathf.Abs(offset.x) > LineOfSight)
            {
                break;
            }
            // The pool grows by one only once every existing dot is in use; this class never
            // removes dots.
            if (numDotsInUse == dots.Count)
            {
                dots.Add(CreateDot());
            }
            // The Vector2 offset becomes a Vector3 with z 0, so every dot keeps this object's z.
            dots[numDotsInUse++].transform.position = transform.position + offset;
        }
        UpdateDots();
    }

    private SpriteRenderer CreateDot()
    {
        GameObject dotObject = new GameObject("TrajectoryDot");
        dotObject.transform.parent = transform;
        SpriteRenderer dot = dotObject.AddComponent<SpriteRenderer>();
        dot.sprite = Sprite;
        dot.color = new Color(1f, 1f, 1f, opacity);
        return dot;
    }

    private void UpdateDots()
    {
        for (int i = 0; i < dots.Count; i++)
        {
            // Dots past numDotsInUse stay in the pool, inactive, for reuse.
            dots[i].gameObject.SetActive(isShown && i < numDotsInUse);
        }
    }
}
