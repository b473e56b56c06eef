// Stands in for the TweenEngine library (no registry serves it): runs the tweens and timelines
// started on it.
using System.Collections.Generic;

namespace TweenEngine
{
    public class TweenManager
    {
        readonly List<BaseTween> running = new List<BaseTween>();

        internal void add(BaseTween tween)
        {
            running.Add(tween);
        }

        /// <summary>Advances everything by delta, in the unit the durations were given in (seconds here).</summary>
        public void update(float delta)
        {
            foreach (BaseTween tween in running.ToArray())
                tween.update(delta);
            running.RemoveAll(tween => tween.finished || tween.killed);
        }

        /// <summary>Stops the tweens of that target, also inside timelines.</summary>
        public void killTarget(object target)
        {
            foreach (BaseTween tween in running)
                tween.kill(target);
            running.RemoveAll(tween => tween.killed);
        }
    }
}
