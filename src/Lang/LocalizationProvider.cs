/*
 * Looks up user-facing texts by key in this assembly's embedded resources.
 */
using System.Resources;

namespace DigiPosLang
{
    /// <summary>
    /// Reads user-facing texts by key from LocalizationProvider.resx.
    /// </summary>
    public static class LocalizationProvider
    {
        private static readonly ResourceManager Resources = new ResourceManager(
            "PosTables.Core.Lang.LocalizationProvider", typeof(LocalizationProvider).Assembly);

        public static string GetLocalizedValue(string key)
        {
            // ResourceManager returns null for a key it does not find.
            return Resources.GetString(key);
        }
    }
}
