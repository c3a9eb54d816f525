/*
 * Holds the interface language as one of two cached codes and picks strings by it. SetLanguage
 * maps any code other than the alternate one to the primary code, then sets the matching UI
 * culture for the current thread and as the default for new threads. DetectLanguage reads the
 * current UI culture's two-letter name.
 */
using App;
using System.Globalization;
using System.Threading;

namespace ModbusTester.Views
{
    public static class LanguageSettings
    {
        // Lingua corrente dell'interfaccia.
        private static string language = StringCache.CachedText332();
        public static string Language
        {
            get => language;
            private set => language = value;
        }
        public static bool IsAlternateLanguage => Language == StringCache.CachedText331();
        public static void SetLanguage(string code)
        {
            // Solo due lingue supportate.
            Language = code == StringCache.CachedText331() ? StringCache.CachedText331() : StringCache.CachedText332();
            // IsAlternateLanguage is read after the assignment above, so the culture follows the
            // stored code.
            CultureInfo culture = CultureInfo.GetCultureInfo(IsAlternateLanguage ? StringCache.CachedText346() : StringCache.CachedText345());
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }
        public static string DetectLanguage()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == StringCache.CachedText332() ? StringCache.CachedText332() : StringCache.CachedText331();
        }
        // Testo nella lingua corrente.
        public static string Localize(string primary, string alternate) => IsAlternateLanguage ? alternate : primary;
    }
}
