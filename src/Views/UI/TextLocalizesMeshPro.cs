using Pics.Controllers.LoadJSON;
using TMPro;
using UnityEngine;

namespace Pics.Views.UI
{
    /// <summary>
    /// A static text shown in the current language from its localization Key.
    /// </summary>
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TextLocalizesMeshPro : MonoBehaviour
    {
        public string Key;

        /// <summary>
        /// Texts that were inactive during a language change catch up when they are shown.
        /// </summary>
        private void OnEnable()
        {
            UpdateText();
        }

        public void UpdateText()
        {
            GetComponent<TextMeshProUGUI>().text = LoadLocalizeJson.Instance.LocaleString(Key);
        }
    }
}
