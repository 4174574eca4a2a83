/*
 * Provides developer tools that switch on only when a developers.txt file exists in streaming
 * assets. The tools are an F1 state menu drawn by the current State, an F3 frame counter, F5
 * screenshots of the main camera, and a super-cheat flag. OnUpdate must run every frame to read
 * keys and count frames. OnGui must run from Unity's GUI pass to draw the menu and counter.
 */
using System;
using System.IO;
using UnityEngine;

namespace GameLogic
{
    public class CheatManager
	{
        private readonly bool CheatEnabled;
        private DateTime LastSecond;
        private int FpsCurrent;
        private int Fps;
        private bool FpsEnabled;
        private bool ShowStateMenu;

	    public CheatManager()
	    {
            FpsEnabled = false;
            SuperCheatEnabled = false;
	        // The file is checked once here, so creating or deleting it later has no effect on
	        // this instance.
	        CheatEnabled = File.Exists(Application.streamingAssetsPath + "/developers.txt");
        }

        public bool SuperCheatEnabled { get; private set; }

	    public void OnUpdate(float elapse)
	    {
	        if (CheatEnabled)
	        {
	            FpsCurrent++;
	            // LastSecond starts at DateTime.MinValue, so the first frame closes a window at
	            // once and Fps shows 1. After that, Fps is the frame count of the last window of
	            // just over one second, about 60 at 60 frames per second.
	            if (DateTime.UtcNow - LastSecond > TimeSpan.FromSeconds(1))
	            {
	                LastSecond = DateTime.UtcNow;
	                Fps = FpsCurrent;
	                FpsCurrent = 0;
	            }

	            if (Input.GetKeyDown(KeyCode.F1))
	            {
	                ShowStateMenu = !ShowStateMenu;
	            }

	            if (Input.GetKeyDown(KeyCode.F3))
	            {
	                FpsEnabled = !FpsEnabled;
	            }

	            if (Input.GetKeyDown(KeyCode.F5))
	            {
	                var now = DateTime.Now.Ticks;
	                // Ticks make the name unique per press, and the relative name is resolved
	                // against the process working directory.
	                SaveScreenshotToFile("screenshot_" + now + ".png");
	                Debug.Log("Make screen shot");
	            }

	            // All five keys must be held in the same frame, and nothing in this class ever
	            // clears the flag.
	            if (Input.GetKey(KeyCode.C) &&
                    Input.GetKey(KeyCode.H) &&
                    Input.GetKey(KeyCode.E) &&
                    Input.GetKey(KeyCode.A) &&
                    Input.GetKey(KeyCode.T))
	            {
                    SuperCheatEnabled = true;
	            }
            }
	    }

	    public void HideCheatMenu()
	    {
            ShowStateMenu = false;
	    }

	    public void OnGui(State state)
	    {
	        if (ShowStateMenu && CheatEnabled)
	        {
	            // The state decides when its menu is done; returning true closes it.
	            var result = state.OnCheatGui();
	            if (result)
	            {
	                ShowStateMenu = false;
	            }
	        }

	        if (FpsEnabled)
	        {
	            GUILayout.Label("Fps: " + Fps);
            }
        }

        private static Texture2D SaveScreenshotToFile(string fileName)
        {
            Texture2D frame = Screenshot();
            byte[] bytes = frame.EncodeToPNG();
            File.WriteAllBytes(fileName, bytes);

            return frame;
        }

	    private static Texture2D Screenshot()
	    {
	        var cameraPixelWidth = Camera.main.pixelWidth;
	        var cameraPixelHeight = Camera.main.pixelHeight;

	        var lCamera = Camera.main;
	        var rt = new RenderTexture(cameraPixelWidth, cameraPixelHeight, 32);
	        lCamera.targetTexture = rt;
	        var frame = new Texture2D(cameraPixelWidth, cameraPixelHeight, TextureFormat.ARGB32, false);

	        lCamera.Render();

	        // ReadPixels copies from the active render texture, so the camera output must be made
	        // active first. Afterwards the camera target and the active texture are set to null,
	        // and the temporary texture is destroyed.
	        RenderTexture.active = rt;
	        frame.ReadPixels(new Rect(0, 0, cameraPixelWidth, cameraPixelHeight), 0, 0);
	        frame.Apply();
	        lCamera.targetTexture = null;
	        RenderTexture.active = null;
	        UnityEngine.Object.Destroy(rt);

	        return frame;
	    }

        public bool GetCheatKeyDown(KeyCode keyCode)
        {
            return CheatEnabled && Input.GetKeyDown(keyCode);
        }

        public bool GetCheatKey(KeyCode keyCode)
        {
            return CheatEnabled && Input.GetKey(keyCode);
        }
    }
}
