/*
 * Pairs a shop rarity tier with a 0–100 percent chance. Probability rescales it to 0–1, for
 * example 25 to 0.25, and comparisons order tiers by it.
 */
using System;
using UnityEngine;
[Serializable]
public class BunnyRarity : IComparable
{
    #region Public Properties

    public ShopBunnyController.BunnyRarity ID;
    [Range(0, 100)]
    public float ProbabilityPercent;

    public float Probability { get { return ProbabilityPercent / 100; } }
    #endregion
    #region IComparable methods
    public int CompareTo(object obj)
    {
        // The cast throws if obj is not a BunnyRarity, and null throws too.
        return Probability.CompareTo(((BunnyRarity)obj).Probability);
    }
    #endregion
}
