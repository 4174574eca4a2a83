/*
 * Sets or removes a group's completion through the mosaic effect controller, depending on the
 * request flag. It then calls SetNeedDestroy once accumulated update time passes 1 second.
 */
using DataBaseLib;
using UnityEngine;
using Utils;

namespace GameLogic
{
    public class GroupCompleteFxProcessRender : ControllerFxProcessRender
    {
        public GroupCompleteFxProcessRender(IMosaicFxController mosaicFxController, GroupCompleteFxProcess stateFxProcess)
            : base(mosaicFxController, stateFxProcess)
        {
            GroupCompleteStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        {
            // Only the completion branch creates an explosion object and plays the DiskDone sound;
            // the removal branch produces no object.
            if (GroupCompleteStateFxProcess.Completion)
            {
                ExplosionFxObject = MosaicFxController.SetGroupCompletion(GroupCompleteStateFxProcess.GroupProgress);
                SoundManager.Instance.Play(SoundType.DiskDone);
            }
            else
            {
                MosaicFxController.RemoveGroupCompletion(GroupCompleteStateFxProcess.GroupProgress);
            }
        }

        public override void OnUpdateProcess(float elapse)
        {
            Time += elapse;
            if (Time > 1.0f) SetNeedDestroy();
        }

        public override void OnDestroyProcess()
        {
            // Guarded by the same flag because ExplosionFxObject stays null when completion was
            // removed.
            if (GroupCompleteStateFxProcess.Completion) ExplosionFxObject.Destroy();
        }

        private readonly GroupCompleteFxProcess GroupCompleteStateFxProcess;
        private IFxObject ExplosionFxObject;
        private float Time;
    }
}
