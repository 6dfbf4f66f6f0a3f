// Stand-in for the Smart Localization plug-in: SmartLocalization.ChangeLanguageEventHandler, raised when the language changes.
namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
}
