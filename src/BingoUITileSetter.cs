/*
 * Writes a bingo tile's label and sprite into its assigned Text and Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class BingoUITileSetter : MonoBehaviour
{
	public Text text;
	public Image image;

	public void SetText(string value)
	{
		text.text = value;
	}

	public void SetImage(Sprite sprite)
	{
		image.sprite = sprite;
	}
}
