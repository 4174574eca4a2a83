/*
 * Static helpers for Unity scene objects, resource loading, colour and vector interpolation,
 * screen resolution and text fitting. Object and component lookups throw when nothing is found,
 * while the Resources loaders log an error and return null, so their callers must handle null.
 * RefreshResolution chooses a resolution through the private filters and then reinitialises
 * LinearSpaceHelper with it. The text-fit methods shrink the font size along
 * TraversePosibleFontSize until the text fits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic {
	public static class RenderHelper {
		public const float WindowShowSpeed = 3f;
		public const float PanelMoveSpeed = 1f;

		/// <summary>
		/// Inclusive bounds for accepted aspect ratios, 4:3 (about 1.33) to 16:9 (about 1.78).
		/// </summary>
		private static readonly RationalNumber MinAspectRation = new RationalNumber(4, 3);
		private static readonly RationalNumber MaxAspectRation = new RationalNumber(16, 9);
		
		/// <summary>
		/// Throws instead of returning null, so a missing scene object fails at lookup with its
		/// name in the message.
		/// </summary>
		public static GameObject Find(string name) {
			GameObject result = GameObject.Find(name);
			if (result == null) {
				throw new Exception(String.Format("Can not find GameObject '{0}'", name));
			} else {
				return result;
			}
		}

		public static GameObject GetChild(this GameObject go, string name) {
			GameObject result = go.GetChildNullable(name);
			if (result == null) {
				throw new Exception(String.Format("Can not find GameObject '{0}' into GameObject '{1}'", name, go.name));
			} else {
				return result;
			}
		}

		/// <summary>
		/// Searches direct children only, not deeper descendants, and returns the first child with
		/// that exact name, or null.
		/// </summary>
		public static GameObject GetChildNullable(this GameObject go, string name) {
			return (from index in Enumerable.Range(0, go.transform.childCount)
					let child = go.transform.GetChild(index)
					where child.name == name
					select child.gameObject).FirstOrDefault();
		}

		public static void DestroyGameObject(GameObject go) {
			UnityEngine.Object.Destroy(go);
		}

		/// <summary>
		/// Destroys the GameObject behind each wrapper, then empties the list so no destroyed
		/// wrappers remain in it.
		/// </summary>
		public static void DestroyAndClear<T>(this List<T> list) where T: GameObjectGui {
			foreach (T extension in list) {
				DestroyGameObject(extension.GameObject);
			}
			list.Clear();
		}

		public static Color WhiteColor(float alpha) {
			return new Color(1f, 1f, 1f, alpha);
		}

		/// <summary>
		/// Takes 0-255 channels: Color(255, 128, 0, 255) gives (1, about 0.502, 0, 1).
		/// </summary>
		public static Color Color(int r, int g, int b, int a) {
			return new Color(r/255f, g/255f, b/255f, a/255f);
		}

		public static GameObject CreateEmptyGameObject(string name) {
			return new GameObject(name);
		}

		/// <summary>
		/// Logs the prefab name and the exception before rethrowing, so the failing prefab is
		/// identified in the log.
		/// </summary>
		public static GameObject CreateGameObject(string prefab) {
			try {
				GameObject original = LoadGameObject(prefab);
				GameObject result = UnityEngine.Object.Instantiate(original);
				return result;
			} catch (Exception e) {
				UnityEngine.Debug.LogError("Try to instantiate prefab: " + prefab);
				UnityEngine.Debug.LogError(e);
				throw e;
			}
		}

		/// <summary>
		/// Logs but returns null when the resource is missing; the other Load methods below follow
		/// the same pattern.
		/// </summary>
		public static GameObject LoadGameObject(string name) {
			GameObject result = Resources.Load<GameObject>(name);
			if (result == null) {
				UnityEngine.Debug.LogError(String.Format("Unable to load gameObject '{0}'", name));
			}
			return result;
		}

		public static Vector3 FloatToScale(this float value) {
			return new Vector3(value, value, value);
		}

		public static Vector2 Interpolate(float progress, Vector2 position1, Vector2 position2) {
			return new Vector2(
				Helper.Interpolate(progress, position1.x, position2.x),
				Helper.Interpolate(progress, position1.y, position2.y)
			);
		}

		public static Vector3 Interpolate(float progress, Vector3 position1, Vector3 position2) {
			return new Vector3(
				Helper.Interpolate(progress, position1.x, position2.x),
				Helper.Interpolate(progress, position1.y, position2.y),
				Helper.Interpolate(progress, position1.z, position2.z)
			);
		}

		public static Color Interpolate(float progress, Color color1, Color color2) {
			return new Color(
				Helper.Interpolate(progress, color1.r, color2.r),
				Helper.Interpolate(progress, color1.g, color2.g),
				Helper.Interpolate(progress, color1.b, color2.b),
				Helper.Interpolate(progress, color1.a, color2.a)
			);
		}


		public static Font LoadFont(string name) {
			Font result = Resources.Load<Font>(name);
			if (result == null) {
				UnityEngine.Debug.LogError(String.Format("Unable to load Font {0}", name.Envelope()));
			}
			return result;
		}

		public static Texture2D LoadTexture(string name) {
			Texture2D result = Resources.Load<Texture2D>(name);
			if (result == null) {
				UnityEngine.Debug.LogError(String.Format("Unable to load Texture2D {0}", name.Envelope()));
			}
			return result;
		}

		public static Sprite LoadSprite(string name) {
			Sprite result = Resources.Load<Sprite>(name);
			if (result == null) {
				UnityEngine.Debug.LogError(String.Format("Unable to load sprite {0}", name.Envelope()));
			}
			return result;
		}

		public static Material LoadMaterial(string name) {
			Material result = Resources.Load<Material>(name);
			if (result == null) {
				UnityEngine.Debug.LogError(String.Format("Unable to load material '{0}'", name));
			}
			return result;
		}

		/// <summary>
		/// The index is far above any usual child count, so the object becomes the last sibling and
		/// is drawn over its siblings in a UI hierarchy.
		/// </summary>
		public static void DrawOnTop(this GameObject gameObject) {
			gameObject.transform.SetSiblingIndex(10000);
		}

		public static AudioClip LoadAucioClip(string name) {
			AudioClip result = Resources.Load<AudioClip>(name);
			if (result == null) {
				UnityEngine.Debug.LogError(String.Format("Unable to load audioClip '{0}'", name));
			}
			return result;
		}


		/// <summary>
		/// Throws with the component and object names instead of returning null.
		/// </summary>
		public static T GetComponentRelyable<T>(this GameObject gameObject) {
			T result = gameObject.GetComponent<T>();
			if (result == null) {
				throw new Exception(String.Format("There is no component '{0}' on gameObject '{1}'", typeof(T).Name, gameObject.name));
			}
			return result;
		}

		
		/// <summary>
		/// Mobile builds keep their resolution. On success the same width and height go to both
		/// Screen.SetResolution and LinearSpaceHelper.Init, so the two agree. When no resolution
		/// qualifies, neither is changed.
		/// </summary>
		public static void RefreshResolution(bool fullScreen) {
			if (PlatformHelper.IsMobile()) {
				return;
			}

			Maybe<Resolution> maybeResolution = 
				(fullScreen) ? GetFullScreenResolution() : GetNotFullScreenResolution();
			if (maybeResolution.IsJust) {
				UnityEngine.Debug.Log( String.Format(
					"SET RESOLUTION: resolution {0}x{1}  (fullscreen = {2})",
					maybeResolution.Value.width, maybeResolution.Value.height, fullScreen				
				));
				Resolution resolution = maybeResolution.Value;
				Screen.SetResolution(resolution.width, maybeResolution.Value.height, fullScreen);
				resolution = maybeResolution.Value;
				LinearSpaceHelper.Init(resolution.width, maybeResolution.Value.height);
			} else {
				UnityEngine.Debug.Log( "SET RESOLUTION: Apropriate resolution not found");
			}
		}
		
		/// <summary>
		/// Picks the largest-area entry of Screen.resolutions that fits within the display's native
		/// size and whose aspect lies in the accepted range. On a 1920x1080 display, 2560x1440 is
		/// too big, 1280x1024 (5:4) fails the ratio, and 1920x1080 beats 1680x1050 by area.
		/// </summary>
		private static Maybe<Resolution> GetFullScreenResolution() {
			Resolution systemResolution = new Resolution {
				width = Display.main.systemWidth,
				height = Display.main.systemHeight
			};
			
			List<Resolution> apropriateResolutions =
				Screen.resolutions
				.Where(LessOrEqual(systemResolution))
				.Where(GoodResolution)
				.ToList();
			
			if (apropriateResolutions.Any()) {
				return new Maybe<Resolution>(apropriateResolutions.MaximizeCustom(r => r.width * r.height, Utils.CompareHelper.CompareInt));
			} else {
				return Maybe<Resolution>.Nothing();
			}
		}

		/// <summary>
		/// Windowed mode uses 75 percent of the full-screen choice per side, truncated: 1920x1080
		/// becomes 1440x810.
		/// </summary>
		private static Maybe<Resolution> GetNotFullScreenResolution() {
			Maybe<Resolution> maybeResolution = GetFullScreenResolution();
			if (maybeResolution.IsNothing) {
				return maybeResolution;
			} else {
				Resolution resolution = maybeResolution.Value;
				resolution.width = (int)(0.75f*maybeResolution.Value.width);
				resolution.height = (int)(0.75f*maybeResolution.Value.height);
				maybeResolution.Value = resolution;
				return maybeResolution;
			}
		}
		
		private static Func<Resolution, bool> LessOrEqual(Resolution resolution) {
			return (res) => res.width <= resolution.width && res.height <= resolution.height;
		}

		/// <summary>
		/// Both bounds are inclusive, so exactly 4:3 and exactly 16:9 pass.
		/// </summary>
		private static bool GoodResolution(Resolution resolution) {
			RationalNumber aspectRatio = new RationalNumber(resolution.width, resolution.height);
			return Utils.CompareHelper.GreaterOrEqual(aspectRatio, MinAspectRation) && Utils.CompareHelper.LessOrEqual(aspectRatio, MaxAspectRation);
		}


		/// <summary>
		/// w is 1, so a 4x4 transform matrix applies its translation to the result as a point.
		/// </summary>
		public static Vector4 ToVector4(this Vector3 vector) {
			return new Vector4(vector.x, vector.y, vector.z, 1);
		}

		/// <summary>
		/// Doubles the height while measuring and tries font sizes from startSize downward. It
		/// stops at the first size whose preferred height fits the original height, then restores
		/// the original size. If no size fits, the smallest one tried stays set.
		/// </summary>
		public static void SetTextFitHeight(this TextGui textGui, string text, int startSize) {
			XVectorDelta2<VirtualScreenSpace> size = textGui.GetVirtualSize2();
			float maxAllPosibleHeight = size.Y;
			textGui.SetSize(new XVectorDelta2<VirtualScreenSpace>(size.X, maxAllPosibleHeight*2));
			foreach (int currentFontSize in TraversePosibleFontSize(startSize)) {
				textGui.SetFondSize(currentFontSize);
				textGui.SetText(text);
				float currentApropriateHeight = textGui.GetPreferredHeight();
				if (currentApropriateHeight <= maxAllPosibleHeight) {
					break;
				}
			}

			textGui.SetSize(size);
		}
		
		/// <summary>
		/// Same search as SetTextFitHeight but measured on width: the width is doubled while
		/// measuring, and the preferred width must fit the original width.
		/// </summary>
		public static void SetTextFitWidth(this TextGui textGui, string text, int startSize) {
			XVectorDelta2<VirtualScreenSpace> size = textGui.GetVirtualSize2();
			float maxAllPosibleHeight = size.X;
			textGui.SetSize(new XVectorDelta2<VirtualScreenSpace>(maxAllPosibleHeight*2, size.Y));
			foreach (int currentFontSize in TraversePosibleFontSize(startSize)) {
				textGui.SetFondSize(currentFontSize);
				textGui.SetText(text);
				float currentApropriateHeight = textGui.GetPreferredWidth();
				if (currentApropriateHeight <= maxAllPosibleHeight) {
					break;
				}
			}

			textGui.SetSize(size);
		}
		
		/// <summary>
		/// Yields startSize, then steps down by 5 while the value stays at least 10. A start of 40
		/// gives 40, 35, ..., 10; a start of 12 gives only 12; a start of 8 still yields 8 once.
		/// </summary>
		private static IEnumerable<int> TraversePosibleFontSize(int startSize) {
			for (;;) {
				yield return startSize;
				startSize -= 5;
				if (startSize < 10) {
					yield break;
				}
			}
		}
	}
}
