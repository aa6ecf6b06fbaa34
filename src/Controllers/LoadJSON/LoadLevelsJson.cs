/*
 * Reads levels from a "levels" file under a pack path and builds a Level from one entry's card
 * name and its word in the current language.
 */
using Pics.Controllers.LoadPackSprite;
using Pics.Controllers.Main;
using Pics.Models;
using SimpleJSON;

namespace Pics.Controllers.LoadJSON
{
    public class LoadLevelsJson : Load
    {
        private readonly string _nameCard = "name_card";

        private readonly string _word = "word";
        private static string Levels = "levels";

        public LoadLevelsJson(string path, bool resourcesApplication = false) : base(
            path + LoadSing.InclinedLine + Levels, resourcesApplication)
        {
        }

        public LoadLevelsJson(JSONNode jsonNode) : base(jsonNode)
        {
        }

        public Level LoadLevel(int numberLevel)
        {
            // An index outside the array returns null: with 3 levels, indexes 0 to 2 give a Level
            // and 3 or -1 give null.
            return numberLevel >= 0 && numberLevel < JsonNode[Levels].Count
                ? new Level(numberLevel, JsonNode[Levels][numberLevel][_nameCard].Value,
                    JsonNode[Levels][numberLevel][_word][SettingsPrefs.Instance.CurrentLanguage].Value)
                : null;
        }
    }
}
