/*
 * Creates each dialog from its prefab and keeps the open ones on a stack. Each Show method creates
 * the prefab through InstancePrefab, which pushes and initializes it, then passes the setup data
 * and starts the show animation. ReturnProgressLoadPackDialog leaves the showing to the caller.
 * Closing runs through CloseInPop: a request with no action goes to the top dialog, and that
 * dialog's close calls back with an action that pops the stack and plays the close.
 */
using System;
using System.Collections.Generic;
using Pics.Controllers.Dialog.BuyMoney;
using Pics.Controllers.Dialog.Friends;
using Pics.Controllers.Dialog.ProgressLoadPack;
using Pics.Models;
using Pics.Views;
using UnityEngine;

namespace Pics.Controllers.Dialog
{
    public class DialogController : UnitySingleton<DialogController>
    {
        #region Fields

        public GameObject PurchasedDialog;
        public GameObject LanguageSettingDialog;
        public GameObject SettingDialog;
        public GameObject ProgressLoadPackDialog;
        public GameObject BuyMoneyDialog;
        public GameObject ErrorDialog;
        public GameObject MoneyDialog;
        public GameObject BuySkip;
        public GameObject HintDialog;
        public GameObject FriendsDialog;

        public GameObject PromoDialog;

        public GameObject UniversalDialogView;
        public GameObject BeggarDialogView;
        
        public IosPlushkaForStore IosPlushkaForStore;

        public RectTransform DialogControllerRectTransform;

        /// <summary>
        /// Each dialog is pushed when it is created, before it is shown, and popped when its close
        /// starts; CountActivityDialog is the stack's size.
        /// </summary>
        public Stack<Controllers.Dialog.Dialog> Stack = new Stack<Controllers.Dialog.Dialog>();
        public int CountActivityDialog => Stack.Count;

        #endregion
        #region Public Methods
        /// <summary>
        /// With no action, asks the top dialog to close, and that dialog calls back here with an
        /// action. With an action, pops one entry and then runs it (a dialog it opens stays on top).
        /// The entry popped is always the top one, even if another dialog made the call.
        /// </summary>
        public void CloseInPop(Action action = null)
        {
            if (Stack.Count > 0 && action == null)
            {
                Stack.Peek().Close(false);
            }

            if (action != null)
            {
                if (Stack.Count > 0)
                {
                    // The guard lets a callback that arrives with an empty stack still run.
                    Stack.Pop();
                }
                action();
            }
        }

        private Controllers.Dialog.Dialog InstancePrefab(GameObject prefab)
        {
            // Created as a child of this object with worldPositionStays false, so it keeps its
            // local layout values. It stays inactive until Show or ShowMoment activates it.
            GameObject dialog = Instantiate(prefab);
            dialog.transform.SetParent(transform, false);
            dialog.SetActive(false);

            // GetComponent finds the base Dialog or a subclass. The Show methods cast it to their
            // own type, and the cast throws if the prefab holds another kind.
            Dialog element = dialog.GetComponent<Dialog>();
            Stack.Push(element);
            element.SetPositionPivot(DialogControllerRectTransform);
            element.Initialized();
            return element;
        }

        /// <summary>
        /// Each Show method keeps the same order: instantiate and push, pass the setup data, call
        /// Show, then return the dialog.
        /// </summary>
        public PurchasedDialogController ShowPurchasedDialog(string title, string description,
            string urlPromo, int price, Action buyPack, Action close = null, Action actionEvenClose = null )
        {

            PurchasedDialogController dialogCont =
                (PurchasedDialogController) InstancePrefab(PurchasedDialog);
            dialogCont.SetUp(title, description, urlPromo, price, buyPack, close, actionEvenClose);
            dialogCont.Show();
            return dialogCont;
        }

        public SettingDialogController ShowSettingDialog(Action<Action> showLanguageDialog,
            Action close = null, Action actionEvenClose = null, Action<bool, Action> joinVk = null)
        {
            var dialogCont = (SettingDialogController) InstancePrefab(SettingDialog);
            dialogCont.SetUp(showLanguageDialog, close, actionEvenClose, joinVk);
            dialogCont.Show();
            return dialogCont;
        }

        public LanguageSettingDialogController ShowLanguageSettingDialog(
            Action<string> language, Action close = null, Action actionEvenClose = null)
        {
            var dialogCont = (LanguageSettingDialogController) InstancePrefab(LanguageSettingDialog);
            dialogCont.SetUp(language, close, actionEvenClose);
            dialogCont.Show();
            return dialogCont;
        }
        
