namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    /// <summary>
    /// Internal, so not exposed across the component boundary.
    /// </summary>
    enum ContextType
    {
        /// <summary>
        /// Combined members are separate values, not bit flags.
        /// </summary>
        Plain, AdMediator, AdRotator, GameEngine, AdMediatorAndGameEngine, AdRotatorAndGameEngine,
        // The names the placement code uses for the same contexts; None leaves ctx out of a request.
        Default = Plain, MediatorPlacement = AdMediator, RotatorPlacement = AdRotator, GamePlacement = GameEngine,
        GameMediatorPlacement = AdMediatorAndGameEngine, GameRotatorPlacement = AdRotatorAndGameEngine, None
    }
}
