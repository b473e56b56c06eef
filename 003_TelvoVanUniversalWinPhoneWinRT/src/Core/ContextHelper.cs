/*
 * Maps each ContextType value to a one- or two-letter code string through a switch, with any
 * unlisted value falling back to the Plain code.
 */
namespace TelvoVan.Universal.WinPhone.WinRT.Core
{
    internal static class ContextHelper
    {
        public static string ContextToString(ContextType contextType)
        {
            switch (contextType)
            {
                case ContextType.Plain:
                    return "p";
                case ContextType.AdMediator:
                    return "am";
                case ContextType.AdRotator:
                    return "ar";
                case ContextType.GameEngine:
                    return "ge";
                case ContextType.AdMediatorAndGameEngine:
                    return "gm";
                case ContextType.AdRotatorAndGameEngine:
                    return "gr";
                // Any value without its own case, including an integer cast to ContextType outside
                // the named members, gets "p" like Plain, so this method never throws.
                default:
                    return "p";
            }
        }
    }
}