        /// <summary>
        /// Unlike the other methods, this one does not call Show; the caller decides when the
        /// dialog appears.
        /// </summary>
        public ProgressLoadPackController ReturnProgressLoadPackDialog(Action succes, Action<bool> notSucces , Action actionEventClose = null, Action open = null)
        {
            var dialogCont = (ProgressLoadPackController) InstancePrefab(ProgressLoadPackDialog);
            dialogCont.SetUp(succes, notSucces, actionEventClose, open);
            return dialogCont;
        }
        
        
        public BuyMoneyController ShowBuyMoneyDialog(Action<int> buy, Action close, Action actionEventClose = null,
            bool closeAfterPurchase = false, bool share = false, Action restart = null)
        {
            var dialogCont = (BuyMoneyController) InstancePrefab(BuyMoneyDialog);
            // The shared IosPlushkaForStore is handed over before SetUp.
            dialogCont.SetIosPlushka(IosPlushkaForStore);
            dialogCont.SetUp(buy, close,  actionEventClose, closeAfterPurchase, share, restart);
            dialogCont.Show();
            return dialogCont;
        }

        public ErrorDialogController ShowErrorDialogController(string keyTitle, string keyContent, Action close = null)
        {
            var dialogCont = (ErrorDialogController) InstancePrefab(ErrorDialog);
            dialogCont.SetUp(keyTitle, keyContent, close);
            dialogCont.Show();
            return dialogCont;
        }

        public MoneyDialogController ShowMoneyDialogController(int countMoney, string keyTitle = null,
            string keyContent = null, Action close = null, Action eventClose = null, bool sound = true)
        {
            var dialogCont = (MoneyDialogController) InstancePrefab(MoneyDialog);
            dialogCont.SetUp(countMoney, keyTitle, keyContent, close, eventClose);
            // Passing sound as false mutes the pop-up sound on show; BuyMoneyController passes its
            // own flag through.
            dialogCont.SetShowActivityShow(sound);
            dialogCont.Show();
            return dialogCont;
        }

        public BuySkipController  ShowBuySkipController(Action trueBuy, Action close)
        {
            var dialogCont = (BuySkipController) InstancePrefab(BuySkip);
            dialogCont.SetIosPlushka(IosPlushkaForStore);
            dialogCont.SetUp(trueBuy, close);
            dialogCont.Show();
            return dialogCont;
        }

        public HintDialogController ShowHintDialogController(Action friends, Action coins, Action skip, Action close,
            Action eventClose = null)
        {
            var dialogCont = (HintDialogController) InstancePrefab(HintDialog);
            dialogCont.SetIosPlushka(IosPlushkaForStore);
            dialogCont.SetUp(friends, coins, skip, close, eventClose);
            dialogCont.Show();
            return dialogCont;
        }

        public FriendsDialogController ShowFriendsDialogController(Action<bool> succesAddClose, Action eventClose = null)
        {
            var dialogCont = (FriendsDialogController)InstancePrefab(FriendsDialog);
            dialogCont.SetUp(succesAddClose, eventClose);
            dialogCont.Show();
            return dialogCont;
        }
        public PromoDialog ShowPromoDialog(Action eventClose = null)
        {
            var dialogCont = (PromoDialog)InstancePrefab(this.PromoDialog);
            dialogCont.SetIosPlushka(IosPlushkaForStore);
            dialogCont.SetDialog(eventClose);
            dialogCont.Show();
            return dialogCont;
        }

        public UniversalDialog ShowUniversalDialog(string nameDialog, string title, string body, string keyButtonOne = null, Action onClickButtonOne = null, string keyButtonTwo = null, Action onClickActionButtonTwo = null, Action close = null, Action eventClose = null, bool showMoment = false)
        {
            var dialogCont = (UniversalDialog)InstancePrefab(UniversalDialogView);
            dialogCont.SetTexts(title, body, keyButtonOne, keyButtonTwo);
            dialogCont.SetDialog(nameDialog, onClickButtonOne, onClickActionButtonTwo, close, eventClose);

            // showMoment skips the slide, the fade and the show sound.
            if (showMoment)
            {
                dialogCont.ShowMoment();   
            }
            else
            {
                dialogCont.Show();   
            }
            
            return dialogCont;
        }
        
        public BeggarDialogController ShowBeggarDialog(string nameDialog, string title, string body, string keyButtonOne = null, Action onClickButtonOne = null, string keyButtonTwo = null, Action onClickActionButtonTwo = null, Action close = null, Action eventClose = null)
        {
            var dialogCont = (BeggarDialogController)InstancePrefab(BeggarDialogView);
            dialogCont.SetTexts(title, body, keyButtonOne, keyButtonTwo);
            dialogCont.SetDialog(nameDialog, onClickButtonOne, onClickActionButtonTwo, close, eventClose);
            dialogCont.Show();
            return dialogCont;
        }

        #endregion
    }
}
