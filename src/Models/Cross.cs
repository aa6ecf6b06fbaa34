/*
 * Parses a cross-promotion JSON response into a store link, an icon link, a promo text and a
 * header colour. The raw text is kept for ToString.
 */
using SimpleJSON;
using UnityEngine;

namespace Pics.Models
{
	public class Cross
	{
		private string _jsonString;
		public Cross(string jsonString)
		{
			_jsonString = jsonString;
			// The store link comes from the response object. The icon, text and colour come from
			// its nested badge object.
			var json = JSONNode.Parse(jsonString)["response"];
			UrlStore = json["appStoreUrl"].Value;
			json = json["badge"];
			UrlIcon = json["appIconUrl"].Value;
			PromoText = json["promoText"].Value;
			Color color;
			try
			{
				// Blue is used when the colour is missing or not an HTML colour string.
				if (!ColorUtility.TryParseHtmlString(json["backgroundColor"].Value, out color))
				{
					color = Color.blue;
				}
			}
			catch (System.Exception)
			{
				color = Color.blue;
			}
			HeaderColor = color;
		}

		public string UrlStore
		{
			get;
		}
		public string UrlIcon
		{
			get;
		}
		public Color HeaderColor
		{
			get;
			private set;
		}
		public string PromoText
		{
			get;
		}

		public override string ToString()
		{
			return _jsonString;
		}
	}
}
