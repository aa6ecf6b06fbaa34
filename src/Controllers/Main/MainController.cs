/*
 * Drives the main pack screen. Initialized caches the singleton services, wires the header and
 * hands LoadMain to PoolController.LoadEvent as a callback. LoadMain sets up Google Play Games and
 * either drops into the tutorial pack or shows the main screen. Once the social platform is ready
 * it loads friends, shows the tutorial hint, signs in, fetches server config and shows the promo
 * or daily bonus. A pack click goes through OnClickPack, then the LoadPack download, into
 * OnClicPackPurchased, which opens the progress screen and from there starts a game. Handlers are
 * wrapped in the shared SequenceInterrupter's ButtonInPressed, and each path ends by calling
 * NotPressed or NotPressedDelay.
 */
namespace Pics.Controllers.Main
{
	using System;
	using DG.Tweening;
	using GooglePlayGames;
	using GooglePlayGames.BasicApi;
	using Pics.Controllers.Dialog;
	using Pics.Controllers.Dialog.ProgressLoadPack;
	using Pics.Controllers.Game;
	using Pics.Controllers.Initialize;
	using Pics.Controllers.LoadJSON;
	using Pics.Controllers.LoadPackSprite;
	using Pics.Controllers.Pool;
	using Pics.Controllers.Progress;
	using Pics.Controllers.Scroll;
	using Pics.Controllers.Setting;
	using Pics.Controllers.Screens;
	using Pics.Models;
	using Pics.Models.Social;
	using Pics.Utils;
	using Pics.Views;
	using UnityEngine;
	using UnityEngine.Purchasing;
	using static UnityEngine.Purchasing.IAPButton;
	using UnityEngine.SocialPlatforms;
	using UnityEngine.UI;

	public class MainController : UnitySingleton<MainController>, IInitialized
	{
		public ScrollVerticalGridPackController ScrollControllerGridPack;
		public ScrollHorizontalPackController ScrollControllerPurchasedPack;
		public ProgressController ProgressController;
		public Header HeaderTitleController;
		public GameObject PrefabTutorial;
		public SocialController SocialController;
		public CanvasGroup NotPackLoad;
		public CrossPromo CrossPromo;
		public PoolController PoolController;
		public PackagesController PackagesController;

		/// <summary>
		/// Shared input gate, also handed to the header; every button handler here runs through it
		/// and must release it on each exit path.
		/// </summary>
		private SequenceInterrupter _sequenceInterrupter;
		private Action _updateConfig;
		private TutorialController _tutorialController;
		private SettingsPrefs _prefs;
		private Setting _settingConfig;
		private const string FlurryId = "YOUR_FLURRY_API_KEY";
		private readonly string _setting = "setting";
		private Analytics _analytics;
		private DialogController _dialog;
		private GameController _gameController;
		private ScreensControllers _screensControllers;
		private FriendsUsingAppController _friendsUsingAppController;
		private AppodealService _appodealService;
		/// <summary>
		/// True while the main screen is the active one; game starts set it false, and Start or
		/// ReturnGame set it true again. BackProgress only logs the main-screen event while it is
		/// true.
		/// </summary>
		private bool _mainActivity;
		private Config _config;
		private Sounds _sounds;
		private PromoController _promoController;
		private LoadPackSpriteController _loadPackSpriteController;
		private LoadLocalizeJson _loadLocalizeJson;
		private IAPButtonStoreManager IapButtonStoreManager;
		
