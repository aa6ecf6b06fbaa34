/*
 * Builds the loading scene and the main scene in code through SceneBuilder, each under its
 * registered name. Each build makes its root controllers with Get, which fills their empty fields
 * and then calls Values for every component made, so per-type settings, localized labels and store
 * buttons are added while the root is still inactive. MainScene then moves shared controllers
 * under their screens, prices the store catalog, points the pools at their parents and lists the
 * objects Initialized works with, and only then calls Activate. Kinds and IsShared tell
 * SceneBuilder which component a GameObject field holds and which controllers exist once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pics.Controllers;
using Pics.Controllers.Animation;
using Pics.Controllers.Character;
using Pics.Controllers.Dialog;
using Pics.Controllers.Dialog.BuyMoney;
using Pics.Controllers.Dialog.Friends;
using Pics.Controllers.Dialog.ProgressLoadPack;
using Pics.Controllers.Game;
using Pics.Controllers.Initialize;
using Pics.Controllers.LoadPackSprite;
using Pics.Controllers.Main;
using Pics.Controllers.Pool;
using Pics.Controllers.Progress;
using Pics.Controllers.Screens;
using Pics.Controllers.Scroll;
using Pics.Controllers.Setting;
using Pics.Controllers.TwoImage;
using Pics.Models;
using Pics.Views;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CharacterController = Pics.Controllers.Character.CharacterController;

namespace Pics.Host
{
    /// <summary>
    /// The two scenes of the game, built as their scene files would hold them: "loading", which
    /// installs the data and loads the main scene with the menu, the progress screen,
    /// the game screen, the dialogs and the pools.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The main scene's name, used both when registering it and as its builder's root name, so
        /// the two always agree.
        /// </summary>
        public const string Main = "101pics";

        /// <summary>
        /// Keys are the field's declaring type name, a dot and the field name, as SceneBuilder.Wire
        /// builds them. A GameObject field whose key is listed gets a child carrying the mapped
        /// component instead of a plain Image with a CanvasGroup.
        /// </summary>
        private static readonly Dictionary<string, Type> Kinds = new Dictionary<string, Type>
        {
            {"DialogController.PurchasedDialog", typeof(PurchasedDialogController)},
            {"DialogController.LanguageSettingDialog", typeof(LanguageSettingDialogController)},
            {"DialogController.SettingDialog", typeof(SettingDialogController)},
            {"DialogController.ProgressLoadPackDialog", typeof(ProgressLoadPackController)},
            {"DialogController.BuyMoneyDialog", typeof(BuyMoneyController)},
            {"DialogController.ErrorDialog", typeof(ErrorDialogController)},
            {"DialogController.MoneyDialog", typeof(MoneyDialogController)},
            {"DialogController.BuySkip", typeof(BuySkipController)},
            {"DialogController.HintDialog", typeof(HintDialogController)},
            {"DialogController.FriendsDialog", typeof(FriendsDialogController)},
            {"DialogController.PromoDialog", typeof(PromoDialog)},
            {"DialogController.UniversalDialogView", typeof(UniversalDialog)},
            {"DialogController.BeggarDialogView", typeof(BeggarDialogController)},
            {"MainController.PrefabTutorial", typeof(TutorialController)},
            {"GameController.Tutorial", typeof(TutorialController)},
            {"CharacterJacketController.Character", typeof(CharacterController)},
            {"PoolController.PicturePrefab", typeof(PictureController)},
            {"PoolController.MoneyPrefab", typeof(StarToMoneyController)},
            {"PoolController.PackPrefab", typeof(PackView)},
            {"PoolController.WavePrefab", typeof(WaveController)},
            {"PoolController.JacketPrefab", typeof(CharacterJacketController)},
            {"PoolController.FriendPrefab", typeof(FriendController)},
            {"PoolController.PeoplePrefab", typeof(PeopleController)},
        };

        /// <summary>Controllers that a scene holds once, however many fields point at them.</summary>
        private static bool IsShared(Type type)
        {
            // Any type whose base chain contains a closed UnitySingleton<> counts as shared, so
            // SceneBuilder returns the first instance made to every later field or Get of that
            // type.
            for (var t = type; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(UnitySingleton<>)) return true;
            // These six are not caught by the base-chain walk. MainScene moves and configures each
            // of them through Get, which reaches the object every other field points at only
            // because the type is shared.
            return type == typeof(Header) || type == typeof(ProgressController) || type == typeof(CrossPromo)
                   || type == typeof(ScrollVerticalGridPackController) || type == typeof(ScrollHorizontalPackController)
                   || type == typeof(SocialController);
        }

        public static void Register()
        {
            // Ties each scene name to the method that builds it.
            SceneManager.Register("loading", Loading);
            SceneManager.Register(Main, MainScene);
        }

        public static void Loading()
        {
            // This builder marks no prefab, so any Kinds field met here is made under its owning
            // component.
            var scene = new SceneBuilder("loading", Kinds, new HashSet<string>(), IsShared, Values);
            scene.Get<GlobalSettings>();
            scene.Get<LoadSceneController>();
            // The root has been inactive since the builder's constructor, so the components are
            // woken only after Values has set ProcentLoad and the slider's maximum.
            scene.Activate();
        }

        public static void MainScene()
        {
            // Every Kinds key except the one starting with "Char" is a prefab. The dialogs,
            // tutorials and pool prefabs therefore sit under the inactive holder, while each
            // letter tile's Character stays a child of its own tile.
            var scene = new SceneBuilder(Main, Kinds, new HashSet<string>(Kinds.Keys.Where(k => !k.StartsWith("Char"))),
                IsShared, Values);
            ((RectTransform) scene.Root.transform).sizeDelta = new Vector2(1080, 1920);
            // Made first, so its screen objects already exist when GameController and the pack
            // lists are moved under them below.
            var screens = scene.Get<ScreensControllers>();
            // The store's catalog: each coin product at the price of its coin tier.
            var dollars = scene.Get<Setting>().MoneyDollars;
            var store = IAPButton.IAPButtonStoreManager.Instance;
            // Six tiers are priced, so MoneyDollars needs at least seven entries. For i = 0,
            // coins_1 costs dollars[1], and promo_1 and the purchase id of enum value 1 cost
            // dollars[0]. For i = 5, coins_6 costs dollars[6].
            for (var i = 0; i < 6; i++)
            {
                store.Prices["coins_" + (i + 1)] = (decimal) dollars[i + 1];
                // The chained assignment gives the promo key and the purchase-id key the same
                // price. The cast binds to i before the addition, so the id is that of enum value
                // i + 1.
                store.Prices["promo_" + (i + 1)] = store.Prices[StoreManager.PurchasedId((StoreManager.Purchased) i + 1)] = (decimal) dollars[i];
            }
            // The pack name is in the back-and-pack group that Header fades and hides with it.
            Under(scene.Get<Header>().BackAndPack, scene.Get<Header>().NamePackText);
            // Made under the root, then moved under Header; SetParent with false keeps its local
            // position and size.
            scene.Get<MoneyAmountText>().transform.SetParent(scene.Get<Header>().transform, false);
            // Getting GameController wires its own fields, among them BodyPanelRectTransform,
            // which the pools use below.
            Under(screens.GameScreen, scene.Get<GameController>());
            // Made under the root now if no earlier field created it, so its PeopleParent exists
            // before the pools point at it.
            scene.Get<ProgressController>();
            Under(screens.MainScreen, scene.Get<ScrollVerticalGridPackController>(),
                scene.Get<ScrollHorizontalPackController>(), scene.Get<CrossPromo>());
            scene.Get<CrossPromo>().gameObject.SetActive(false); // shown once a promo is cached or loaded
            // For a shared type Get returns the instance that exists; any other type is made fresh
            // under the root.
            foreach (var type in new[] {typeof(GlobalSettings), typeof(CountTimeActiveGame), typeof(ColorsPaletteController),
                         typeof(ImageCacheController), typeof(HardwareButtons), typeof(DialogController)})
                scene.Get(type);
            // Values already set the pool counts while Get wired this controller. The parents are
            // set afterwards, still before activation, so they are in place when the pools wake.
            var pools = scene.Get<PoolController>();
            pools.PictureParent = scene.Get<GameController>().BodyPanelRectTransform;
            pools.JacketParent = scene.Get<GameController>().BodyPanelRectTransform;
            pools.PackParent = scene.Get<ScrollVerticalGridPackController>().Content;
            pools.PeopleParent = scene.Get<ProgressController>().PeopleParent;
            pools.MoneyParent = (RectTransform) screens.GameScreen.transform;
            // Set by hand here; otherwise Wire would leave a null generic list field as a new
            // empty list.
            var initialized = scene.Get<Initialized>();
            initialized.Initializeds = new List<GameObject>
            {
                scene.Get<GameController>().gameObject, scene.Get<HardwareButtons>().gameObject,
                scene.Get<MainController>().gameObject
            };
            // Activated only after all wiring, moving, pricing and pool setup above.
            scene.Activate();
        }

        /// <summary>
        /// SetParent with false keeps each child's local position, size and scale under its new
        /// parent.
        /// </summary>
        private static void Under(Component parent, params Component[] children)
        {
            foreach (var child in children) child.transform.SetParent(parent.transform, false);
        }

        /// <summary>The inspector values of each component, set after its fields are wired.</summary>
        private static void Values(SceneBuilder scene, Component component)
        {
            // Runs for every component SceneBuilder makes or passes to Wire, after its empty
            // fields are filled, so each case can use those fields directly. Types with no case
            // keep what Wire gave them.
            switch (component)
            {
                case LoadSceneController load:
                    load.ProcentLoad = 10;
                    load.Slider.maxValue = 101;
                    break;
                case ColorsPaletteController palette:
                    // Fifteen colours running from green to red at half blue. For example, i = 0
                    // gives (0, 1, 0.5) and i = 14 gives about (0.93, 0.07, 0.5).
                    palette.ListColors = Enumerable.Range(0, 15).Select(i => new Color(i / 15f, 1 - i / 15f, 0.5f, 1)).ToArray();
                    break;
                case CountTimeActiveGame time:
                    time.SecondsAchiev = new[] {300, 900, 1800};
                    time.AddSecond = 60;
                    break;
                case ImageCacheController cache:
                    cache.MaxCountImage = 10;
                    break;
                case PoolController pools:
                    pools.PictureCount = 2;
                    pools.MoneyCount = 5;
                    pools.PackCount = 8;
                    pools.WaveCount = 2;
                    pools.JacketCount = 24;
                    pools.FriendCount = 4;
                    pools.PeopleCount = 5;
                    break;
                case GameController game:
                    game.TimeDelayScoreCountShow = 2;
                    Labels(scene, game.ContinueButtonRectTransform, "game_button_continue");
                    break;
                case ProgressController progress:
                    // A fresh CanvasGroup at alpha 0 starts the progress screen faded out, so
                    // Program.Faded leaves its texts out of the screen listing.
                    progress.CanvasGroup = progress.gameObject.AddComponent<CanvasGroup>();
                    progress.CanvasGroup.alpha = 0;
                    Labels(scene, progress, "progress_button_play", "progress_friends");
                    break;
                case FriendsDialogController friends:
                    Labels(scene, friends, "friends_dialog_title", "friends_dialog_invite");
                    break;
                case InfoPlushka info:
                    info.ShowTime = 2;
                    break;
                case CharacterJacketController tile:
                    tile.NoActivityColors = ColorsPaletteController.Colors.ItemColor2;
                    tile.BlockActivityColor = ColorsPaletteController.Colors.ItemColor3;
                    tile.SuccesActivityColor = ColorsPaletteController.Colors.ItemColor4;
                    tile.FalseVictoryColor = ColorsPaletteController.Colors.ItemColor5;
                    tile.BackgroundColor = ColorsPaletteController.Colors.ItemColor6;
                    break;
                case StepsController steps:
                    // One step a circle: the free taps, then the paid ones (each tap hides the next step).
                    var setting = scene.Get<Setting>();
                    // Many makes each step as a fresh, wired child named Step0, Step1 and so on.
                    steps.Steps = scene.Many<StepController>(steps, setting.CountCardOnClick + setting.MaxCountBuyOnClick, "Step");
                    break;
                case LanguageSettingDialogController languages:
                    var keys = new[] {"en", "ru", "de", "fr", "pt", "es", "it"};
                    languages.ImageLanguages = scene.Many<ImageLanguage>(languages, keys.Length, "Language");
                    // Images are matched to keys by index, and Positions stacks them 100 units
                    // apart going down: "en" at (0, 0) and "it" at (0, -600).
                    for (var i = 0; i < keys.Length; i++) languages.ImageLanguages[i].Key = keys[i];
                    languages.Positions = keys.Select((k, i) => new Vector2(0, -100 * i)).ToArray();
                    break;
                case SettingDialogController settings:
                    Labels(scene, settings, "settings_title", "settings_sound", "settings_language",
                        "settings_achievements", "settings_leaderboard", "settings_rate");
                    Labels(scene, settings.VkGroup, "settings_vk_group");
                    Labels(scene, settings.VkGame, "settings_vk_game");
                    // The two VK rows are built and labelled but hidden.
                    settings.VkGroup.gameObject.SetActive(false);
                    settings.VkGame.gameObject.SetActive(false);
                    break;
                case ScrollVerticalGridPackController grid:
                    Labels(scene, grid, "main_packs_new");
                    break;
                case ScrollHorizontalPackController row:
                    Labels(scene, row, "main_packs_my");
                    break;
                case ButtonController coins:
                    // The scale animation is added by hand, so it is passed to Wire for its fields
                    // and its own Values pass. The Button added after it is the one
                    // Program.Refusal checks for being turned off.
                    scene.Wire(coins.gameObject.AddComponent<AnimationDoScale>());
                    coins.gameObject.AddComponent<Button>();
                    break;
                case BuyMoneyController shop:
                    // There are eight coin buttons, each with Id equal to its index. Buttons[2] to
                    // Buttons[7] each carry one store button, coins_1 to coins_6. Buttons[1]
                    // carries seven promo store buttons through an IapController. Buttons[0] gets
                    // no store button.
                    shop.Buttons = scene.Many<ButtonController>(shop, 8, "Button");
                    for (var i = 0; i < 8; i++) shop.Buttons[i].Id = i;
                    shop.IapButtons = Enumerable.Range(0, 6).Select(i =>
                        Store(scene, shop.Buttons[i + 2], "coins_" + (i + 1), shop, shop.Buttons[i + 2])).ToArray();
                    var promo = shop.Buttons[1].gameObject.AddComponent<IapController>();
                    promo.IapButtons = Enumerable.Range(0, 7).Select(i =>
                        Store(scene, shop.Buttons[1], "promo_" + (i + 1), shop, shop.Buttons[1])).ToArray();
                    shop.ShowTimeShare = 2;
                    Labels(scene, shop, "buy_money_dialog_title");
                    break;
                case PromoDialog promoDialog:
                    // The first MoneyBuyStore entry is skipped, so CountMoney[0] is
                    // MoneyBuyStore[1].
                    promoDialog.CountMoney = scene.Get<Setting>().MoneyBuyStore.Skip(1).ToArray();
                    // No coin button is passed, so Store wires each purchase only to the dialog's
                    // own handlers.
                    promoDialog.IapButtons = Enumerable.Range(0, 7).Select(i =>
                        Store(scene, promoDialog, "promo_" + (i + 1), promoDialog, null)).ToArray();
                    Labels(scene, promoDialog, "promo_dialog_title");
                    break;
                case BuySkipController skip:
                    // On completion TrueProduct is added before TrueBuy; FalseBuy takes a failed
                    // purchase.
                    Wire(skip.IapButton, "skip", skip, nameof(skip.FalseBuy), nameof(skip.TrueProduct), nameof(skip.TrueBuy));
                    Labels(scene, skip, "buy_skip_dialog_title", "buy_skip_dialog_body");
                    break;
                case HintDialogController hint:
                    // Failure goes to SkipFalse; on completion TrueProduct is added before
                    // SkipOnClick.
                    Wire(hint.IapButton, "skip", hint, nameof(hint.SkipFalse), nameof(hint.TrueProduct), nameof(hint.SkipOnClick));
                    Labels(scene, hint, "hint_dialog_title", "hint_dialog_button_friends", "hint_dialog_button_coins",
                        "hint_dialog_button_skip");
                    break;
            }
        }

        /// <summary>The static texts of a scene object, each shown in the current language from its key.</summary>
        private static void Labels(SceneBuilder scene, Component parent, params string[] keys)
        {
            // Each key gets its own TextMeshProUGUI child, named after the key plus "0" as Many
            // numbers it, and a TextLocalizesMeshPro holding that key.
            foreach (var key in keys)
                scene.Many<TMPro.TextMeshProUGUI>(parent, 1, key)[0].gameObject.AddComponent<Views.UI.TextLocalizesMeshPro>().Key = key;
        }

        /// <summary>A store button under parent; its purchase reaches the dialog and the coin button.</summary>
        private static IAPButton Store(SceneBuilder scene, Component parent, string product, Component dialog,
            ButtonController button)
        {
            // Many appends the index to the name, so the coins_1 button's object is named
            // coins_10.
            var iap = scene.Many<IAPButton>(parent, 1, product)[0];
            iap.gameObject.SetActive(!product.StartsWith("promo")); // the dialog shows the current offer's
            if (dialog is PromoDialog promo)
                Wire(iap, product, promo, nameof(promo.BuyFalse), nameof(promo.TrueProduct), nameof(promo.BuyTrue));
            else
            {
                // The dialog's TrueProduct is added before the coin button's OnPurchaseComplete.
                // The dialog gets no failure handler, so only the button's OnPurchaseFailed hears
                // of a failure.
                Wire(iap, product, dialog, null, nameof(BuyMoneyController.TrueProduct));
                Wire(iap, product, button, nameof(button.OnPurchaseFailed), nameof(button.OnPurchaseComplete));
            }
            return iap;
        }

        /// <summary>Sells product; a completed purchase calls the complete handlers in order, a failed one failed.</summary>
        private static void Wire(IAPButton iap, string product, Component target, string failed, params string[] complete)
        {
            iap.productId = product;
            // Program.Refusal searches from the scene root for these complete listeners, so press
            // refuses every method wired here.
            foreach (var handler in complete) iap.AddPurchaseComplete(target, handler);
            // A null name adds no failure listener.
            if (failed != null) iap.AddPurchaseFailed(target, failed);
        }
    }
}
