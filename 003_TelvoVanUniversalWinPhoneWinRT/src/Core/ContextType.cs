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
        Plain, AdMediator, AdRotator, GameEngine, AdMediatorAndGameEngine, AdRotatorAndGameEngine
    }
}