		/// <summary>
		/// The singletons are cached first because the header, pool and notification calls below
		/// read them.
		/// </summary>
		public void Initialized()
		{
			IapButtonStoreManager = IAPButtonStoreManager.Instance;
			_prefs = SettingsPrefs.Instance;
			_sounds = Sounds.Instance;
			_settingConfig = Setting.Instance;
			_analytics = Analytics.Instance;
			_dialog = DialogController.Instance;
			_gameController = GameController.Instance;
			_screensControllers = ScreensControllers.Instance;
			_friendsUsingAppController = FriendsUsingAppController.Instance;
			_appodealService = AppodealService.Instance;
			_sequenceInterrupter = new SequenceInterrupter();
			// Input starts locked here and is released by the post-load processing in LoadMain or
			// by BackProgress.
			_sequenceInterrupter.InPressed();
			_promoController = PromoController.Instance;
			_loadPackSpriteController = LoadPackSpriteController.Instance;
			_loadLocalizeJson = LoadLocalizeJson.Instance;

			HeaderTitleController.Initialized();
			HeaderTitleController.SetSequenceInterrupter(_sequenceInterrupter);
			HeaderTitleController.TitleDoFade(true, true);
			PoolController.LoadEvent(LoadMain);
			// The second callback reads _config, which is only assigned in LoadMain, so it relies
			// on LoadMain having run first.
			HeaderTitleController.SetAction(BackProgress, () => { _config.UpdadeLanguageShowProgress(); });
			Analytics.FlurryAndroid.Init(FlurryId);
			Analytics.FlurryAndroid.SetLogEnabled(true);
			Analytics.FlurryAndroid.OnStartSession();

			NotificationStart();
		}

		/// <summary>
		/// Returns from the progress screen to the pack grid: it refreshes cross promo, releases
		/// input, re-shows the grid, restores the header title to the main screen and hides the
		/// progress view.
		/// </summary>
		public void BackProgress()
		{
			CrossPromo.UpdateCrossPromo();
			_sequenceInterrupter.NotPressed();
			if (_mainActivity)
				{
					_analytics.TrackEvent("scren_main_show");
				}

			ScrollControllerGridPack.gameObject.SetActive(true);
			HeaderTitleController.DefaultValueInStateGame(false,
				() =>
					{
						HeaderTitleController.TitleDoFade(true, false);
						HeaderTitleController.SetScreen(ScreensControllers.Screens.Main);
					}, true);
			ProgressController.Hide(false);
		}

		public void NotificationStart()
		{
			var notification = NotificationUtil.Instance;
			var language = _prefs.CurrentLanguage;
			
			// Slots 0, 2 and 3 each get their own delay; SetNotification clears the slot before
			// scheduling, so calling this again reschedules those slots.
			SetNotification(notification, language, _settingConfig.StartNotificationSecondDay, 0, true);
			SetNotification(notification, language, _settingConfig.StartNotificationSecondSevenDay, 2, true);
			SetNotification(notification, language, _settingConfig.StartNotificationSecondThirty, 3, true);
		}
		
		public void SetNotification(NotificationUtil notification, string language, float time, int number, bool addMoney = false)
		{
			notification.CleanNotification(number);
			
			// Title and content are chosen independently as random variants, then each is looked
			// up by the current language.
			var content = _loadLocalizeJson.ReturnDictionaryLocalizeSplitRandomElement("notification_content");
			var title = _loadLocalizeJson.ReturnDictionaryLocalizeSplitRandomElement("notification_title");
			
			notification.NotificationMessage(number, title[language], content[language], time, addMoney);
		}
		

		public void Start()
		{
			_mainActivity = true;
		}

