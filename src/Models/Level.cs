/*
 * Immutable level record holding a number, a card name and a word.
 */
namespace Pics.Models
{
	public class Level
	{
        public Level(int numberLevel, string nameCard, string word)
        {
            NumberLevel = numberLevel;
            NameCard = nameCard;
            Word = word;
        }

        public int NumberLevel { get; }
        public string NameCard { get; }
        public string Word { get; }

        /// <summary>
        /// Joins the three values with spaces; level 3 with card a and word b gives "3 a b".
        /// </summary>
        public override string ToString()
        {
            return NumberLevel + " " + NameCard + " " + Word;
        }
	}
}
