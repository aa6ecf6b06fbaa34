/*
 * Shows the saved money amount in a TextMeshPro label: set directly on enable, or handed to the
 * money animation as its callback when UpdateText is called.
 */
namespace Pics.Controllers.Main
{
	using DG.Tweening;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using Pics.Controllers.Game;

	[RequireComponent(typeof(TextMeshProUGUI))]
	public class MoneyAmountText : MonoBehaviour
	{
		public TextMeshProUGUI Text;
		public MoneyAnimationController MoneyAnimation;

		public void UpdateText()
		{
			MoneyAnimation.PlayAnimation(UpdateTextNotAnimation);
		}

		public void UpdateTextNotAnimation()
		{
			Text.text = SettingsPrefs.Instance.MoneyAmount.ToString();
		}

		protected void OnEnable()
		{
			UpdateTextNotAnimation();
		}
	}
}
