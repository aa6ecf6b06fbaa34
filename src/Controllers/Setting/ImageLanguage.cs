using Pics.Controllers.Main;
using UnityEngine;

namespace Pics.Controllers.Setting
{
    /// <summary>
    /// A language's flag in the language dialog; its Selected mark shows while it is the current
    /// language.
    /// </summary>
    public class ImageLanguage : MonoBehaviour
    {
        public string Key;
        public RectTransform ImageLanguageRectTransform;
        public GameObject Selected;

        private void OnEnable()
        {
            UpdateImage();
        }

        public void UpdateImage()
        {
            Selected.SetActive(Key.Equals(SettingsPrefs.Instance.CurrentLanguage));
        }
    }
}
