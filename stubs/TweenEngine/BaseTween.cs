// Stands in for the TweenEngine library (no registry serves it): timing shared by tweens and
// timelines (delay, repeats, yoyo).
using System;

namespace TweenEngine
{
    public abstract class BaseTween
    {
        internal float delay, repeatDelay, time;
        internal int repeats;
        internal bool yoyo, finished, killed;
        int iteration = -1;

        /// <summary>Length of one iteration.</summary>
        internal abstract float duration { get; }

        /// <summary>Delay, every iteration and the pauses between them.</summary>
        internal float total
        {
            get { return delay + span; }
        }

        float span
        {
            get { return (repeats + 1) * duration + repeats * repeatDelay; }
        }

        /// <summary>Called when the delay ends (again after a reset).</summary>
        internal virtual void begin() { }

        /// <summary>Shows the state at time t (0 to duration) of the current iteration.</summary>
        internal abstract void render(float t);

        internal virtual void reset()
        {
            finished = false;
            iteration = -1;
        }

        internal virtual void kill(object target) { }

        internal void update(float delta)
        {
            time += delta;
            step(time);
        }

        /// <summary>Moves to the given time since start; nothing happens before the delay ends.</summary>
        internal void step(float t)
        {
            if (finished || killed || t < delay) return;
            if (iteration < 0) begin();
            t -= delay;
            float period = duration + repeatDelay;
            finished = t >= span;
            int it = finished || period <= 0 ? repeats : Math.Min((int)(t / period), repeats);
            float local = finished ? duration : Math.Min(t - it * period, duration);
            if (it != iteration)
            {
                // Completes the previous iteration before the next one starts over.
                if (iteration >= 0)
                {
                    render(yoyo && iteration % 2 == 1 ? 0 : duration);
                    restart();
                }
                iteration = it;
            }
            render(yoyo && it % 2 == 1 ? duration - local : local);
        }

        internal virtual void restart() { }
    }
}
