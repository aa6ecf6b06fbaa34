/*
 * Drives one letter tile of the puzzle board, which is either a pickable letter, an answer slot or
 * a Back tile, and its state decides colors, scaling and what a click does. Clicking a pickable
 * letter marks it pressed and hands it to GameController, which can fill an answer slot through
 * TwinDuplicate. That slot keeps the letter tile as its twin, hides it and shows the same letter.
 * Clicking a filled slot empties it and shows the twin again, while a Back tile forwards clicks to
 * GameController.BackLitter. Colors are palette keys read through ColorsPaletteController, and
 * scale tweens use DOTween with _duration.
 */
using Pics.Controllers.Setting;
using DG.Tweening;
using Pics.Controllers.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers.Character
{
    [RequireComponent(typeof(Image))]
    public class CharacterJacketController : MonoBehaviour
    {
        /// <summary>
        /// AnswerEmpty and Answer are an empty and a filled slot, Chars is a pickable letter, and
        /// Back forwards its clicks; AnserNotLitter and EmptyBackTwin only set colors in
        /// SetStateCharacter and are ignored by clicks, Hide and Show.
        /// </summary>
        public enum StateCharacter
        {
            AnswerEmpty,
            Answer,
            Chars,
            AnserNotLitter,
            Back,
            EmptyBackTwin
        }

        //Settings animation
        public float DurationAnimation = 0;

        /// <summary>
        /// These are palette keys, not colors: each is resolved through
        /// ColorsPaletteController.GetColor when a state or color change is applied.
        /// </summary>
        public ColorsPaletteController.Colors ActivityColor;
        public ColorsPaletteController.Colors NoActivityColors;
        public ColorsPaletteController.Colors BlockActivityColor;
        public ColorsPaletteController.Colors SuccesActivityColor;
        public ColorsPaletteController.Colors FalseVictoryColor;
        public ColorsPaletteController.Colors BackgroundColor;

        public GameObject CharacterBackground;
        public GameObject Character;
        public GameObject Jacket;

        private CharacterController _characterController;
        private Image _jacketImage;
        private Image _characterBackgroundImage;
        private bool _blockOnClick = false;
        private RectTransform _rectTransform;
        
        /// <summary>
        /// The letter tile whose letter this slot shows; TwinDuplicate sets it, a click on the slot
        /// shows it again, and RepayTwin hands it back and clears it.
        /// </summary>
        private CharacterJacketController _twin;

        /// <summary>
        /// Length used by the scale tweens; SetDuration can override it, and DurationDefault
        /// restores the inspector value.
        /// </summary>
        private float _duration;
        public bool ActivityOnClick = true;

        
        public StateCharacter CurrentStateCharacter { get; private set; }
        /// <summary>
        /// Set when a pickable letter is clicked so that repeat clicks are ignored until Show's
        /// scale-up finishes or DefaultValue runs.
        /// </summary>
        public bool CharPressed { get; set; } = false;

        /// <summary>
        /// Once true, clicks are ignored and FalseVictoryAnswerState leaves colors alone; only
        /// TwinDuplicate and DefaultValue set it back, because Block(false) does nothing.
        /// </summary>
        public bool ActivityBlock { get; private set; } = false;
        public bool CharRandom { get; set; } = false;

        /// <summary>
        /// Gates only the click sounds; the click still takes effect when this is false.
        /// </summary>
        public bool SoundAcitivityChars { get; set; }

        private ColorsPaletteController _colorsPaletteController;
        private Analytics _analytics;

        /// <summary>
        /// Caches the components and singletons that every other method uses, so the other methods
        /// depend on Awake having run.
        /// </summary>
        private void Awake()
        {
            SoundAcitivityChars = true;
            _duration = DurationAnimation;
            _colorsPaletteController = ColorsPaletteController.Instance;
            _characterController = Character.GetComponent<CharacterController>();
            _jacketImage = GetComponent<Image>();
            _characterBackgroundImage = CharacterBackground.GetComponent<Image>();
            _rectTransform = Jacket.GetComponent<RectTransform>();
            _analytics = Analytics.Instance;
        }

        /// <summary>
        /// Returns the stored twin and clears the link, so a second call returns null.
        /// </summary>
        public CharacterJacketController RepayTwin()
        {
            CharacterJacketController temp = _twin;
            _twin = null;
            return temp;
        }

        public void SetSizeLitterTransform()
        {
            _characterController.SetSizeLitterTransform();
        }

        public char GetChar()
        {
            return _characterController.Letter;
        }

        /// <summary>
        /// Passing false keeps the jacket's local position, scale and size, so it lays out relative
        /// to the new parent.
        /// </summary>
        public void SetParrent(RectTransform rectTransform)
        {
            _rectTransform.SetParent(rectTransform, false);
        }

        public void SetAsLastSibling()
        {
            _rectTransform.SetAsLastSibling();
        }

        public void SetAsFirstSibling()
        {
            _rectTransform.SetAsFirstSibling();
        }

        public void SetActiveJacketPack(bool active)
        {
            Jacket.SetActive(active);
        }

        public void SetSize(float width, float height)
        {
            _rectTransform.sizeDelta = new Vector2(width,height);
        }

        /// <summary>
        /// Color tweens on both images are killed first so that a running fade can't overwrite the
        /// new colors. The letter gets ItemColor9 in every state except AnserNotLitter, which uses
        /// ItemColor10. The AnserNotLitter, Back and EmptyBackTwin states leave
        /// CharacterBackground's active flag as it was.
        /// </summary>
        public void SetStateCharacter(StateCharacter stateCharacter)
        {
            CurrentStateCharacter = stateCharacter;
            _characterBackgroundImage.DOKill();
            _jacketImage.DOKill();
            Color letterColor = ColorsPaletteController.Instance.GetColor(ColorsPaletteController.Colors.ItemColor9);
            switch (stateCharacter)
            {
                case StateCharacter.AnswerEmpty:
                    CharacterBackground.SetActive(false);
                    _jacketImage.color = _colorsPaletteController.GetColor(NoActivityColors);
                    break;
                case StateCharacter.Answer:
                    // The filled slot starts with its letter at zero scale, and TwinDuplicate then
                    // grows it in.
                    _characterController.HideKillToScale(Vector3.zero);
                    CharacterBackground.SetActive(true);
                    Color color = _colorsPaletteController.GetColor(ActivityColor);
                    _characterBackgroundImage.color = _jacketImage.color = color;
                    break;
                case StateCharacter.Chars:
                    CharacterBackground.SetActive(true);
                    color = _colorsPaletteController.GetColor(ActivityColor);
                    _characterBackgroundImage.color = _jacketImage.color = color;
                    break;
                case StateCharacter.AnserNotLitter:
                    _jacketImage.color = _colorsPaletteController.GetColor(BackgroundColor);
                    _characterBackgroundImage.color = _colorsPaletteController.GetColor(BackgroundColor);
                    letterColor = ColorsPaletteController.Instance.GetColor(ColorsPaletteController.Colors.ItemColor10);
                    // Unlike Answer, this state scales the letter to full size instead of hiding
                    // it.
                    _characterController.DoScale(Vector3.one);
                    break;
                case StateCharacter.Back:
                    _characterBackgroundImage.color = _colorsPaletteController.GetColor(BackgroundColor);
                    _jacketImage.color = _colorsPaletteController.GetColor(BackgroundColor);
                    // Only Back swaps the background sprite; the other states keep whichever
                    // sprite is already set.
                    _characterBackgroundImage.sprite = Setting.Setting.Instance.BackLitter;
                    break;
                case StateCharacter.EmptyBackTwin:
                    _characterBackgroundImage.color = _colorsPaletteController.GetColor(BackgroundColor);
                    _jacketImage.color = _colorsPaletteController.GetColor(BackgroundColor);
                    break;
            }
            _characterController.SetColor(letterColor);
        }

        public void FalseVictoryAnswerState()
        {
            // Only a filled slot that is not blocked changes color, so a blocked letter keeps
            // BlockActivityColor.
            if (CurrentStateCharacter == StateCharacter.Answer && !ActivityBlock)
            {
                Color color = _colorsPaletteController.GetColor(FalseVictoryColor);
                _characterBackgroundImage.color = _jacketImage.color = color;
            }
        }
        
        /// <summary>
        /// The jacket's color tween is killed so that a running one can't replace the block color.
        /// </summary>
        public void Block(bool flag)
        {
            if(flag)
            {
                ActivityBlock = true;
                _jacketImage.DOKill();
                Color color = _colorsPaletteController.GetColor(BlockActivityColor);
                _characterBackgroundImage.color = _jacketImage.color = color;
            }
        }

        public void SetCharacter(char letter)
        {
            _characterController.SetCharacter(letter);
        }

        /// <summary>
        /// Resets the tile for reuse: the letter is set to defaults, the jacket goes to full scale
        /// with its edges back on its anchors, and every click gate opens. CurrentStateCharacter
        /// and _twin are not reset.
        /// </summary>
        public void DefaultValue()
        {
            SoundAcitivityChars = true;

            _characterController.Default();
            _rectTransform.localScale = Vector3.one;
            _rectTransform.offsetMin = Vector2.zero;
            _rectTransform.offsetMax = Vector3.zero;
            ActivityBlock = false;
            ActivityOnClick = true;
            CharPressed = false;
            CharRandom = false;
        }

        public void OnClicCharacterButton()
        {
            OnClickCharacter();
        }

        /// <summary>
        /// Ignored while the tile is blocked, disabled or already pressed. block and index are
        /// passed on only in the Chars state, and notBackLitter only decides whether emptying a
        /// slot logs remove_letter_self.
        /// </summary>
        public void OnClickCharacter(bool block = false, int index = -1, bool notBackLitter = true)
        {
            if (ActivityBlock || !ActivityOnClick || CharPressed) return;
            switch (CurrentStateCharacter)
            {
                case StateCharacter.AnswerEmpty:
                    break;
                case StateCharacter.Answer:
                    if (SoundAcitivityChars)
                    {
                        Sounds.Instance.RemoveOnClick();
                    }
                    // The state changes before the hide ends, so a second click during the
                    // animation hits the empty case and does nothing; the visuals follow in the
                    // callback after half of _duration.
                    CurrentStateCharacter = StateCharacter.AnswerEmpty;
                    CharPressed = false;
                    if (_twin != null)
                    {
                        // The letter tile goes back to full scale and, through Show's callback,
                        // becomes clickable again.
                        _twin.Show();
                    }

                    _characterController.Hide(() =>
                    {
                        SetStateCharacter(StateCharacter.AnswerEmpty);
                    }, (_duration / 2f));

                    if(notBackLitter)
                    {
                        _analytics.TrackEvent("remove_letter_self");
                    }
                    break;
                case StateCharacter.Chars:
                    if (SoundAcitivityChars)
                    {
                        Sounds.Instance.TabCharOnClick();
                    }
                    // Stays true until this tile's Show completes, so the same letter can't be
                    // sent to GameController twice.
                    CharPressed = true;
                    GameController.Instance.OnClickChars(this, block, index);
                    break;
                case StateCharacter.Back:
                    GameController.Instance.BackLitter();
                    _analytics.TrackEvent("remove_letter_back");
                    break;
            }
        }

		/// <summary>
		/// Only Chars and Back tiles shrink to zero; answer slots are left untouched.
		/// </summary>
		public void Hide()
        {
            switch (CurrentStateCharacter)
            {
                case StateCharacter.AnswerEmpty:
                    break;
                case StateCharacter.Answer:
                    break;
                case StateCharacter.Back:
                case StateCharacter.Chars:
                    DoScale(Vector3.zero);
                    break;
            }
		}

        public void Show()
        {
            switch (CurrentStateCharacter)
            {
                case StateCharacter.AnswerEmpty:
                    break;
                case StateCharacter.Answer:
                    break;
                case StateCharacter.Chars:
                    // CharPressed clears only when the scale-up completes, and DoScale kills
                    // earlier tweens without completing them, so an interrupted Show leaves the
                    // tile pressed.
                    DoScale(Vector3.one, () => CharPressed = false);
                    break;
                case StateCharacter.Back:
                    // A Back tile snaps to full scale without animating, after any shrink in
                    // progress is stopped.
                    _rectTransform.DOKill();
                    _rectTransform.localScale = Vector3.one;
                    break;
            }
        }
        
        private void DoScale(Vector3 vector3, System.Action onComplete = null)
        {
            // Any running scale tween is killed first, so Show right after Hide grows from the
            // current partial scale instead of both tweens fighting.
            _rectTransform.DOKill();
            _rectTransform.DOScale(vector3, _duration).OnComplete(() =>
            {
                onComplete?.Invoke();
            });
        }

        /// <summary>
        /// Fills this slot from a letter tile. Block must run after SetStateCharacter so that
        /// BlockActivityColor replaces the activity color when block is true. The letter is copied
        /// from the twin and grows in over half of _duration, while the twin shrinks over the full
        /// _duration.
        /// </summary>
        public void TwinDuplicate(CharacterJacketController characterJacketController, bool block)
        {
            ActivityBlock = block;
            _twin = characterJacketController;
            _twin.Hide();
            SetStateCharacter(StateCharacter.Answer);
            Block(ActivityBlock);
            _characterController.SetCharacter(_twin._characterController.Letter);
            _characterController.Show(_duration / 2);
        }

        public void SetDuration(float duration)
        {
            _duration = duration;
        }

        public void DurationDefault()
        {
            _duration = DurationAnimation;
        }

        public void DoSetColorSucces(float duration)
        {
            // The success color applies to every filled slot, blocked or not.
            if (CurrentStateCharacter == StateCharacter.Answer)
            {
               
                Color color = _colorsPaletteController.GetColor(SuccesActivityColor);
                _characterBackgroundImage.color = _jacketImage.color = color;
            }
        }

    }
}
