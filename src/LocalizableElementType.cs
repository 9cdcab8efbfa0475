/// <summary>
/// Kinds of localizable element: either text or an image.
/// </summary>
public enum LocalizableElementType { Text, Image }
