/// <summary>
/// Cases for the camera's offset from the bunny, with None as a choice.
/// </summary>
public enum CameraBunnyOffset {
    Uphill,
    Downhill,
    Waterfall,
    None
}
