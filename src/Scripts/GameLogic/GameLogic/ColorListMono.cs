/*
 * Unity component exposing an inspector-filled color list, read by index through GetColor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameLogic
{
	public class ColorListMono : MonoBehaviour
	{
		public List<Color> ColorList;

		public Color GetColor(int index)
		{
			return ColorList[index];
		}
	}
}
