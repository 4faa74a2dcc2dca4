/*
 * Shows a whole number as a row of images, the first ones filled and the rest left as background.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// %的值显示
/// </summary>
public class PropertyValue : MonoBehaviour {

	public List<Image> values;

	public Sprite valueSp;
	public Sprite bgSp;

	/// <summary>
	/// The value is clamped to 0 through the image count. With 5 images, 3 fills the first three
	/// and 9 fills all five.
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
