using Pics.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers.Progress
{
    /// <summary>
    /// One entry of the progress screen's ranking (pooled): avatar, name, place and level.
    /// </summary>
    public class PeopleController : MonoBehaviour
    {
        public Image Photo;
        public Sprite DefaultPhoto;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI PlaceText;
        public TextMeshProUGUI LevelText;

        public void SetPlayer(PlayerInfo player, string name, int place)
        {
            NameText.text = name;
            PlaceText.text = place.ToString();
            LevelText.text = player.CurrentLevel.ToString();
            // An avatar not cached yet is fetched in the background and shows on a later opening.
            if (!string.IsNullOrEmpty(player.Id))
            {
                ImageCacheController.Instance.LoadSocialIcon(player.Id, sprite =>
                {
                    if (sprite != null) Photo.sprite = sprite;
                });
            }
        }

        public void DefaultValue()
        {
            Photo.sprite = DefaultPhoto;
            NameText.text = PlaceText.text = LevelText.text = string.Empty;
        }

        public void SetParent(RectTransform parent)
        {
            transform.SetParent(parent, false);
        }
    }
}
