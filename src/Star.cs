/*
 * Shows a star rating by filling the first images and leaving the rest as background.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 星的值显示
/// </summary>
public class Star : MonoBehaviour {

	public List<Image> values;

	public Sprite valueSp;
	public Sprite bgSp;

	/// <summary>
	/// The value is clamped to 0 through the image count, so 2 of 3 stars fills the first two
	/// images.
	/// </summary>
	public void setValue(int value) {
		if (value < 0) {
			value = 0;
		}
		if (value > values.Count)
		{
			value = values.Count;
		}
		for (int i = 0; i < values.Count; i++) {
			if (i < value)
			{
				values[i].overrideSprite = valueSp;
			} else {
				values[i].overrideSprite = bgSp;
			}
		}
	}
}
