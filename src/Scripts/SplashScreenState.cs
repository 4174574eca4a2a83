/*
 * Shows a sequence of splash images on a scene quad, covering each change with a fading overlay,
 * then switches to the asset bundle loading state. The constructor loads all images, makes the
 * overlay fully visible without animation and calls NextSplashScreen, which shows the first image
 * and starts hiding the overlay. Each update animates the overlay. A click once the overlay has
 * hidden, or two seconds on an image, starts showing it again. When IsOneVersion becomes true, the
 * next image is swapped in under it. With no images the state moves on straight from the
 * constructor.
 */
using System.Collections.Generic;
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
	public class SplashScreenState: State
	{
		private const int MaxSplashScreenCount = 5;
		private const int SplashScreenShowTime = 2;		
		
		private readonly List<Texture2D> SplashScreenList = new List<Texture2D>();
		private readonly ImageGui SplashScreenGarravio;
		private readonly GameObject SplashScreenQuad;
		private readonly MoveableBool GarravioVisible = new MoveableBool(false);


		private int CurrentSplashScreen = -1;
		private float Time;

		public SplashScreenState(StateMachineData stateMachineData, IStateMachine stateMachine)
			:base(stateMachineData, stateMachine)
		{
			SplashScreenQuad = RenderHelper.Find("SplashScreenQuad");
			SplashScreenGarravio = new ImageGui(RenderHelper.Find("SplashScreenGarravio"));

			LoadAllSplashScreen();
			
			GarravioVisible.SetSpeed(RenderHelper.WindowShowSpeed);
			GarravioVisible.Set(visible: true, noAnimate: true);
			NextSplashScreen();
		}

		private void LoadAllSplashScreen()
		{		   
			if (PlatformHelper.IsAndroid()) {
				LoadAllSplashScreenFormResources();
			}
			else {
				LoadAllSplashScreenFromStreamingAssets();
			}
		}

		private void LoadAllSplashScreenFormResources() {
			SplashScreenList.Add(RenderHelper.LoadTexture("AndroidStreamingAssets/SplashScreen_1"));
			SplashScreenList.Add(RenderHelper.LoadTexture("AndroidStreamingAssets/SplashScreen_2"));
		}

		private void LoadAllSplashScreenFromStreamingAssets()
		{			
			// Reads SplashScreen_1.jpg upward, at most five, stopping at the first missing file,
			// so a missing _3 also hides _4 and _5.
			foreach (int i in Helper.Traverse(MaxSplashScreenCount))
			{
				string splashScreenName = SplashScreenName(i);
				if (StateMachineData.StreamingAssetsLoader.Exists(splashScreenName))
				{
					Texture2D result = LoadTextreFromFile(StateMachineData.StreamingAssetsLoader, splashScreenName);
					SplashScreenList.Add(result);
				}
				else
				{
					break;
				}
			}
		}

		public static Texture2D LoadTextreFromFile(IResourceLoader resourceLoader, string path) {
			byte[] fileData = resourceLoader.ReadAllBytes(path);
			// The 1x1 size is a placeholder that LoadImage resizes to the image.
			Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
			texture.LoadImage(fileData); //..this will auto-resize the texture dimensions.
			return texture;
		}

		public static Sprite LoadSpriteFromFile(IResourceLoader resourceLoader, string path) {
			Texture2D tex = LoadTextreFromFile(resourceLoader, path);
			// Pivot at the centre, 100 pixels per unit.
			Sprite sprite = Sprite.Create(tex,
			                              new Rect(0f, 0f, tex.width, tex.height),
			                              new Vector2(0.5f, 0.5f),
			                              100.0f);
			return sprite;
		}

		private string SplashScreenName(int index)
		{
			return string.Format("SplashScreen_{0}.jpg", index + 1);
		}

		private void SetSplashScreen(Texture2D texture)
		{
			SplashScreenQuad.GetComponent<Renderer>().material.SetTexture("_MainTex", texture);
			float imageAspect = (float)texture.width / (float)texture.height;
			float screenAspect = (float)Screen.width / (float)Screen.height;
			float scale = 1f;
			// The quad keeps the image aspect, and when the screen is wider it grows so its width
			// equals screenAspect. A 4:3 image on a 16:9 screen gives a scale of about 1.33 and a
			// quad of about 1.78 by 1.33, so the height overflows.
			if (screenAspect > imageAspect) {
				scale = screenAspect / imageAspect;
			}

			SplashScreenQuad.transform.localScale = new Vector3(scale*imageAspect, scale, 1);
		}

		public override void OnUpdate(float elapse)
		{
			GarravioVisible.OnUpdate(elapse);

			Time += elapse;
			SplashScreenGarravio.SetCanvasGroupAlpha(GarravioVisible.ValueFloat);
			if (GarravioVisible.IsOneVersion.BecomeTrue()) {
				NextSplashScreen();
			}
			
			if ((!GarravioVisible.ValueBool && Input.GetMouseButtonDown(0)) || Time >= SplashScreenShowTime) {
				GarravioVisible.Set(true);
			}
		}

		private void NextSplashScreen()
		{
			CurrentSplashScreen++;
			if (CurrentSplashScreen >= SplashScreenList.Count)
			{
				SetNextState();
			}
			else
			{
				Time = 0;
				SetSplashScreen(SplashScreenList[CurrentSplashScreen]);
				GarravioVisible.Set(false);
			}
		}

		private void SetNextState()
		{
			StateMachine.SetAssetBundleLoadingState();		   
		}

		public override MusicType GetMusicType()
		{
			return MusicType.None;
		}
	}
}
