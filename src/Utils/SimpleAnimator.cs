/*
 * Times a one-shot animation: Start resets the clock, OnUpdate adds the elapsed time, and Progress
 * reports how far it has run.
 */
namespace Utils
{
    public class SimpleAnimator
    {
        private float Duration;
        private float Time;

        public SimpleAnimator(float duration)
        {
            Duration = duration;
        }

        public bool InProgress { get; private set; }

        // true only for the update in which the animation came to its end
        public bool Finished { get; private set; }

        /// <summary>
        /// A duration of zero reports 0 while running and 1 afterwards, which avoids dividing by
        /// zero.
        /// </summary>
        public float Progress => Duration > 0 ? Time / Duration : (InProgress ? 0 : 1);

        public void Start()
        {
            Time = 0;
            InProgress = true;
            Finished = false;
        }

        public void Start(float duration)
        {
            Duration = duration;
            Start();
        }

        public void Stop()
        {
            // Stopping does not raise Finished.
            InProgress = false;
            Finished = false;
        }

        public void OnUpdate(float elapse)
        {
            Finished = false;
            if (!InProgress) return;
            Time += elapse;
            if (Time >= Duration)
            {
                // Clamping keeps Progress at exactly 1 once the animation has finished.
                Time = Duration;
                InProgress = false;
                Finished = true;
            }
        }
    }
}
