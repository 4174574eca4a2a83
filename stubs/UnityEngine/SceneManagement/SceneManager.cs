// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: views Scenes/<name>.txt (or in a loaded bundle), applied on the next frame.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<(string Name, string View, LoadSceneMode Mode)> queued = new List<(string, string, LoadSceneMode)>();
        static Scene active = new Scene("Main");

        internal static void Reset()
        {
            queued.Clear();
            active = new Scene("Main");
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var file = Path.Combine(Application.dataPath, "Scenes", sceneName + ".txt");
            var view = File.Exists(file) ? File.ReadAllText(file) : AssetBundle.FindScene(sceneName);
            if (view == null)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has no view (Scenes/" + sceneName + ".txt or a loaded bundle)");
                return;
            }
            queued.Add((sceneName, view, mode));
        }

        // Called by the frame loop at the start of a frame.
        internal static void ApplyPending()
        {
            foreach (var load in queued.ToArray())
            {
                if (load.Mode == LoadSceneMode.Single)
                {
                    foreach (var root in Host.objects.Where(o => o.transform.parent == null && !o.keptOnLoad).ToArray())
                    {
                        if (!root.destroyed)
                        {
                            root.DestroyHierarchy();
                        }
                    }
                    active = new Scene(load.Name);
                }
                ViewReader.Read(load.View, false);
                // This stub logs each scene it applies; Unity writes no such log line when a scene
                // loads.
                Debug.Log("Scene loaded: " + load.Name);
            }
            queued.Clear();
        }
    }
}
