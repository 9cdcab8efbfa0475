/*
 * Holds three inspector-set margin pairs for one RectTransform and swaps the rectTransform's
 * offsetMax and offsetMin between them. The pairs are regular, iPhone X and iPhone XS Max. Each
 * method overwrites both offsets together, so the last method called decides the margins.
 */
using UnityEngine;

public class UIContainer : MonoBehaviour
{
    public RectTransform rectTransform;

    [Header("Regular Margins")]
    public Vector2 regularOffsetMax;
    public Vector2 regularOffsetMin;
    
    [Header("iPhone X")]
    public Vector2 iphoneXOffsetMax;
    public Vector2 iphoneXOffsetMin;
    
    [Header("iPhone XSMax")]
    public Vector2 iphoneXSMaxOffsetMax;
    public Vector2 iphoneXSMaxOffsetMin;

    public void Reset()
    {
        rectTransform.offsetMax = regularOffsetMax;
        rectTransform.offsetMin = regularOffsetMin;
    }

    public void SetIphoneXMargins()
    {
        rectTransform.offsetMax = iphoneXOffsetMax;
        rectTransform.offsetMin = iphoneXOffsetMin;
    }
    
    public void SetIphoneXSMaxMargins()
    {
        rectTransform.offsetMax = iphoneXSMaxOffsetMax;
        rectTransform.offsetMin = iphoneXSMaxOffsetMin;
    }
}
