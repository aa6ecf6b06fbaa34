using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Pics.Controllers.Character
{
    /// <summary>
    /// The letter on a tile: the TextMeshProUGUI on this object, scaled in and out with DOTween. This
    /// object sits directly on the tile's jacket.
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class CharacterController : MonoBehaviour
    {
        public float Duration = 0.2f;

        private TextMeshProUGUI _text;

        public char Letter { get; private set; } = ' ';

        private TextMeshProUGUI Text => _text ?? (_text = GetComponent<TextMeshProUGUI>());

        public void SetCharacter(char letter)
        {
            Letter = letter;
            Text.text = letter.ToString();
        }

        public void SetColor(Color color)
        {
            Text.color = color;
        }

        /// <summary>
        /// The letter takes the size of the jacket it sits on (sized by SetSize).
        /// </summary>
        public void SetSizeLitterTransform()
        {
            ((RectTransform)transform).sizeDelta = ((RectTransform)transform.parent).sizeDelta;
        }

        public void Default()
        {
            HideKillToScale(Vector3.one);
            SetCharacter(' ');
        }

        public void DoScale(Vector3 scale)
        {
            transform.DOKill();
            transform.DOScale(scale, Duration);
        }

        /// <summary>
        /// Killed tweens never run their onComplete, so a pending Hide callback is dropped here.
        /// </summary>
        public void HideKillToScale(Vector3 scale)
        {
            transform.DOKill();
            transform.localScale = scale;
        }

        public void Show(float duration)
        {
            transform.DOKill();
            transform.DOScale(Vector3.one, duration);
        }

        public void Hide(Action onComplete, float duration)
        {
            transform.DOKill();
            transform.DOScale(Vector3.zero, duration).OnComplete(() => onComplete?.Invoke());
        }
    }
}
