/*
 * Holds the store buttons of one row; BuyMoneyController picks the promo row's button from it by
 * position.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace Pics.Controllers.Dialog.BuyMoney
{
    public class IapController : MonoBehaviour
    {
        #region Fields

        public IAPButton[] IapButtons;

        #endregion
    }
}
