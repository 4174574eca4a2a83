/*
 * Holds the inspector-assigned sprites and text colours that ProfileButtonGui uses for its
 * selected and unselected looks.
 */
using RenderLib;
using DataBaseLib;
using Utils;
using UnityEngine.Events;
using UnityEngine;

namespace GameLogic
{
	public class ProfileButtonMono : MonoBehaviour
	{
		public Sprite SpriteDisabled;
		public Sprite SpriteEnabled;
		public Color ColorDisabled;
		public Color ColorEnabled;
	}
}