		public void LoadMain()
		{
			PlayGamesClientConfiguration config =
				new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.Activate();
			PackagesController.SetStart(ScrollControllerGridPack, ScrollControllerPurchasedPack);
			_config = Config.Instance;
			// A saved game state with a version above zero clears the tutorial-pack flag, so that
			// player is never forced into it.
			if (_prefs.TutorialPackActivity && new GameState().Version > 0)
				{
					_prefs.TutorialPackActivity = false;
				}

			// Forces the tutorial pack while its level is below 5: at level 4 the game screen
			// opens with it, at level 5 the main screen opens. BackProgress is scheduled after the
			// screen transition so the main screen behind the game is reset.
			if (_prefs.TutorialPackActivity && _prefs.GetCurrentLevelPack(_config.TutorialPack.Id) < 5)
				{
					_screensControllers.ChangeStateMoment(ScreensControllers.Screens.Game, () =>
						{
							_mainActivity = false;
							_gameController.StartGame(_config.TutorialPack);
							DOTween.Sequence()
								.InsertCallback(_screensControllers.Duration, BackProgress);
						});
				}
			else
				{
					_screensControllers.ChangeStateMoment(ScreensControllers.Screens.Main, null);
					_analytics.TrackEvent("scren_main_show");
				}

			// Deferred work, run either in the platform's Init callback or right away if the
			// platform is already initialized.
			Action processing = () =>
				{
					_friendsUsingAppController.LoadData();
					var currentPack = PackagesController.GetFirstPurchasedPack();
					// The hint is attached to the first purchased pack's jacket, 230 units above
					// it, moving 150 units; it is only shown while the tutorial flag is on and a
					// purchased pack exists.
					if (currentPack != null && _prefs.TutorialActivity)
						{
							var obj = Instantiate(PrefabTutorial);
							obj.transform.SetParent(transform, false);
							_tutorialController = obj.GetComponent<TutorialController>();
							_tutorialController.transform.SetParent(currentPack.PackView.JacketPackRectTransform.transform, false);
							_tutorialController.RectTransformTutorial.localPosition = new Vector3(0, 230);
							_tutorialController.LengthMove = 150;
							_tutorialController.StartAnimation();
						}

					// Releases the input lock taken in Initialized.
					_sequenceInterrupter.NotPressed();

					Social.localUser.Authenticate((bool success) =>
						{
							if (success)
								{
									_analytics.SetSocialId(SocialPlatform.GooglePlay, Social.localUser.id);
									_friendsUsingAppController.LoadGameGps();
								}
						});
					StartCoroutine(_config.LoadConfigServer());
					// The promo needs the store; if the store is not ready yet, ShowPromoDialog is
					// subscribed to its initialization event instead.
					if (IapButtonStoreManager.InitializationStoreSucces)
						{
							ShowPromoDialog();
						}
					else
						{
							IapButtonStoreManager.InitializationStore += ShowPromoDialog;
						}
				};

			var platform = SocialPlatformFactory.Instance.CurrentSocialPlatfom();
			if (!platform.IsInitialized)
				{
					platform.Init(() =>
						{
							platform.ActivateApp();
							processing();
						});
				}
			else
				{
					platform.ActivateApp();
					processing();
				}

			CrossPromo.SetScroll(ScrollControllerGridPack);
		}

		/// <summary>
		/// ProcessingPromo runs first because it may start a new promo window. The window is
		/// [start, start + TimePromo hours): with TimePromo 24 and a start at 10:00 it stays open
		/// until 10:00 the next day. Inside it the promo dialog shows with DayliBonus as its
		/// callback; outside it DayliBonus runs directly.
		/// </summary>
		public void ShowPromoDialog()
		{
			ProcessingPromo();

			var date = DateTime.Now;
			var startDate = _prefs.CurrentDateTimeStartPromo;
			var finishDate = startDate.AddHours(_settingConfig.TimePromo);
			if (date >= startDate && date < finishDate)
				{
					_promoController.SetTime(finishDate);
					_dialog.ShowPromoDialog(DayliBonus);
				}
			else
				{
					DayliBonus();
				}
		}

		public void DayliBonus()
		{
			if (_prefs.BonusActivity())
				{
					// Money is only added in the dialog's callback, not when the dialog opens.
					_dialog.ShowMoneyDialogController(Setting.Instance.DailyBonus, "dayli_bonus_title", "dayli_bonus_body",
						() => { _prefs.MoneyAmount += _settingConfig.DailyBonus; });
				}
		}

		public void ReturnGame()
		{
			_mainActivity = true;
		}

