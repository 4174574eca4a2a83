/*
 * Base for platform services that runs work through a request queue. RequestCurrentStats,
 * StoreStats and ResetAllStats only enqueue, and OnUpdate passes at most one request per call to
 * the subclass's Execute, and only while IsIdle returns true. The constructor queues a stats
 * request, so it runs on the first idle update.
 */
namespace GameLogic
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public abstract class PlatformController : IActor
    {
        private readonly Queue<Request> RequestQueue = new Queue<Request>();

        protected PlatformController()
        {
            // Only enqueues; the request runs later from OnUpdate, after the derived constructor
            // has finished.
            this.RequestCurrentStats();
        }

        public abstract bool IsIdle();
        
        public void OnUpdate()
        {
            // Requests run in first-in, first-out order, one per update, and wait in the queue for
            // as long as the controller is busy.
            if (this.RequestQueue.Any())
            {
                if (this.IsIdle())
                {
                    var request = this.RequestQueue.Dequeue();
                    this.Execute(request);
                }
            }
        }

        protected abstract void Execute(Request request);

        public void RequestCurrentStats()
        {
            this.RequestQueue.Enqueue(new RequestCurrentStatsRequest());
        }

        public void StoreStats()
        {
            this.RequestQueue.Enqueue(new StoreStatsRequest());
        }

        public void ResetAllStats()
        {
            this.RequestQueue.Enqueue(new ResetAllStatsRequest());
        }

        public abstract void SetAchievementState(Index1<AchievementSet> achievementIndex);

        public abstract bool GetAchievementState(Index1<AchievementSet> achievementIndex);
        
        public abstract string GetDefaultLanguageId();

        public virtual void OnGui()
        {
        }

        /// <summary>
        /// Requests carry no data; the kind of request is given only by its subclass type.
        /// </summary>
        protected abstract class Request
        {
            protected Request()
            {
            }
        }

        protected class StoreStatsRequest : Request
        {
            public StoreStatsRequest()
            {
            }
        }

        protected class RequestCurrentStatsRequest : Request
        {
            public RequestCurrentStatsRequest()
            {
            }
        }

        protected class ResetAllStatsRequest : Request
        {
            public ResetAllStatsRequest()
            {
            }
        }
    }
}
