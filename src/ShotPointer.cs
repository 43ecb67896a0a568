/*
 * Sizes the pointer grid by strength k: cell size 13+15k and vertical spacing 17.8+25.5k, so k = 1
 * gives 28 and 43.3.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShotPointer : MonoBehaviour
{
    public GridLayoutGroup gridLayoutGroup;

    float maxStrength = 1;
	
	public void Set (float k) {
		gridLayoutGroup.cellSize = Vector2.one * (13+15*k);
        gridLayoutGroup.spacing = Vector2.up * (17.8f + 25.5f * k);
	}
}
