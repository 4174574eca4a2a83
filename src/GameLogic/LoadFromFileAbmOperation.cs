/*
 * Loads one asset bundle file synchronously as a step for AssetBundleManager, doing the blocking
 * load on its first OnUpdate call.
 */
using UnityEngine;

namespace GameLogic
{
    public class LoadFromFileAbmOperation : ResultAbmOperation<AssetBundle>
    {
        private readonly string FilePath;
        private AssetBundle AssetBundle;

        public LoadFromFileAbmOperation(string filePath)
        {
            FilePath = filePath;
        }

        public override AssetBundle GetResult()
        {
            return AssetBundle;
        }

        public override void OnStart()
        {
        }

        public override void OnUpdate()
        {
            if (AssetBundle == null)
            {
                AssetBundle = AssetBundle.LoadFromFile(FilePath);
            }
        }

        public override bool Finished()
        {
            // Reports done at once, so the manager moves on right after the first OnUpdate;
            // GetResult returns null if read before that call.
            return true;
        }

        public override string GetText()
        {
            return "Loading: " + FilePath;
        }
    }
}
