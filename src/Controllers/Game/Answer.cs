using System;
using System.Collections.Generic;
using Pics.Controllers.Character;
using UnityEngine;
using UnityEngine.UI;
using State = Pics.Controllers.Character.CharacterJacketController.StateCharacter;

namespace Pics.Controllers.Game
{
    /// <summary>
    /// The answer row: an empty twin of the Back tile first (it keeps the slots centred), one slot
    /// a character of the word, then the Back tile. Letters and spaces of the word compare exactly
    /// as written; a character that is not a letter is shown at once (AnserNotLitter).
    /// </summary>
    public class Answer
    {
        private readonly RectTransform _row;
        private readonly RectTransform _bodyPanel;
        private readonly List<CharacterJacketController> _slots = new List<CharacterJacketController>();
        private CharacterJacketController _emptyBackTwin;
        // The Back tile is kept rather than pooled: its state sets a sprite that a letter tile
        // would keep.
        private CharacterJacketController _back;
        private string _word = string.Empty;
        private Action _succes;
        private Action _false;

        public Answer(HorizontalLayoutGroup row, RectTransform bodyPanel)
        {
            _row = row.GetComponent<RectTransform>();
            _bodyPanel = bodyPanel;
        }

        public void SetMethodSucces(Action succes)
        {
            _succes = succes;
        }

        public void SetMethodFalse(Action method)
        {
            _false = method;
        }

        /// <summary>
        /// True once every slot holds the word's character.
        /// </summary>
        public bool Succes()
        {
            if (_slots.Count == 0) return false;
            for (int i = 0; i < _slots.Count; i++)
            {
                if (_slots[i].CurrentStateCharacter == State.AnswerEmpty || _slots[i].GetChar() != _word[i]) return false;
            }
            return true;
        }

        public bool WordCollected => Succes();

        public void SetWordLetter(string word)
        {
            Clear();
            _word = word;
            float size = _bodyPanel.rect.width / Math.Max(7, word.Length + 2);
            _emptyBackTwin = Chars.Pop(_row, State.EmptyBackTwin, size);
            foreach (char c in word)
            {
                CharacterJacketController slot = Chars.Pop(_row, State.AnswerEmpty, size);
                if (!char.IsLetter(c))
                {
                    slot.SetStateCharacter(State.AnserNotLitter);
                    slot.SetCharacter(c);
                }
                _slots.Add(slot);
            }
            if (_back == null) _back = Chars.Pop(_row, State.Back, size);
            _back.DefaultValue();
            _back.SetParrent(_row);
            _back.SetStateCharacter(State.Back);
            _back.CharacterBackground.SetActive(true);
            _back.SetSize(size, size);
            _back.Show();
            _back.SetAsLastSibling();
            _emptyBackTwin.SetAsFirstSibling();
        }

        /// <summary>
        /// Puts the tapped pool tile's letter into the first empty slot, or into slot index for a
        /// hint. notPressed runs before the word is judged, so the success and false paths keep
        /// input blocked when they block it; notTaken runs when no slot is free.
        /// </summary>
        public void OnClickChars(CharacterJacketController tile, bool block, int index, Action notPressed, Action notTaken)
        {
            CharacterJacketController slot = index >= 0 && index < _slots.Count ? _slots[index] : _slots.Find(s => s.CurrentStateCharacter == State.AnswerEmpty);
            if (slot == null || slot.ActivityBlock || slot.CurrentStateCharacter == State.AnserNotLitter)
            {
                notTaken?.Invoke();
                notPressed?.Invoke();
                return;
            }
            if (slot.CurrentStateCharacter == State.Answer) Remove(slot, false);
            slot.TwinDuplicate(tile, block);
            notPressed?.Invoke();
            if (_slots.Exists(s => s.CurrentStateCharacter == State.AnswerEmpty)) return;
            if (Succes())
            {
                _succes?.Invoke();
                return;
            }
            foreach (CharacterJacketController s in _slots) s.FalseVictoryAnswerState();
            _false?.Invoke();
        }

        /// <summary>
        /// Removes the last letter the player placed (hint letters stay).
        /// </summary>
        public void BackLitter()
        {
            CharacterJacketController slot = _slots.FindLast(s => s.CurrentStateCharacter == State.Answer && !s.ActivityBlock);
            if (slot != null) Remove(slot, true);
        }

        /// <summary>
        /// Hint letters fill the row from the start, so their count is also the position they
        /// reach; Chars.SetCharsCountOpen opens them again.
        /// </summary>
        public int NumberPositionBlockChar()
        {
            return _slots.FindAll(s => s.ActivityBlock).Count;
        }

        /// <summary>
        /// Gives back every letter that is not locked and returns the first slot still to fill
        /// (-1 when none).
        /// </summary>
        public int ResetAndCurrentNotBlockPosition(bool sound)
        {
            int position = -1;
            for (int i = 0; i < _slots.Count; i++)
            {
                CharacterJacketController slot = _slots[i];
                if (slot.ActivityBlock || slot.CurrentStateCharacter == State.AnserNotLitter) continue;
                if (position < 0) position = i;
                if (slot.CurrentStateCharacter == State.Answer) Remove(slot, sound);
            }
            return position;
        }

        public void HideBack()
        {
            _back?.Hide();
        }

        public void DoAllColor()
        {
            foreach (CharacterJacketController slot in _slots) slot.DoSetColorSucces(slot.DurationAnimation);
        }

        public void BlockClearOnClick()
        {
            foreach (CharacterJacketController slot in _slots) slot.ActivityOnClick = false;
            if (_back != null) _back.ActivityOnClick = false;
        }

        public void Clear()
        {
            foreach (CharacterJacketController slot in _slots) Chars.Push(slot);
            _slots.Clear();
            if (_emptyBackTwin != null) Chars.Push(_emptyBackTwin);
            _emptyBackTwin = null;
        }

        /// <summary>
        /// The slot's own tap gives the letter back to its pool tile; the link is then dropped so
        /// the pool tile cannot be given back twice.
        /// </summary>
        private static void Remove(CharacterJacketController slot, bool sound)
        {
            slot.SoundAcitivityChars = sound;
            slot.OnClickCharacter(false, -1, false);
            slot.SoundAcitivityChars = true;
            slot.RepayTwin();
        }
    }
}
