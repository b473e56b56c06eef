namespace TweenAccesors
{
    /// <summary>
    /// Names for SpriteAccessor tween types, cast to int where a tween is made.
    /// </summary>
    public enum AccessorType
    {
        Scale = SpriteAccessor.SCALE_XY
    }
}
