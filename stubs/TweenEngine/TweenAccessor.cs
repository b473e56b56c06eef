// Stands in for the TweenEngine library (no registry serves it): the accessor interfaces.

namespace TweenEngine
{
    /// <summary>
    /// Marks an object a tween can animate.
    /// </summary>
    public interface IBaseAcessor
    {
    }

    /// <summary>
    /// Reads and writes the values of one tween type of a target. getValues returns how many
    /// values that type has.
    /// </summary>
    public interface IBaseTweenAcessor
    {
        int getValues(IBaseAcessor target, int tweenType, float[] returnValues);
        void setValues(IBaseAcessor target, int tweenType, float[] newValues);
    }
}
