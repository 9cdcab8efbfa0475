/// <summary>
/// Kinds of pooled terrain object; each value indexes PoolManager's prefab array.
/// </summary>
public enum PoolableObjectId {
    Platform,
    Bush,
    Grass1,
    Grass2,
    SmallDirtPatch,
    BigDirtPatch,
    SmallCarrot,
    Prop,
    SpikeStrip,
    MountainSign,
    FlagPole
}