		/// <summary>
		/// While the share activity runs, the timer shows share start plus ShareActivityMinutes and
		/// the promo schedule is left alone. Otherwise, once the next start has passed, a new
		/// window opens now and the next one is set TimePromo + TimeNotPromo hours ahead.
		/// </summary>
		public void ProcessingPromo()
		{
			var date = DateTime.Now;
			if (_prefs.StartShareActivity)
				{
					_promoController.SetTime(_prefs.StartShare.AddMinutes(_settingConfig.ShareActivityMinutes));
					return;
				}

			var nextDate = _prefs.NextDateTimeStartPromo;
			if (nextDate <= date)
				{
					_prefs.NextDateTimeStartPromo = date.AddHours(_settingConfig.TimePromo + _settingConfig.TimeNotPromo);
					_prefs.CurrentDateTimeStartPromo = date;

					var position = _prefs.CurrentPositionBuy;

					// The buy position rises by one if money was bought during the last promo and
					// falls by one otherwise, kept within 0..CountBuyShare-1: at 5 with a purchase
					// it stays 5, at 0 without one it stays 0.
					if (_prefs.PromoBuyMoney)
						{
							if (position + 1 < CountBuyShare)
								{
									position++;
								}
						}
					else
						{
							if (position > 0)
								{
									position--;
								}
						}
					
					_prefs.CurrentPositionBuy = position;
					_prefs.PromoBuyMoney = false;
				}
		}

		/// <summary>
		/// With the progress screen open, Back only closes it. Otherwise an exit dialog opens: yes
		/// ends the analytics session and quits, while cancel is passed as both the no action and
		/// the last callback, reporting the exit achievement and releasing input.
		/// </summary>
		public void Back()
		{
			_sequenceInterrupter.ButtonInPressed(() =>
				{
					if (ProgressController.Activity)
						{
							BackProgress();
							_sequenceInterrupter.NotPressed();
						}
					else
						{
							Action cancel = () =>
								{
									_friendsUsingAppController.ReportProgress("YOUR_ACHIEVEMENT_ID_EXIT", 100, null);
									_sequenceInterrupter.NotPressed();
								};
							_dialog.ShowUniversalDialog("exit", "exit_dialog_title", "exit_dialog_content",
								"exit_button_yes", () =>
									{
										Analytics.FlurryAndroid.OnEndSession();
										Application.Quit();
									}, "exit_button_no", cancel, cancel);
						}
				});
		}

		public void OnClickPack(Pack pack)
		{
			_sequenceInterrupter.ButtonInPressed(() =>
				{
					_sounds.SelBuyPackOnClick();
					_dialog.ShowPurchasedDialog(pack.Title, pack.Description, pack.UrlPromo, pack.Price,
					() =>
					{
						// Money is not taken here: with 30 coins and a price of 50 the buy-money
						// dialog opens, and on close OnClickPack runs again to retry. With enough
						// money LoadPack starts the download, and the price is deducted only after
						// it succeeds.
						if (_prefs.MoneyAmount - pack.Price < 0)
						{
							_dialog.ShowBuyMoneyDialog((money) =>
							{
								_prefs.MoneyAmount += money;

								_analytics.TrackHintsAmountChanges(true, money, "purchase", "main_click_pack");
							}, null,
							() =>
							{
								OnClickPack(pack);
								_sequenceInterrupter.NotPressed();
							});
						}
						else
						{
							LoadPack(pack);
						}
					}, null, _sequenceInterrupter.NotPressed);
				});
		}

		private void LoadPack(Pack pack)
		{
			
			// The success callback handles two cases. A pack already bought but missing its
			// content (NotLoad) just clears the flag; a new purchase is marked purchased, paid for
			// and reported. Both cases then open the pack with moveScroll set.
			var progressLoadPackController = _dialog.ReturnProgressLoadPackDialog(() =>
			{
				if (pack.NotLoad)
				{
					pack.NotLoad = false;
				}
				else
				{
					pack.Purchased = true;
					_prefs.MoneyAmount -= pack.Price;
					
					_analytics.TrackHintsAmountChanges(false, pack.Price, "purchase", "main_buy_pack");
					
					_friendsUsingAppController.ReportProgress("YOUR_ACHIEVEMENT_ID_BUY_PACK", 100, null);
				}

				OnClicPackPurchased(pack, true);
			}, diskFull => { _dialog.ShowErrorDialogController("error_dialog_title", diskFull ? "disk_full" : "error_dialog_content", null); }, null, () =>
			{
				// One second after this callback, a non-skippable video is shown.
				DOTween.Sequence().InsertCallback(1, () =>
				{
					_appodealService.ShowNonSkippableVideo(null, null);
				});
			});

			// Starts the zip download, with the dialog reporting its progress.
			_loadPackSpriteController.LoadPackZip(pack.Id, pack.UrlZip, progressLoadPackController, () => { });
		}
		
