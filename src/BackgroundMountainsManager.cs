/*
 * Holds the background mountains and spawns a background bunny on each even-indexed mountain at
 * startup. It also serves the wrap-around mountain order those bunnies follow. The bunnies' sprite
 * renderers are kept so a theme change can recolour them together. Instance resolves lazily by
 * searching the scene for a GameObject named after this class.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundMountainsManager : MonoBehaviour
{
    [Header("References")]
    public GameObject[] backgroundMountains;
    public Transform[] jumpTargetTransforms;
    
    [Header("Prefabs")]
    public GameObject backgroundBunnyPrefab;
    
    private int numBackgroundMountains;
    private Transform[] backgroundMountainTransforms;
    private List<SpriteRenderer> backgroundBunnySpriteRenderers;
    
    private static BackgroundMountainsManager _instance;
    public static BackgroundMountainsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // The lookup uses the class name, so it only succeeds when the hosting GameObject
                // carries exactly that name.
                GameObject instanceObject = GameObject.Find(typeof(BackgroundMountainsManager).Name);
                if (instanceObject != null)
                    _instance = instanceObject.GetComponent<BackgroundMountainsManager>();
            }
            return _instance;
        }
        private set
        {
            _instance = value;
        }
    }
    private void Awake()
    {

        // The getter may already have found this object by name; otherwise this instance registers
        // itself.
        if (BackgroundMountainsManager.Instance == null)
        {
            BackgroundMountainsManager.Instance = this;
        }

        this.numBackgroundMountains = backgroundMountains.Length;
        this.backgroundMountainTransforms = new Transform[numBackgroundMountains];
        this.backgroundBunnySpriteRenderers = new List<SpriteRenderer>();

        for (int i = 0; i < numBackgroundMountains; i++)
        {
            backgroundMountainTransforms[i] = backgroundMountains[i].GetComponent<Transform>();

            // Even indices only: with five mountains, bunnies go on 0, 2 and 4.
            if (i % 2 == 0)
            {
                GameObject newBackgroundBunny = Instantiate(backgroundBunnyPrefab);
                BackgroundBunny newBackgroundBunnyComp = newBackgroundBunny.GetComponent<BackgroundBunny>();
                // Initialize must precede RandomizePosition, which reads the mountain transform
                // and jump targets it stores. Every bunny receives the same jumpTargetTransforms
                // array.
                newBackgroundBunnyComp.Initialize(i, backgroundMountainTransforms[i], jumpTargetTransforms);
                newBackgroundBunnyComp.RandomizePosition();
                backgroundBunnySpriteRenderers.Add(newBackgroundBunny.GetComponent<SpriteRenderer>());
            }
        }

    }

    public Transform GetNextMountainTransform(int mountainIndex, out int newMountainIndex)
    {
        newMountainIndex = mountainIndex;
        newMountainIndex++;
        // Wraps to the first mountain: with five mountains, index 4 yields 0.
        if (newMountainIndex >= numBackgroundMountains)
            newMountainIndex = 0;
        return backgroundMountainTransforms[newMountainIndex];
    }

    public void OnThemeChanged(Theme newTheme)
    {
        foreach (SpriteRenderer backgroundBunnySpriteRenderer in backgroundBunnySpriteRenderers)
        {
            // Bunnies take the colour halfway between the theme's two far-mountain colours.
            backgroundBunnySpriteRenderer.color =
                Color.Lerp(newTheme.PrimaryFarMountainColor, newTheme.SecondaryFarMountainColor, 0.5f);
        }
    }
}
