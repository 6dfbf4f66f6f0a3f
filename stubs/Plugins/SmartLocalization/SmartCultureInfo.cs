// Stand-in for the Smart Localization plug-in: SmartLocalization.SmartCultureInfo, a language the game is translated into.
namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public string englishName;
    }
}