		/// <summary>
		/// A pack still missing its content is sent back to the download instead of being opened,
		/// and the progress screen is closed if it is open.
		/// </summary>
		public void OnClicPackPurchased(Pack pack, bool moveScroll = false)
		{
			_sequenceInterrupter.ButtonInPressed(() =>
			{
				if (pack.NotLoad)
				{
					LoadPack(pack);
					if (ProgressController.Activity)
					{
						BackProgress();
					}

					_sequenceInterrupter.NotPressed();
					return;
				}

				// On the first opening of the progress screen, the header switches to progress and
				// any tutorial hint is destroyed, ending the tutorial.
				if (!ProgressController.Activity)
				{
					HeaderTitleController.SetScreen(ScreensControllers.Screens.Progress);
					HeaderTitleController.TitleDoFade(false);
					_analytics.TrackEvent("progress_show");
					if (_tutorialController != null)
					{
						_tutorialController.Destroy();
						_prefs.TutorialActivity = false;
						_analytics.TrackEvent("first_session_packprogress");
					}
				}

				// SetPackages returns whether the pack opened. Its callbacks start the game, set
				// the header title, place the purchased scroll (MoveLast after a fresh download,
				// otherwise align to the pack), hide the grid and release input.
				var opened = ProgressController.SetPackages(
					pack,
					finishScreenAnimation =>
					{
						_sequenceInterrupter.ButtonInPressed(() =>
						{
							_screensControllers.ChangeState(ScreensControllers.Screens.Game, () =>
							{
								_mainActivity = false;
								_gameController.StartGame(pack);
								DOTween.Sequence()
									.InsertCallback(_screensControllers.Duration, BackProgress);

								// The started pack moves to the front of the purchased list, so
								// GetFirstPurchasedPack returns it afterwards.
								pack.PackView.SetFirst();
								PackagesController.SetFirst(pack);

								if (finishScreenAnimation != null)
								{
									finishScreenAnimation();
								}
							});
							// Input reopens only after the screen transition duration has passed.
							_sequenceInterrupter.NotPressedDelay(_screensControllers.Duration);
						});
					},
					pack.PackView.JacketPackRectTransform,
					() =>
					{
						HeaderTitleController.DefaultValueInStateGame(false, () => { HeaderTitleController.SetProgress(pack.Title); }, false);
					},
					() =>
					{
						if (moveScroll)
						{
							ScrollControllerPurchasedPack.MoveLast();
						}
						else
						{
							ScrollControllerPurchasedPack.Alignment(pack.PackView.JacketPackRectTransform, _config.CountPurchasedPacks);
						}
					}, () =>
					{
						ScrollControllerGridPack.gameObject.SetActive(false);
					},
					() => _sequenceInterrupter.NotPressed());
				_prefs.TutorialActivity = false;

				// When the pack did not open, the back sound plays and the view returns to the
				// main grid.
				if (!opened)
				{
					_sounds.BackOnClick();
					BackProgress();
				}
				else
				{
					_sounds.PackInOnClick();
				}
			});
		}

		public void UpdateGameState()
		{
			// While a tutorial hint exists, a purchased pack is expected to exist, since its
			// jacket is read without a null check.
			if (_tutorialController != null)
			{
				_tutorialController.SetUpdate(PackagesController.GetFirstPurchasedPack().PackView.JacketPackRectTransform);
			}

			if (ProgressController.Activity)
			{
				BackProgress();
			}
		}

		public void ReturnGame(Pack pack)
		{
			OnClicPackPurchased(pack);
		}

		/// <summary>
		/// Caps the promo buy position at 5, the highest index.
		/// </summary>
		private const int CountBuyShare = 6;
	}
}
