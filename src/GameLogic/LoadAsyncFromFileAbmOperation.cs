/*
 * Loads one asset bundle file asynchronously as a step for AssetBundleManager. OnStart begins the
 * Unity request, Finished polls it, and GetResult hands over the bundle.
 */
using UnityEngine;

namespace GameLogic
{
    public class LoadAsyncFromFileAbmOperation : ResultAbmOperation<AssetBundle>
    {
        private readonly string FilePath;
        private AssetBundle AssetBundle;
        private AssetBundleCreateRequest Request;

        public LoadAsyncFromFileAbmOperation(string filePath)
        {
            FilePath = filePath;
        }

        public override AssetBundle GetResult()
        {
            return Request.assetBundle;
        }

        public override void OnStart()
        {
            // Request stays null until this runs, so Finished and GetResult need OnStart first,
            // which AssetBundleManager ensures.
            Request = AssetBundle.LoadFromFileAsync(FilePath);
        }

        public override void OnUpdate()
        {
        }

        public override bool Finished()
        {
            return Request.isDone;
        }

        public override string GetText()
        {
            return "Loading: " + FilePath;
        }
    }
}
