// Stand-in for the device locale plugin (PreciseLocale): the values come from .NET's current culture and region.
using System.Globalization;

public static class PreciseLocale
{
    // e.g. "en_US"
    public static string GetLanguageID() => CultureInfo.CurrentCulture.Name.Replace('-', '_');

    // e.g. "en"
    public static string GetLanguage() => CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

    // e.g. "US"
    public static string GetRegion() => RegionInfo.CurrentRegion.TwoLetterISORegionName;

    // e.g. "USD"
    public static string GetCurrencyCode() => RegionInfo.CurrentRegion.ISOCurrencySymbol;

    // e.g. "$"
    public static string GetCurrencySymbol() => RegionInfo.CurrentRegion.CurrencySymbol;
}
