// Stands in for the TweenEngine library (no registry serves it): a tween moves the values of one
// tween type of a target from where they are when its delay ends to its target, with an easing.
using System;
using System.Collections.Generic;

namespace TweenEngine
{
    public class Tween : BaseTween
    {
        const int MaxValues = 4;
        static readonly Dictionary<Type, IBaseTweenAcessor> accessors = new Dictionary<Type, IBaseTweenAcessor>();

        IBaseAcessor targetObject;
        int type;
        float length;
        TweenEquation equation = TweenEquations.easeNone;
        float[] given = new float[0];
        bool relative;
        IBaseTweenAcessor accessor;
        int count = -1;
        readonly float[] fromValues = new float[MaxValues], toValues = new float[MaxValues], buffer = new float[MaxValues];

        public static void registerAccessor(Type someClass, IBaseTweenAcessor defaultAccessor)
        {
            accessors[someClass] = defaultAccessor;
        }

        public static Tween to(IBaseAcessor target, int tweenType, float duration)
        {
            Tween tween = new Tween { targetObject = target, type = tweenType, length = duration };
            for (Type t = target.GetType(); t != null && tween.accessor == null; t = t.BaseType)
                accessors.TryGetValue(t, out tween.accessor);
            return tween;
        }

        public Tween ease(TweenEquation easeEquation)
        {
            equation = easeEquation;
            return this;
        }

        public Tween target(params float[] targetValues)
        {
            given = targetValues;
            relative = false;
            return this;
        }

        public Tween targetRelative(params float[] targetValues)
        {
            given = targetValues;
            relative = true;
            return this;
        }

        public Tween Delay(float delay)
        {
            this.delay += delay;
            return this;
        }

        public Tween repeatYoyo(int count, float delay)
        {
            repeats = count;
            repeatDelay = delay;
            yoyo = true;
            return this;
        }

        public Tween start(TweenManager manager)
        {
            manager.add(this);
            return this;
        }

        internal override float duration
        {
            get { return length; }
        }

        /// <summary>
        /// Reads the start values once; target values beyond what the accessor reports are
        /// ignored, and values the caller left out stay where they start.
        /// </summary>
        internal override void begin()
        {
            if (count >= 0) return;
            count = Math.Max(0, accessor.getValues(targetObject, type, fromValues));
            for (int i = 0; i < count; i++)
                toValues[i] = i >= given.Length ? fromValues[i] : relative ? fromValues[i] + given[i] : given[i];
        }

        /// <summary>Ends exactly on the target (or on the start values at time 0).</summary>
        internal override void render(float t)
        {
            if (count == 0) return;
            float k = t >= length || t <= 0 ? 0 : equation.apply(t / length);
            for (int i = 0; i < count; i++)
                buffer[i] = t >= length ? toValues[i] : t <= 0 ? fromValues[i] : fromValues[i] + (toValues[i] - fromValues[i]) * k;
            accessor.setValues(targetObject, type, buffer);
        }

        internal override void kill(object target)
        {
            if (target == targetObject) killed = true;
        }
    }
}
