// Stands in for the TweenEngine library (no registry serves it): a timeline runs tweens one
// after another (sequence) or together (parallel); beginParallel ... end nests a parallel group.
using System;
using System.Collections.Generic;

namespace TweenEngine
{
    public class Timeline : BaseTween
    {
        readonly bool sequence;
        readonly List<BaseTween> children = new List<BaseTween>();
        readonly Stack<Timeline> building = new Stack<Timeline>();

        Timeline(bool sequence)
        {
            this.sequence = sequence;
            building.Push(this);
        }

        public static Timeline createSequence()
        {
            return new Timeline(true);
        }

        public static Timeline createParallel()
        {
            return new Timeline(false);
        }

        public Timeline beginParallel()
        {
            Timeline group = new Timeline(false);
            building.Peek().children.Add(group);
            building.Push(group);
            return this;
        }

        public Timeline push(Tween tween)
        {
            building.Peek().children.Add(tween);
            return this;
        }

        /// <summary>
        /// With no group open, this pops the timeline itself, and a later push or beginParallel
        /// then throws on the empty stack; the Universal Tween Engine throws at this end call
        /// instead.
        /// </summary>
        public Timeline end()
        {
            building.Pop();
            return this;
        }

        public Timeline Delay(float delay)
        {
            this.delay += delay;
            return this;
        }

        public Timeline repeat(int count, float delay)
        {
            repeats = count;
            repeatDelay = delay;
            return this;
        }

        public Timeline start(TweenManager manager)
        {
            manager.add(this);
            return this;
        }

        internal override float duration
        {
            get
            {
                float length = 0;
                foreach (BaseTween child in children)
                    length = sequence ? length + child.total : Math.Max(length, child.total);
                return length;
            }
        }

        internal override void render(float t)
        {
            float offset = 0;
            foreach (BaseTween child in children)
            {
                child.step(t - offset);
                if (sequence) offset += child.total;
            }
        }

        internal override void restart()
        {
            foreach (BaseTween child in children)
                child.reset();
        }

        internal override void reset()
        {
            base.reset();
            restart();
        }

        internal override void kill(object target)
        {
            foreach (BaseTween child in children)
                child.kill(target);
            killed = children.TrueForAll(child => child.killed);
        }
    }
}
