/*
 * Keeps launching fireworks through the firework controller and retires old ones. Each update adds
 * elapsed time, and when the respawn timer exceeds RespawnPeriod it launches a firework and queues
 * it with its wall-clock creation time. The head entry is destroyed once it is over three seconds
 * old. Nothing here calls SetNeedDestroy, so the render runs until something else ends it;
 * teardown then destroys every queued firework.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utils;

namespace GameLogic
{
    public class FireworksFxProcessRender : FxProcessRender
    {
        public FireworksFxProcessRender(IFireworkFxController fxController, FireworksFxProcess stateFxProcess) 
            : base(stateFxProcess)
        {
            FxController = fxController;
            FireworksStateFxProcess = stateFxProcess;
        }

        public override void OnStartProcess()
        { }

        public override void OnUpdateProcess(float elapse)
        {
            Time += elapse;
            RespawnTime += elapse;

            if (RespawnTime > RespawnPeriod)
            {
                var fxObject = FxController.Fireworks(Type);
                var now = DateTime.Now;
                FxObjectList.Enqueue(new Cortege2<DateTime, IFxObject>(now, fxObject));
                // Type goes up by one per launch and is passed to Fireworks as is: 0, then 1, then
                // 2.
                Type++;
                RespawnTime = 0f;
            }

            if (FxObjectList.Any())
            {
                var cortege = FxObjectList.Peek();
                // Entries are queued in creation order, so the head is the oldest. At most one
                // entry is removed per update, so at one launch per 0.2 s about 15 stay alive.
                if (DateTime.Now - cortege.First > TimeSpan.FromSeconds(3))
                {
                    cortege.Second.Destroy();
                    FxObjectList.Dequeue();
                }
            }
        }

        public override void OnDestroyProcess()
        {
            foreach (var fxObject in FxObjectList)
            {
                fxObject.Second.Destroy();
            }
            FxObjectList.Clear();
        }

        private const float RespawnPeriod = 0.2f;

        private readonly Queue<Cortege2<DateTime, IFxObject>> FxObjectList = new Queue<Cortege2<DateTime, IFxObject>>();

        protected readonly IFireworkFxController FxController;
        private readonly FireworksFxProcess FireworksStateFxProcess;
        private float Time;
        private float RespawnTime;
        private int Type;
    }
}
