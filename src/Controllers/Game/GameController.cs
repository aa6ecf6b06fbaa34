/*
 * Runs one picture-word level screen. StartGame(Pack) opens a pack, and the private StartGame()
 * loads the next level from saved progress, slides in a pooled picture card, restores revealed
 * circles and opened letters, and starts the hint timer, the seconds counter and the repeating
 * shine pass. Letter taps go through OnClickChars into the Answer helper, whose success and
 * failure callbacks lead to Succes and FalseEndeavor; Succes saves progress, pays coins, may
 * schedule an interstitial and shows the pulsing continue button, whose tap loads the next level.
 * Hints, paid skips and the hint dialog all end in UseAHintHandler, and Back saves unfinished
 * level state and returns to the main screen. ActivityGame is shared by nearly every delayed
 * callback and is cleared during dialogs and level transitions, while Sequence holds or releases
 * input around each step; Initialized must run before StartGame because it fetches the singletons
 * and builds the Answer and Chars helpers.
 */
using DG.Tweening;
using Facebook.Unity;
using Pics.Controllers.Animation;
using Pics.Controllers.Dialog;
using Pics.Controllers.Initialize;
using Pics.Controllers.Main;
using Pics.Controllers.Screens;
using Pics.Controllers.Setting;
using Pics.Models;
using Pics.Models.Server;
using Pics.Models.Social;
using Pics.Utils.Share;
using Pics.Views;
using Sirenix.OdinInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Pics.Controllers.Game {
    /// <summary>
    /// Scene singleton that owns the game screen; every entry point below assumes Initialized has
    /// already filled the singleton references.
    /// </summary>
    public class GameController : UnitySingleton<GameController>,IInitialized {

        public RectTransform GameControllerRectTransform;
        public Header HeaderTitleController;
        public TMPro.TextMeshProUGUI MoneyTextController;

        public RectTransform BodyPanelRectTransform;
        public HorizontalLayoutGroup AnswerHorizontalLayoutGroup;
        public AnimationDoScale AnswerAnimationDoScaleController;
        public GridLayoutGroup CharsGridLayoutGroup;

        public AnimationDoScale CharsAnimationDoScale;

        public float DurationOpenCard;
        public RectTransform MoneyAmountRectTransform;
        public GameObject Tutorial;
        public RectTransform MoneyCircleRectTransform;
        public ShineEffector Effector;
        public SequenceInterrupter Sequence = new SequenceInterrupter();
        public float DurationEffector;
        public AnimationDoFade VideoAnimationDoFade;
        public Button VideoButton;
        public CanvasGroup VideoCanvasGroup;
        public CanvasGroup PanelVideoCanvasGroup;
        public AnimationDoRotateThereHere VideoIconAnimation;
        public RectTransform ContinueButtonRectTransform;
        public RectTransform LastPanelRectTransform;
        /// <summary>
        /// Pair of alternative Y positions rather than a point: LayoutAppodeal uses x when the ad
        /// layout is active and y otherwise, and the same pair serves both the continue button and
        /// the letter grid.
        /// </summary>
        public Vector2 ContinueAndChars;
        /// <summary>
        /// Alternative Y positions for the answer row, chosen the same way as ContinueAndChars.
        /// </summary>
        public Vector2 Answer;
        /// <summary>
        /// Alternative Y positions for the bottom panel, chosen the same way as ContinueAndChars.
        /// </summary>
        public Vector2 ButtonPanel;
        public RectTransform ButtomPanelRectTransform;
        public RectTransform AnswerRectTransform;
        public RectTransform CharsRectTransform;
        public CanvasGroup HintPanel;
        public InfoPlushka InfoPlushka;
        /// <summary>
        /// Buttons enabled when a level starts and disabled in Succes, so they cannot be used
        /// between a solved word and the next level.
        /// </summary>
        public Button[] Blocks;
        public RectTransform HintPanelForTutorial;


        /// <summary>
        /// Delay after a level starts before the server score count is shown; a response that
        /// arrives later than this is stored but never displayed.
        /// </summary>
        [BoxGroup("Time Show ScoreCount")]
        public float TimeDelayScoreCountShow;
        private Sequence _continueButtonSequence;
        /// <summary>
        /// Guards ContinueOnClick against a second tap while the next level is being set up; it is
        /// cleared at the end of ProccesingContinue.
        /// </summary>
        private bool _blockContinue = false;
        /// <summary>
        /// Starts true, so Beggar cannot appear before the first solved level of the session;
        /// Succes sets it false on every path except the one that schedules an interstitial, where
        /// the delayed callback sets it true.
        /// </summary>
        private bool _showAdversting = true;
        /// <summary>
        /// Running shine pass; null when no pass is running.
        /// </summary>
        private Coroutine _coroutineEffector;
        /// <summary>
        /// Pending delay before the next shine pass; it is killed but not cleared, so Kill may be
        /// called on a finished sequence.
        /// </summary>
        private Sequence _sequenceEffector;
        private Pack _currentPack;
        private LoadJSON.LoadLevelsJson _levels;
        private Level _currentLevel;
        private Answer _answer;
        private Chars _chars;
        public bool ActivityGame;
        private PictureController _pictureController;
        /// <summary>
        /// True once any hint has opened a letter in the current level; Succes reports the no-hint
        /// achievement only while it is false, and ProccesingContinue resets it.
        /// </summary>
        private bool _useAHint = false;
        private Setting.Setting _setting;
        private TutorialController _tutorial;
        private TutorialController _tutorialHint;
        private bool _tutorialUseAHint;
        /// <summary>
        /// Wrong answers since the last hint or hint dialog; FalseEndeavor compares it with the
        /// configured threshold.
        /// </summary>
        private int _countFalseAnswer;
        private Tween _timerHintTween;
        /// <summary>
        /// One-shot switch: the hint dialog sets it false so the buy sound is skipped once, and
        /// UseAHint sets it back to true.
        /// </summary>
        private bool _soundHint = true;
        /// <summary>
        /// Lets a running shine pass continue; Back clears it so the pass stops at its next step
        /// instead of scheduling another.
        /// </summary>
        private bool _effectActivity;
       
        /// <summary>
        /// Idle delay before the hint dialog; reset to TimeToHint each level and increased by
        /// TimeToHint every time the dialog is closed, so a value of 30 becomes 60, then 90.
        /// </summary>
        private int _currentSecondsShowHint;
        private Main.SettingsPrefs _prefs;


        /// <summary>
        /// True when the player replays a finished pack; progress then goes to a separate counter
        /// and no coins or server score are given.
        /// </summary>
        private bool _repeatedPassage;
        private DialogController _dialogController;
        private Analytics _analytics;
        private Progress.FriendsUsingAppController _friendsUsingAppController;
        private Pool.PoolController _poolController;
        private ServerRequestManager _serverRequestManager;
        private SocialPlatformFactory _socialPlatformFactory;
        private AppodealService _appodealService;
        private ShareManager _shareManager;
        private Screens.ScreensControllers _screensControllers;
        private MainController _mainController;
        private LoadPackSprite.LoadResources _loadResources;
        private Sounds _sounds;
        /// <summary>
        /// Seconds spent on the current level, restored from prefs on level start and saved on
        /// pause and on Back, so time survives leaving the level.
        /// </summary>
        private int _secondGame;
        private Coroutine _timerActivityGame;
        /// <summary>
        /// True when the open pack is the configured tutorial pack; it disables hint dialogs, the
        /// video button, ads prompts and charges for hints.
        /// </summary>
        private bool _tutorialPack;
        /// <summary>
        /// Index of the current step of the picture-tap tutorial, used to pick the pointer offset;
        /// it stops growing in effect after three taps because TutorialClick is not called again.
        /// </summary>
        private int _countClick;

        /// <summary>
        /// True only for the first level shown from the tutorial pack, so that level appears at
        /// once instead of sliding and scaling in.
        /// </summary>
        private bool _firstStartTutorial;
        /// <summary>
        /// Set once a hint is used in the tutorial pack, so the hint pointer on the fifth tutorial
        /// level is not shown again.
        /// </summary>
        private bool _onClickHint;
 
        /// <summary>
        /// True once the score count response has arrived for the current level; reset at each
        /// level start.
        /// </summary>
        private bool _activityScoreCount;
        private int _scoreCount;

        /// <summary>
        /// True while the rate dialog is open; delayed score callbacks treat it like an active game
        /// so the count still shows behind the dialog.
        /// </summary>
        private bool _activityBeggar;
        /// <summary>
        /// True while the tutorial dialog is open; ShowHintDialog refuses to open during it.
        /// </summary>
        private bool _activityTutorialDialog;

        /// <summary>
        /// Caches the singletons, shows the hint price, wires the header back action and the Answer
        /// callbacks, hides the letter grid and answer row at zero scale, and lays out panels for
        /// the current ad setting; input starts held until a level is ready.
        /// </summary>
        public void Initialized() {
            _setting = UnitySingleton<Setting.Setting>.Instance;
            _prefs = SettingsPrefs.Instance;
            _analytics = Analytics.Instance;
            _poolController = Pool.PoolController.Instance;
            _friendsUsingAppController = Progress.FriendsUsingAppController.Instance;
            _dialogController = DialogController.Instance;

            MoneyTextController.text = _setting.PriceUseAHint.ToString();

            HeaderTitleController.Initialized();
            HeaderTitleController.SetSequenceInterrupter(Sequence);
            HeaderTitleController.SetAction(BackHeader, null);

           
            _answer = new Answer(AnswerHorizontalLayoutGroup,BodyPanelRectTransform);
            // Answer calls Succes when the word is complete and FalseEndeavor on a wrong attempt,
            // which drives the whole level flow.
            _answer.SetMethodSucces(Succes);
            _answer.SetMethodFalse(FalseEndeavor);

            _chars = new Chars(CharsGridLayoutGroup, BodyPanelRectTransform);

            CharsAnimationDoScale.SetScale(Vector3.zero);
            AnswerAnimationDoScaleController.SetScale(Vector3.zero);

            _serverRequestManager = ServerRequestManager.Instance;
            _socialPlatformFactory = SocialPlatformFactory.Instance;
            _appodealService = AppodealService.Instance;
            _shareManager = ShareManager.Instance;
            _screensControllers = Screens.ScreensControllers.Instance;
            _mainController = MainController.Instance;
            _loadResources = LoadPackSprite.LoadResources.Instance;

            // Input stays held until StartGame finishes setting up a level.
            Sequence.InPressed();
            _sounds = UnitySingleton<Sounds>.Instance;

            LayoutAppodeal();
        }

        /// <summary>
        /// Shows the rate dialog only when all hold: not the tutorial pack, the dialog still
        /// enabled in prefs, its next allowed date already past, the saved game version at least
        /// CountLevelForBeggar, no interstitial planned after the last level, an internet
        /// connection, and an active game.
        /// </summary>
        private void Beggar() {
            // Captured once so the later choice pushes the next date from when the check started.
            DateTime currentDate = DateTime.Now;
            if (!_tutorialPack && _prefs.BeggarActivityDialog && _prefs.DateStartBeggar < currentDate && new GameState().Version >= _setting.CountLevelForBeggar && !_showAdversting) {
                UnitySingleton<Connecting>.Instance.IsConnectionInternet((bool connected) => {
                    if(connected && ActivityGame) {
                        // Pauses play while the dialog is up; every dialog outcome sets it back to
                        // true.
                        ActivityGame = false;
                        // Shared by the rate choice and the last callback: both disable the dialog
                        // for good, while the later choice only postpones it.
                        Action turnOffBeggar = () => {
                            _activityBeggar = false;
                            ActivityGame = true;
                            _prefs.BeggarActivityDialog = false;
                        };
                        _activityBeggar = true;
                        _dialogController.ShowBeggarDialog("beggar","beggar_title","beggar_body", "beggar_later",() => {
                            _activityBeggar = false;
                            ActivityGame = true;
                            // Postpones the dialog by CountStepDayBeggar days, e.g. a value of 3
                            // means it can appear again three days after this check.
                            _prefs.DateStartBeggar = currentDate.AddDays(_setting.CountStepDayBeggar);
                        }, "beggar_rate",() => {
                            Application.OpenURL(_setting.UrlPlayMarket);
                            turnOffBeggar();
                        }, turnOffBeggar);
                    }
                });                
            }
        }


        /// <summary>
        /// Moves the continue button, bottom panel, answer row and letter grid vertically only,
        /// keeping each X, using the x half of the paired fields when ads are active and the y half
        /// otherwise; e.g. Answer = (120, 80) puts the answer row at 120 with ads and at 80
        /// without.
        /// </summary>
        private void LayoutAppodeal() {
            if (_prefs.ActivityAppodeal) {
                ContinueButtonRectTransform.anchoredPosition = new Vector2(ContinueButtonRectTransform.anchoredPosition.x, ContinueAndChars.x);
                ButtomPanelRectTransform.anchoredPosition = new Vector2(ButtomPanelRectTransform.anchoredPosition.x, ButtonPanel.x);
                AnswerRectTransform.anchoredPosition = new Vector2(AnswerRectTransform.anchoredPosition.x, Answer.x);
                CharsRectTransform.anchoredPosition = new Vector2(CharsRectTransform.anchoredPosition.x, ContinueAndChars.x);
            }
            else {
                ContinueButtonRectTransform.anchoredPosition = new Vector2(ContinueButtonRectTransform.anchoredPosition.x, ContinueAndChars.y);
                ButtomPanelRectTransform.anchoredPosition = new Vector2(ButtomPanelRectTransform.anchoredPosition.x, ButtonPanel.y);
                AnswerRectTransform.anchoredPosition = new Vector2(AnswerRectTransform.anchoredPosition.x, Answer.y);
                CharsRectTransform.anchoredPosition = new Vector2(CharsRectTransform.anchoredPosition.x, ContinueAndChars.y);
            }
        }

        /// <summary>
        /// Opens a pack: re-lays out panels, shows the banner, holds input, loads the pack's level
        /// list and its replay mode, sets the header, then starts the saved level.
        /// </summary>
        public void StartGame(Pack pack) {
            LayoutAppodeal();
            _appodealService.ShowBanner();
            Sequence.InPressed();
            _currentPack = pack;
            _levels = new LoadJSON.LoadLevelsJson(_currentPack.Id);
            _repeatedPassage = _prefs.ActivityCurrentLevelPackRepeatedPassage(_currentPack.Id);
            HeaderTitleController.SetGame(pack.Title, pack.UrlIcon);
            // Compared by Id, so any pack object with the tutorial id counts as the tutorial.
            _tutorialPack = pack.Id.Equals(Config.Instance.TutorialPack.Id);
            //Появление HintPanel.
            if (!HintPanel.gameObject.activeInHierarchy && !_tutorialPack) {
                HintPanel.gameObject.SetActive(true);
                HintPanel.DOFade(1, 0.2f);
            }
            //Флаг для того чтобы плавно показывала игру после туториала!
            _firstStartTutorial = _tutorialPack;
            //Строка в аналитике.
            if (_prefs.CountStartGame == 1) {
                //Туториал пак.
                if(_tutorialPack) {
                    _analytics.TrackEvent("first_session_start");
                }
                else {
                    //Начинает первую игру в первом паке.
                    _analytics.TrackEvent("first_session_firstlevel");
                }
            }
            StartGame();
            // Set after the level starts; the first shine pass is delayed by TimeEffect, so the
            // flag is true by the time it runs.
            _effectActivity = true;
        }

        /// <summary>
        /// Places the new card one screen width to the left at its own height, slides the old card
        /// one width to the right and returns it to the pool when that move ends, then brings the
        /// new card to x = 0.
        /// </summary>
        private void AnimationPicture(PictureController current,PictureController next) {
            _sounds.GameInOnClick();
            next.DoMoveMoment(new Vector3(-GameControllerRectTransform.rect.width, next.JacketRectTransform.localPosition.y, 0));
            // The old card is null on the first level after Back, because Back returns its card to
            // the pool and clears the reference.
            if(current!=null) {
                current.DoMoveDoTween(new Vector3(GameControllerRectTransform.rect.width,current.JacketRectTransform.localPosition.y, 0),()=> {
                    _poolController.PicturePool.DeletePush(current);
                }, false);
            }
            Vector3 start = new Vector3(0, next.JacketRectTransform.localPosition.y, 0);
            // The first tutorial level skips the slide so the game appears without motion.
            if(_tutorialPack&&_firstStartTutorial) {
                next.DoMoveMoment(start);
            }
            else {
                next.DoMoveDoTween(start);
            }
        }   

        /// <summary>
        /// Creates a pointer over the hint price circle inside HintPanelForTutorial; the count is
        /// passed to SetCountDown, with 2 for the buy-hint hint and -1 for the fifth tutorial
        /// level. Its destroy event clears the reference so other code can test it for null.
        /// </summary>
        private void StartTutorial(int count) {
            _tutorialHint = CreateTutorial();
            _tutorialHint.transform.position = new Vector3(MoneyCircleRectTransform.position.x,_tutorialHint.transform.position.y,_tutorialHint.transform.position.z);
            _tutorialHint.transform.SetParent(HintPanelForTutorial,false);
            _tutorialHint.SetCountDown(count);
            _tutorialHint.SetPosition(new Vector3(-15,230,0));
            _tutorialHint.SetEventDestroy(()=> {
                _tutorialHint = null;
            });
            _tutorialHint.StartAnimation();
        }

        /// <summary>
        /// Returns true only when it started the buy-hint pointer, which FalseEndeavor uses to skip
        /// counting that wrong answer; it needs the pref still on, no pointer showing, the hint
        /// tutorial armed, an active game and a normal pack.
        /// </summary>
        private bool StartTutorialBuyOnClick() {
            if(_prefs.TutorialBuyOnClick && _tutorialHint==null && _tutorialUseAHint && ActivityGame && !_tutorialPack) {
                StartTutorial(2);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds one before each one-second wait, so the count includes the second in progress: 2.5
        /// seconds after starting it has grown by 3.
        /// </summary>
        private IEnumerator TimerActivityGame() {
            while (true) {
                _secondGame++;
                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Schedules one shine pass after TimeEffect seconds; the pass is skipped if the game is
        /// not active at that moment, and then no further pass is scheduled until RestartEffector.
        /// </summary>
        private void StartEffector() {
            _sequenceEffector=DOTween.Sequence().InsertCallback(_setting.TimeEffect, () => {
                if(ActivityGame) {
                    Effector.yOffset = -1;
                    _coroutineEffector = StartCoroutine(StartEffect());
                }
            });
        }

        /// <summary>
        /// Stops any pending shine start and any running pass first, so only one delay is waiting
        /// at a time.
        /// </summary>
        public void RestartEffector() {
            StopEffector();
            StartEffector();
        }

        /// <summary>
        /// Stops the running pass and the pending start, and puts the shine back at its start.
        /// </summary>
        private void StopEffector() {
            if(_coroutineEffector!=null) {
                StopCoroutine(_coroutineEffector);
                _coroutineEffector = null;
            }
            if(_sequenceEffector!=null) {
                _sequenceEffector.Kill();
            }
            Effector.YOffset = -1;
        }

        /// <summary>
        /// Moves the shine offset from -1 toward 1 in 0.1 steps, about twenty steps of
        /// DurationEffector / 20 seconds each, so DurationEffector = 2 gives 0.1 second steps and a
        /// pass of about 2 seconds. It stops early when _effectActivity is cleared; otherwise it
        /// schedules the next pass at the end.
        /// </summary>
        private IEnumerator StartEffect() {
            float time = DurationEffector / 20;
            while (Effector.YOffset < 1) {
                if(_effectActivity) {
                    Effector.YOffset += 0.1f;
                    yield return new WaitForSeconds(time);
                }
                else {
                    yield break;
                }
            }
            StartEffector();
        }

        /// <summary>
        /// Saves the seconds counter when the app is paused mid-level, since the coroutine does not
        /// run while paused and the app may be closed.
        /// </summary>
        void OnApplicationPause(bool pauseStatus) {
            if(ActivityGame) {
                if (_currentPack != null) {
                    if (pauseStatus) {
                        _prefs.SetSecondGame(_currentPack.Id, _secondGame);
                    }
                }
            }
        }

        /// <summary>
        /// Sets up the saved level of the current pack, or, when the pack has no level at that
        /// number, returns to the main screen and reports the all-levels achievement.
        /// </summary>
        private void StartGame() {

            _activityScoreCount = false;
            //Пересоздание эффекта, так-как при дисактивации объекта корутин удаляется.
            RestartEffector();
            // Each level starts with the base hint delay, undoing increases made by closing the
            // hint dialog.
            _currentSecondsShowHint = _setting.TimeToHint;
            int currentNumberLevel;
            if(_repeatedPassage) {
                currentNumberLevel = _prefs.GetCurrentLevelPackRepeatedPassage(_currentPack.Id);
            }
            else {
                currentNumberLevel =  _prefs.GetCurrentLevelPack(_currentPack.Id);
            }
               
            // Saved level numbers start at 0, the header shows them from 1.
            HeaderTitleController.SetGame(currentNumberLevel+1, false);
            _countFalseAnswer = 0;

            // Both scale animations take _firstStartTutorial as their third argument, so the first
            // tutorial level uses it as well.
            CharsAnimationDoScale.StartAnimation(Vector3.one, null, _firstStartTutorial);
            AnswerAnimationDoScaleController.StartAnimation(Vector3.one, null, _firstStartTutorial);
            //Колизия картинки.
            PictureController newPictureController = _poolController.PicturePool.CreatePop();
            newPictureController.SetParrent(BodyPanelRectTransform);
            AnimationPicture(_pictureController, newPictureController);
            _pictureController = newPictureController;
            _pictureController.HiddenPicture.Clear();
            // Restores circles revealed on this level earlier; Succes clears this saved list so a
            // new level starts covered.
            _pictureController.HiddenPicture.LoadCicles(_prefs.GetCircleVectro4List(_currentPack.Id));
            // A null level means the saved number is past the last level of the pack, which sends
            // control to the else branch.
            Level newLevel = _levels.LoadLevel(currentNumberLevel);
            if (newLevel != null) {
                _currentLevel = newLevel;
                _pictureController.Picture.sprite = _loadResources.SpriteLoad(_currentPack.Id, _currentLevel.NameCard);
                _pictureController.SetEventOnClick(StartTimerToHint);
                _answer.SetWordLetter(newLevel.Word);
                _chars.SetWord(newLevel.Word, _currentPack.Id, _firstStartTutorial);
                // Cleared after the first level so later tutorial levels animate normally.
                _firstStartTutorial = false;
                // Letters opened by hints before leaving the level; Succes stores -1, so a fresh
                // level does not enter the branch below.
                int charsCountOpen = _prefs.GetCharsCountOpen(_currentPack.Id);
                _chars.SetCharsCountOpen(charsCountOpen);
                if (charsCountOpen>0) {
                    // A restored level with opened letters counts as hinted, so the no-hint
                    // achievement is not given for it.
                    _useAHint = true;
                    _chars.HideAllCharRandom();
                }
                ActivityGame = true;
                if(!_tutorialPack) {
                    if (!VideoCanvasGroup.gameObject.activeInHierarchy) {
                        VideoCanvasGroup.gameObject.SetActive(true);
                        VideoCanvasGroup.DOFade(1, 0.2f);
                        PanelVideoCanvasGroup.gameObject.SetActive(true);
                        PanelVideoCanvasGroup.DOFade(1, 0.2f);
                    }
                    if(!VideoButton.gameObject.activeInHierarchy) {
                        VideoButton.gameObject.SetActive(true);
                    }
                    // The video hint button is enabled only when a rewarded video is already
                    // loaded at level start.
                    if (_appodealService.IsRewardedVideoLoaded()) {
                        VideoAnimationDoFade.Show(1);
                        VideoButton.enabled = true;
                        VideoIconAnimation.StartAnimation(7);
                    }
                    else {
                        VideoAnimationDoFade.Hide(0);
                        VideoButton.enabled = false;
                    }

                    ServerRequestManager.Instance.SendRequest(new ScoreCountPackRequest(_currentPack.Id, currentNumberLevel+1,(int count)=> {
                        // A response is kept only while the level or the rate dialog is active, so
                        // a late reply after Back is dropped.
                        if(ActivityGame||_activityBeggar) {
                            _scoreCount = count;
                            _activityScoreCount = true;
                        }
                    }));
                    // Shows the count once after a fixed delay, only if the reply has arrived by
                    // then and the level or rate dialog is still active.
                    DOTween.Sequence().InsertCallback(TimeDelayScoreCountShow, () => {
                        if (_activityScoreCount) {
                            if (ActivityGame || _activityBeggar) {
                                InfoPlushka.ShowText(string.Format(LoadJSON.LoadLocalizeJson.Instance.LocaleString("score_count"), _scoreCount));
                            }
                        }
                    });
                }
                else {
                    if (VideoButton.gameObject.activeInHierarchy) {
                        VideoButton.gameObject.SetActive(false);
                    }
                }

                //Начинает текущий номер level.
                if (_prefs.CountStartGame == 1) {
                    if (_tutorialPack) {
                        _analytics.TrackEvent($"first_session_tutorial_level_open_{currentNumberLevel + 1}");
                    }
                    else if (currentNumberLevel <= 20) {
                        _analytics.TrackEvent($"first_session_{_currentPack.Id}_level_{currentNumberLevel}");
                    }
                }

                foreach(Button button in Blocks) {
                    button.enabled = true;
                }

                _analytics.TrackLevelProgress(true, _currentPack.Id, _currentLevel.NumberLevel);
                StartTimerToHint();
                // Restores time already spent on this level, so the analytics value in Succes
                // covers all visits.
                _secondGame=_prefs.GetSecondGame(_currentPack.Id);
                _timerActivityGame = StartCoroutine(TimerActivityGame());

                _pictureController.HiddenPicture.Block = false;

                // While the tutorial dialog pref is on, the dialog opens and its button and fourth
                // callback start the picture-tap tutorial; otherwise the rate dialog may appear
                // and the buy-hint tutorial is armed.
                if (_prefs.TutorialGameDialogActivity) {
                    _activityTutorialDialog = true;
                    _dialogController.ShowUniversalDialog("tutorial_game", "tutorial_game_dialog_title", "tutorial_game_content_title", "tutorial_game_button_title",
                        TutorialClick,
                        null,
                        null,
                        TutorialClick,
                        ()=> {
                            _activityTutorialDialog = false;
                        },
                        _tutorialPack);
                    Sequence.NotPressed();
                }
                else {
                    Beggar();
                    _tutorialUseAHint = true;
                    Sequence.NotPressed();
                }
                if (_tutorialPack) {
                    // Level index 4 is the fifth tutorial level; its hint pointer is not shown
                    // again once a hint has been used there.
                    if (currentNumberLevel == 4 && !_onClickHint) {
                        InfoPlushka.ShowKey("tutorial_hint_game_dialog_body");
                        StartTutorial(-1);
                    }
                    if (currentNumberLevel == 1) {
                        InfoPlushka.ShowKey("count_click_image_info");
                    }
                }
            }
            else {
                // StartGame(Pack) blocked input, and Back does nothing while it is blocked.
                Sequence.NotPressed();
                Back(true);
                if (!_tutorialPack) {
                    // Chooses the achievement by whether the current language matches the main
                    // one.
                    string achievement_all = "ACHIEVEMENT_ID_ALL_LEVELS_MAIN_LANGUAGE";
                    if (!_prefs.MainLanguageEqualsCurrentLanguage) {
                        achievement_all = "ACHIEVEMENT_ID_ALL_LEVELS_OTHER_LANGUAGE";
                    }
                    _friendsUsingAppController.ReportProgress(achievement_all, 100);
                }
                Sequence.NotPressed();
            }
        }

        /// <summary>
        /// Shows a pointer over the picture and waits for a tap on it; each tap turns off the
        /// tutorial dialog pref, removes the pointer and repeats at the next offset, three taps in
        /// all: at the picture, then 300 right and 500 down, then 300 left and 500 down.
        /// </summary>
        private void TutorialClick() {
            _tutorial = CreateTutorial();
            _tutorial.LengthMove = 60f;
            _tutorial.RectTransformTutorial.pivot = new Vector2(0.5f, 1f);
            List<Vector3> tapOffsets = new List<Vector3>() { Vector3.zero,
                new Vector3(300,-500,0),
                new Vector3(-300,-500,0)
            };
            _tutorial.SetPosition(_pictureController.JacketRectTransform.localPosition + tapOffsets[_countClick]);
            _tutorial.SetParentWave(transform);
            _tutorial.SetCountWave(5);
            _tutorial.WaveActivity = true;
            Vector3 rotateVector = new Vector3(_tutorial.transform.localRotation.x, _tutorial.transform.localRotation.y, _tutorial.transform.localRotation.z - 180);
            _tutorial.SetRotate(rotateVector);
            _tutorial.StartAnimationRotate(new Vector3(rotateVector.x + 40, rotateVector.y, rotateVector.z),new Vector3(rotateVector.x, rotateVector.y, rotateVector.z));
            // Removing any pointer arms the buy-hint tutorial, so it can follow the picture-tap
            // steps.
            _tutorial.SetEventDestroy(() => {
                _tutorial = null;
                _tutorialUseAHint = true;
            });
            _pictureController.SetEventOnClickTutorial(() => {
                _prefs.TutorialGameDialogActivity = false;
                if (_tutorial!=null) {
                    _tutorial.Destroy();
                }
                _countClick++;
                if(_countClick<3) {
                    TutorialClick();
                }
            });
            _tutorial.StartAnimation();
        }

        /// <summary>
        /// Ignores taps while a continue is in progress; the sound plays and the next level is
        /// built within this call.
        /// </summary>
        public void ContinueOnClick() {
            if (!_blockContinue) {           
                _sounds.ContinueOnClick();
                _blockContinue = true;
                ProccesingContinue(StartGame);
            }
        }

        /// <summary>
        /// Clears the answer and letters, stops the continue pulse and hides the button at zero
        /// scale, resets the hint-used flag, then runs finish before the button object is turned
        /// off and the guard is released; Back passes null to reuse only the cleanup.
        /// </summary>
        private void ProccesingContinue(Action finish,bool anchor=true) {
            Clear();                  
            if (_continueButtonSequence != null) {
                _continueButtonSequence.Kill();
            }
            ContinueButtonRectTransform.transform.DOKill();
            ContinueButtonRectTransform.transform.localScale = Vector3.zero;
            _useAHint = false;
            if(finish!=null) {
                finish();
            }
            ContinueButtonRectTransform.gameObject.SetActive(false);          
            _blockContinue = false;
        }

        /// <summary>
        /// Instantiates the tutorial prefab as a child of this object without keeping its world
        /// position and returns its controller.
        /// </summary>
        private TutorialController CreateTutorial() {
            GameObject tutorialObj = Instantiate(Tutorial);
            tutorialObj.transform.SetParent(transform,false);
            return tutorialObj.GetComponent<TutorialController>();
        }


        /// <summary>
        /// Restarts the shine delay so it counts from this action, then lets Answer undo the last
        /// letter.
        /// </summary>
        public void BackLitter() {
            //Пересоздание эффекта.
            RestartEffector();
            _answer.BackLitter();
        }

        public void BackHeader() {
            Back();
        }

        /// <summary>
        /// Does nothing while input is held. Saves revealed circles and opened letters only if the
        /// level is still running, since Succes has already cleared them; then stops timers and
        /// ads, tears down the level and shows the main screen. With returnCurrentPack the pack is
        /// reopened on the main screen and kept when the pack list is refreshed.
        /// </summary>
        public void Back(bool returnCurrentPack=false) {
            if (Sequence.ButtonPressed) {
                return;
            }
            StopEffector();
            if (ActivityGame) {
                _prefs.SetCircleVector4List(_currentPack.Id,_pictureController.HiddenPicture.CirclesAndCurrentCountToString());
                _prefs.SetCharsCountOpen(_currentPack.Id, _answer.NumberPositionBlockChar());
            }
            if(_timerActivityGame!=null) {
                StopCoroutine(_timerActivityGame);
                _timerActivityGame = null;
            }
            VideoIconAnimation.StopAnimation();
            _appodealService.HideBanner();
            // Saved even after Succes, where the counter is already zero, so a finished level
            // leaves no time behind.
            _prefs.SetSecondGame(_currentPack.Id, _secondGame);
            _pictureController.HiddenPicture.Block = true;
            ProccesingContinue(null);
            _repeatedPassage = false;
            ActivityGame = false;
            _effectActivity = false;
            if(_tutorial!=null) {
                _tutorial.Destroy();
            }
            if(_tutorialHint!=null) {
                _tutorialHint.Destroy();
            }
            // Holds input again so Back cannot repeat until the next level releases it.
            Sequence.InPressed();
            CharsAnimationDoScale.SetScale(Vector3.zero);
            AnswerAnimationDoScaleController.SetScale(Vector3.zero);
            _screensControllers.ChangeState(ScreensControllers.Screens.Main);
            _mainController.ReturnGame();
            if(_tutorialPack) {
                _prefs.TutorialPackActivity = false;
                // The tutorial pack is never reopened: it is marked done and its sprites are
                // deleted.
                returnCurrentPack = false;
                _analytics.TrackEvent("first_session_packlist");
                LoadPackSprite.LoadPackSpriteController.Instance.DeletePakc(_currentPack.Id);
            }
            if(returnCurrentPack) {
                _mainController.ReturnGame(_currentPack);
                //Удаление текщей карты.
                LoadPackSprite.LoadPackSpriteController.Instance.DeletePakc(_currentPack.Id);
                //Что-бы при полном обновлении списка паков данный пак остался.
                _currentPack.NotLoad = true;
            }
            _poolController.PicturePool.DeletePush(_pictureController);
            HeaderTitleController.DefaultValueInStateGame();
            // Cleared after returning to the pool so AnimationPicture sees no old card on the next
            // start.
            _pictureController = null;
        }

        public void Clear() {
            if (_answer!=null) {
                _answer.Clear();
            }
            if (_chars!=null) {
                _chars.Clear();
            }
        }
        /// <summary>
        /// Runs only while the level is active, then clears ActivityGame so a second success call,
        /// hint dialog or rate dialog cannot act on the finished level. It also plans ads, shows
        /// the continue button, pays coins and saves progress.
        /// </summary>
        public void Succes() {
            if (ActivityGame) {
                //Считает сколько раз получилось.
                if (_prefs.AppodealTimePauseStart.AddMinutes(_setting.CountMinutesNotAppodeal) < DateTime.Now) {
                    if (_prefs.AppodealInterstitialCurrent > _setting.StartLevelShowAppodealInterstitial) {
                        if (UnityEngine.Random.Range(0f, 1f) < _setting.ProbabilityShowInterstitial) {
                            DOTween.Sequence().InsertCallback(0.7f, () => {
                                _showAdversting = true;
                                // Starts the cooldown from when the ad is actually shown.
                                _prefs.AppodealTimePauseStart = DateTime.Now;
                                _appodealService.ShowInterstitial();
                            });
                        }
                        else {
                            _showAdversting = false;
                        }
                    }
                    else {
                        _showAdversting = false;
                    }
                }
                else {
                    _showAdversting = false;
                }

                foreach(Button button in Blocks) {
                    button.enabled = false;
                }
                //Запрет нажатия на ВИДЕО кнопку.
                VideoButton.enabled = false;
                VideoIconAnimation.StopAnimation();
                _prefs.AppodealInterstitialCurrent++;
                _pictureController.HiddenPicture.Block = true;
                // Restarts the hint timer; while ActivityGame is false the dialog will not open
                // when it fires.
                StartTimerToHint();
                _answer.HideBack();
                Sequence.InPressed();

                if (_tutorial != null) {
                    _tutorial.Destroy();
                }
                if (_tutorialHint != null) {
                    _tutorialHint.Destroy();
                }
                // The continue button appears only after the letters have scaled away, grows to
                // VectorWidthPulse, then pulses between the height and width scales forever until
                // ProccesingContinue kills the loop.
                CharsAnimationDoScale.StartAnimation(Vector3.zero, () => {
                    ContinueButtonRectTransform.gameObject.SetActive(true);
                    ContinueButtonRectTransform.transform.DOKill();
                    ContinueButtonRectTransform.transform.DOScale(_setting.VectorWidthPulse, _setting.DurationShowHideContinue).OnComplete(()=> {
                        _continueButtonSequence = DOTween.Sequence().Append(ContinueButtonRectTransform.transform.DOScale(_setting.VectorHeightPulse, _setting.DurationPulse))
                        .Insert(_setting.DurationPulse, ContinueButtonRectTransform.transform.DOScale(_setting.VectorWidthPulse, _setting.DurationPulse))
                        .SetLoops(-1);
                    });
                
                }, false);
                // Pops the answer row to 1.1 then back to normal size.
                AnswerAnimationDoScaleController.StartAnimation(new Vector3(1.1F, 1.1f, 1.1F), () => {
                    AnswerAnimationDoScaleController.StartAnimation(Vector3.one, null, false);
                }, false);
                _answer.DoAllColor();
                _pictureController.HiddenPicture.DoFadeToZero(DurationOpenCard);
                // Replays give no coins; otherwise StarToMoney coins are added when the coin
                // animation ends.
                if (!_repeatedPassage) {
                    _pictureController.ShowAnimationMoney(MoneyAmountRectTransform.position,
                        () => {
                            int star = _setting.StarToMoney;
                            _prefs.MoneyAmount += star;
                            _analytics.TrackHintsAmountChanges(true, star, "winnings", "game_succes");
                        }, 
                        LastPanelRectTransform);
                }
                //Если после прохождения игру свернуть. Пользователю дает подсказку.       
                if (_timerActivityGame != null) {
                    StopCoroutine(_timerActivityGame);
                    _timerActivityGame = null;
                }
                // Time is reset before leaving, so the next level starts from zero.
                _prefs.SetSecondGame(_currentPack.Id, 0);
                if (_currentPack.Id.Equals(Config.Instance.TutorialPack.Id) //Если это туториал пак.
                    && _prefs.CountStartGame == 1) {
                    _analytics.TrackEvent($"first_session_tutorial_level_complete_{_currentLevel.NumberLevel + 1}");
                }
                // Sends the seconds for this level, then clears the counter.
                _analytics.TrackEvent("time_pack_level", _currentPack.Id+" "+_currentLevel.NumberLevel, _secondGame);
                _secondGame = 0;
                _analytics.TrackEvent("click_pack_level", "circleMaskCount", _pictureController.HiddenPicture.CircleMasksCount);
                _answer.BlockClearOnClick();
                //Чтобы игра не открывала новый уровень во время смены активности.
                ActivityGame = false;
                _analytics.TrackLevelProgress(false ,_currentPack.Id, _currentLevel.NumberLevel);
                //Чистит лист, так-же работает класс Help.
                _prefs.SetCircleVector4List(_currentPack.Id,string.Empty);
                // Replays and normal play keep separate level counters, and only normal play sends
                // the new score to the server.
                if(_repeatedPassage) {
                    _prefs.SetCurrentLevelPackRepeatedPassage(_currentPack.Id, _currentLevel.NumberLevel + 1);
                }
                else {
                    _prefs.SetCurrentLevelPack(_currentPack.Id, _currentLevel.NumberLevel + 1);
                    _serverRequestManager.SendRequest(new SetScoreRequest(() => {

                    }, () => {

                    }, _currentPack.Id, _currentLevel.NumberLevel+1));
                }
                // -1 marks no opened letters for the next level, which StartGame treats like zero.
                _prefs.SetCharsCountOpen(_currentPack.Id, -1);
                _friendsUsingAppController.ReportScore();
                if (!_useAHint) {
                    _friendsUsingAppController.ReportProgress("ACHIEVEMENT_ID_NO_HINT", 100);
                }

                Sequence.NotPressed();
            }
        }

        /// <summary>
        /// Plays the coin animation from the money counter to the given point, keeping the
        /// counter's depth, and calls finish when it ends.
        /// </summary>
        public void SpendACoin(Vector3 finishPosition, Action finish) {
            _pictureController.ShowAnimationMoney(MoneyAmountRectTransform.position, new Vector3(finishPosition.x, finishPosition.y, MoneyAmountRectTransform.position.z), finish);
        }


        /// <summary>
        /// Called by Answer on a wrong word. When the buy-hint pointer starts, the mistake is not
        /// counted; otherwise the hint dialog opens exactly when the count reaches
        /// CountFalseAnswerToHint, e.g. on the third miss for a value of 3, and the count starts
        /// over after the dialog or a hint.
        /// </summary>
        public void FalseEndeavor() {
            //Запуск, для туториала
            if (!StartTutorialBuyOnClick()) {
                _countFalseAnswer++;
                if (_countFalseAnswer == _setting.CountFalseAnswerToHint) {
                    ShowHintDialog();
                    StartTimerToHint();
                }
            }
        }

        /// <summary>
        /// Kills any pending timer and starts a new one, so it measures idle time; the sequence
        /// shows the hint dialog after _currentSecondsShowHint seconds and then restarts itself,
        /// repeating until killed.
        /// </summary>
        private void StartTimerToHint() {
            //Kill Timer To Hint (если есть, например закрыли диалог с подсказкой).
            if (_timerHintTween != null) {
                _timerHintTween.Kill();
            }
            _timerHintTween=DOTween.Sequence().InsertCallback(_currentSecondsShowHint, ShowHintDialog).OnComplete(StartTimerToHint);
        }

        /// <summary>
        /// Does nothing when the level is inactive, in the tutorial pack, or during the tutorial
        /// dialog. The dialog callbacks in order: ask friends, buy a hint silently, paid skip,
        /// none, and close, which lengthens the next delay and resumes play.
        /// </summary>
        private void ShowHintDialog() {
            if (!ActivityGame || _tutorialPack || _activityTutorialDialog) {
                return;
            }
            Sequence.ButtonInPressed(() => {
                //Для того чтобы пользователь нечего не нажимал, во время диалога.
                ActivityGame = false;
                _dialogController.ShowHintDialogController(() => {
                    _shareManager.AskFriends();
                    _friendsUsingAppController.ReportProgress("ACHIEVEMENT_ID_ASK_FRIENDS", 100);
                },() => {
                    // The dialog plays its own sound, so UseAHint skips the buy sound once.
                    _soundHint = false;
                    UseAHint(true);
                }, () => {
                    SkipOnClick(true);
                }, null, () => {
                    _currentSecondsShowHint += _setting.TimeToHint;
                    ActivityGame = true;
                    StartTimerToHint();
                    //Разрешает пользователю нажатия.
                    Sequence.NotPressed();
                });
                _countFalseAnswer = 0;
            });          
        }

        /// <summary>
        /// Cousecventions колбэк. Обрабатывает нажатие на букву.
        /// </summary>
        public void OnClickChars(Character.CharacterJacketController characterJacketController, bool block,int index) {
           
            // Any letter tap counts as activity, pushing back both the hint dialog and the shine
            // pass.
            StartTimerToHint();
            RestartEffector();
            _chars.ChangePlaces(characterJacketController);
            // The first callback releases input; the second resets the letter's pressed flag.
            _answer.OnClickChars(characterJacketController,block, index,()=> {
                Sequence.NotPressed();
            }, ()=> {
                characterJacketController.CharPressed = false;
            });
        }

        /// <summary>
        /// Fills one answer position per frame with instant, silent hints until Answer reports the
        /// word solved.
        /// </summary>
        public IEnumerator Skip() {
            while(!_answer.Succes()) {
                UseAHintHandler(true,false);
                yield return null;
            }
        }

        /// <summary>
        /// Вызывается при нажатие на кнопку пропуск.
        /// </summary>
        public void SkipOnClick(bool paid=false) {
            //Kill Timer To Hint (если есть, например закрыли диалог с подсказкой).
            if (_timerHintTween != null) {
                _timerHintTween.Kill();
            }
            if(_sequenceEffector!=null) {
                _sequenceEffector.Kill();
            }
            if(paid) {
                StartCoroutine(Skip());
            }
            else {
                _analytics.TrackEvent("game_button_skip");
                if (ActivityGame) {
                    Sequence.ButtonInPressed(() => {
                        _sounds.SkipOnClick();
                        _dialogController.ShowBuySkipController(()=> {
                            StartCoroutine(Skip());
                        },()=> {
                            Sequence.NotPressed();
                            RestartEffector();
                            StartTimerToHint();
                        });
                    });
                }
            }
         
        }

        /// <summary>
        /// Вызывается при нажатие на кнопку Подсказки.
        /// </summary>
        public void UseAHint(bool money){
            //Если собрали слово, то кнопки подсказки больше нет.
            if (!_answer.WordCollected) {
                Sequence.ButtonInPressed(() => {
                    RestartEffector();
                    if (money) {
                        if (_soundHint) {
                            _sounds.BuyOnClick();
                        }
                        else {
                            _soundHint = true;
                        }
                        _analytics.TrackEvent("game_button_hint_money");
                        //Tutorial
                        if (_tutorialUseAHint && !_prefs.TutorialGameDialogActivity) {
                            _prefs.TutorialBuyOnClick = false;
                            _tutorialUseAHint = false;
                            if(_tutorialHint!=null) {
                                _tutorialHint.Destroy();
                            }
                        }
                        // A purchase must leave the balance at zero or more: 3 coins with price 3
                        // passes, 2 coins fails.
                        if(_prefs.MoneyAmount - _setting.PriceUseAHint < 0 && !_tutorialPack) {
                            //Если нету денег, открываеться диалог
                            Sequence.NotPressed();
                            Action dialogMoney = () => {
                                HeaderTitleController.MoneyOnClick();
                                StartTimerToHint();
                            };

                            Action<BaseSocialPlatform> repost = (platform) => {
                                platform.PostMessage(_setting.Attachments, LoadJSON.LoadLocalizeJson.Instance.LocaleString("friend_button_invite_friend"), (bool succes) => {
                                    ActivityGame = true;
                                    if (succes) {
                                        UseAHintHandler();
                                    }
                                    else {
                                        dialogMoney();
                                    }
                                });
                            };

                            InfoPlushka.ShowKey("not_money_info");

                            DateTime newDateTime = DateTime.Now; 
                            // The repost offer opens at most once per 24 hours and only for a
                            // Russian system language; otherwise the shop opens at once.
                            if ((newDateTime - _prefs.DateTimeShowRepostDialog).Days >= 1 && _prefs.CurrentLanguageSystemRussian()) {
                                _prefs.DateTimeShowRepostDialog = newDateTime;
                                ActivityGame = false;

                                _dialogController.ShowUniversalDialog("repost", "repost_dialog_title", "repost_dialog_body", "repost_dialog_button", () => {
                                    // A successful repost gives the letter free; a failed repost
                                    // or login opens the shop instead.
                                    BaseSocialPlatform platform = _socialPlatformFactory.CurrentSocialPlatfom();
                                    if (platform.IsLoggedIn) {
                                        repost.Invoke(platform);
                                    }
                                    else {

                                        platform.LogIn(() => {
                                            if (platform.IsLoggedIn) {
                                                repost.Invoke(platform);
                                            }
                                            else {
                                                dialogMoney();
                                                ActivityGame = true;
                                            }
                                        });
                                    }
                                }, null, null, 
                                () => {
                                    dialogMoney();
                                    ActivityGame = true;
                                }, null, false);
                            }
                            else {
                                dialogMoney();
                            }
                        }
                        else {
                            if (!_tutorialPack) {
                                int price = _setting.PriceUseAHint;
                                _prefs.MoneyAmount -= price;
                                _analytics.TrackHintsAmountChanges(false, price, "purchase", ("game_buy_litter" + (_tutorialPack ? "_tutorialPack" : string.Empty)));
                            }
                            UseAHintHandler();
                        }
                    }
                    else {
                        _appodealService.ShowRewardedVideo(()=> {
                            UseAHintHandler(false,true);
                            _friendsUsingAppController.ReportProgress("ACHIEVEMENT_ID_VIDEO_HINT", 100);
                            _analytics.TrackEvent("game_button_hint_video"+ (_tutorialPack ? "_tutorialPack" : string.Empty));
                        }, true);
                    }
                    Sequence.NotPressed();
                });
            }
        }

        /// <summary>
        /// Common end of every hint: marks the tutorial hint used, resets the miss count and hint
        /// timer, asks Answer for the next unlocked position and has Chars fill it. The first hint
        /// in a level also hides letters in Chars at random and marks the level as hinted.
        /// </summary>
        private void UseAHintHandler(bool durationMoment=false,bool sound=false) {
            if(_tutorialPack) {
                _onClickHint = true;
            }
            _countFalseAnswer = 0;
            StartTimerToHint();
            //Наодит не заблокированое место и возвращает его позицию Index.
            int index = _answer.ResetAndCurrentNotBlockPosition(sound);
            _chars.OnClickChar(index, durationMoment, sound);
            if (!_useAHint) {
                _useAHint = true;
                _chars.HideAllCharRandom();
            }
        }
    }
}
