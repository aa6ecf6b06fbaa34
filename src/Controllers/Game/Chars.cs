using System.Collections.Generic;
using DG.Tweening;
using Pics.Controllers.Character;
using Pics.Controllers.Main;
using UnityEngine;
using UnityEngine.UI;
using State = Pics.Controllers.Character.CharacterJacketController.StateCharacter;

namespace Pics.Controllers.Game
{
    /// <summary>
    /// The letter pool under the answer: the word's letters plus extra random letters of the same
    /// alphabet (marked CharRandom), shuffled the same way each time the level opens.
    /// </summary>
    public class Chars
    {
        private const int Columns = 6;
        private const string Latin = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string Cyrillic = "АБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ";

        private readonly RectTransform _grid;
        private readonly RectTransform _bodyPanel;
        private readonly List<CharacterJacketController> _tiles = new List<CharacterJacketController>();
        private string _word = string.Empty;

        public Chars(GridLayoutGroup grid, RectTransform bodyPanel)
        {
            _grid = grid.GetComponent<RectTransform>();
            _bodyPanel = bodyPanel;
        }

        /// <summary>
        /// The pool holds whole rows of Columns tiles, at least two rows and two extra letters. The
        /// random choice is seeded by the pack and the word, so a level reopened looks the same.
        /// </summary>
        public void SetWord(string word, string packId, bool moment)
        {
            Clear();
            _word = word;
            List<char> letters = new List<char>();
            foreach (char c in word)
            {
                if (char.IsLetter(c)) letters.Add(c);
            }
            int countWord = letters.Count;
            int count = System.Math.Max(2 * Columns, (countWord + 2 + Columns - 1) / Columns * Columns);
            int seed = 17;
            foreach (char c in packId + word) seed = seed * 31 + c;
            System.Random random = new System.Random(seed);
            string alphabet = SettingsPrefs.Instance.CurrentLanguage == SettingsPrefs.Russian ? Cyrillic : Latin;
            if (word != word.ToUpper()) alphabet = alphabet.ToLower();
            while (letters.Count < count) letters.Add(alphabet[random.Next(alphabet.Length)]);
            int[] order = new int[count];
            for (int i = 0; i < count; i++) order[i] = i;
            for (int i = count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                int temp = order[i];
                order[i] = order[j];
                order[j] = temp;
            }
            float size = _bodyPanel.rect.width / (Columns + 1);
            foreach (int i in order)
            {
                CharacterJacketController tile = Pop(_grid, State.Chars, size);
                tile.SetCharacter(letters[i]);
                tile.CharRandom = i >= countWord;
                if (!moment)
                {
                    tile.Jacket.transform.localScale = Vector3.zero;
                    tile.Show();
                }
                _tiles.Add(tile);
            }
        }

        /// <summary>
        /// Opens again the hint letters the player had before leaving: the first count letters.
        /// </summary>
        public void SetCharsCountOpen(int count)
        {
            for (int i = 0; i < _word.Length && count > 0; i++)
            {
                if (!char.IsLetter(_word[i])) continue;
                OnClickChar(i, true, false);
                count--;
            }
        }

        public void HideAllCharRandom()
        {
            foreach (CharacterJacketController tile in _tiles)
            {
                if (!tile.CharRandom) continue;
                tile.ActivityOnClick = false;
                tile.Hide();
            }
        }

        /// <summary>
        /// A tapped extra letter changes places with a word tile of the same letter still in the
        /// pool, so the tiles left marked CharRandom are always the ones the word does not need.
        /// </summary>
        public void ChangePlaces(CharacterJacketController tile)
        {
            if (!tile.CharRandom) return;
            CharacterJacketController same = _tiles.Find(t => !t.CharRandom && !t.CharPressed && t.ActivityOnClick && t.GetChar() == tile.GetChar());
            if (same == null) return;
            same.CharRandom = true;
            tile.CharRandom = false;
        }

        /// <summary>
        /// The hint: presses a word tile holding the letter of slot index, blocked. Tiles used by a
        /// hint lose ActivityOnClick, so each is used once. A tile whose letter Answer has just
        /// reset is still growing back (CharPressed), which is cleared here.
        /// </summary>
        public void OnClickChar(int index, bool durationMoment, bool sound)
        {
            if (index < 0 || index >= _word.Length) return;
            CharacterJacketController tile = _tiles.Find(t => !t.CharRandom && t.ActivityOnClick && t.GetChar() == _word[index]);
            if (tile == null) return;
            tile.CharPressed = false;
            tile.SoundAcitivityChars = sound;
            if (durationMoment) tile.SetDuration(0);
            tile.OnClickCharacter(true, index);
            tile.DurationDefault();
            tile.SoundAcitivityChars = true;
            tile.ActivityOnClick = false;
        }

        public void Clear()
        {
            foreach (CharacterJacketController tile in _tiles) Push(tile);
            _tiles.Clear();
        }

        internal static CharacterJacketController Pop(RectTransform parent, State state, float size)
        {
            CharacterJacketController tile = Pool.PoolController.Instance.JacketPool.CreatePop();
            tile.SetParrent(parent);
            tile.SetAsLastSibling();
            tile.SetStateCharacter(state);
            tile.SetCharacter(' ');
            tile.SetSize(size, size);
            tile.SetSizeLitterTransform();
            return tile;
        }

        internal static void Push(CharacterJacketController tile)
        {
            tile.RepayTwin();
            tile.Jacket.transform.DOKill();
            Pool.PoolController.Instance.JacketPool.DeletePush(tile);
        }
    }
}
