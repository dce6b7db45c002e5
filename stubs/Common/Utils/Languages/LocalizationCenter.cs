// Stand-in for the maker's Common.Utils.Languages.LocalizationCenter: no translations are loaded, so a term translates to itself.
namespace Common.Utils.Languages
{
    public static class LocalizationCenter
    {
        public static string GetTranslation(string termId)
        {
            return termId;
        }
    }
}
