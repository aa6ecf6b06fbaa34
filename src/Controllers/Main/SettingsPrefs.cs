using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Pics.Controllers.Progress;
using Pics.Controllers.Setting;
using Pics.Models;
using Pics.Views.UI;
using UnityEngine;

namespace Pics.Controllers.Main
{
    /// <summary>
    /// Сохранение настроек
    /// </summary>
    public class SettingsPrefs
    {
        /// <summary>
        /// Ссылка на экземпляр
        /// </summary>
        private static SettingsPrefs _instance;

        /// <summary>
        /// <see cref="Instance"/>
        /// </summary>
        public static SettingsPrefs Instance
        {
            // The instance is created on first access and then reused. All values live in
            // PlayerPrefs under fixed keys, so the instance holds no state of its own. Nothing in
            // this class calls PlayerPrefs.Save.
            get { return _instance ?? (_instance = new SettingsPrefs()); }
        }

        #region Параметры
        /// <summary>
        /// Количество уведомлений
        /// </summary>
        private const int NumberNotification = 4;

        /// <summary>
        /// Количество денег
        /// </summary>
        private readonly string _moneyAmountPropertyName = "_MoneyAmount";

        /// <summary>
        /// Локализация
        /// </summary>
        private readonly string _localeName = "_LocaleName";

        /// <summary>
        /// Флаг для локализации 
        /// </summary>
        private readonly string _notLanguageDefault = "_notLanguageDefault";

        /// <summary>
        /// Имя файлов картинок
        /// </summary>
        private readonly string _cacheImage = "_cacheImage";

        /// <summary>
        /// Первый запуск приложения
        /// </summary>
        private readonly string _firstOneApplication = "_firstOneApplication";

        /// <summary>
        /// Режим обучения
        /// </summary>
        private readonly string _tutorialActivitySave = "_tutorialActivity";

        /// <summary>
        /// Дата и время начала голодранцев
        /// </summary>
        private readonly string _beggarDateStartActivity = "_beggarDateStartActivity";

        /// <summary>
        /// Активен ли голодранец
        /// </summary>
        private readonly string _beggarActivity = "_beggarActivity";

        /// <summary>
        /// Активен ли Appodeal
        /// </summary>
        private readonly string _appodealActivity = "_appodealActivity";

        /// <summary>
        /// Дата по умолчанию
        /// </summary>
        private readonly string _defaultDateTime = "01/01/2017 00:00:00";

        /// <summary>
        /// Все id друзей
        /// </summary>
        private readonly string _friendsIdUsingUp = "_friendsIdUsingUp";

        /// <summary>
        /// Второй запуск игры
        /// </summary>
        private readonly string _secondGame = "_secondGame";

        /// <summary>
        /// Количество запусков игры
        /// </summary>
        private readonly string _countStartGame = "_countStartGame";

        /// <summary>
        /// Звук
        /// </summary>
        private readonly string _sound = "_sound";

        /// <summary>
        /// Старт промежутка
        /// </summary>
        private readonly string _startShareActivity = "_startShareActivity";

        /// <summary>
        /// Начало расшаривания
        /// </summary>
        private readonly string _startShare = "_startShare";

        /// <summary>
        /// Бонус реклама
        /// </summary>
        private readonly string _bonusActivity = "_bonusActivity";

        /// <summary>
        /// Текущая позиция для видео
        /// </summary>
        private readonly string _currentPositionVieo = "_currentPositionVideo";

        /// <summary>
        /// Дата окончания блокировки показа видео
        /// </summary>
        private readonly string _finishVideoBlock = "_finishVideoBlock";

        /// <summary>
        /// Оценили игру
        /// </summary>
        private readonly string _joinVkGame = "_joinVkGame";

        /// <summary>
        /// Вступили в группу
        /// </summary>
        private readonly string _joinVkGroup = "_joinVkGroup";

        /// <summary>
        /// Нажали на крестик или Поделились
        /// </summary>
        private string _dateShowRepostDialog = "_dateShowRepostDialog";

        /// <summary>
        /// Строка авторизирован ли пользователья
        /// </summary>
        private string _notAuthorized = "_isAutorized";

        /// <summary>
        /// Код сессии
        /// </summary>
        private readonly string _sessionCode = "_sessionCode";

        /// <summary>
        /// Активация диологового окна
        /// </summary>
        private readonly string _tutorialGameDialogActivity = "_tutorialGameDialogActivity";

        /// <summary>
        /// Обучение при покупке с личного кабинета
        /// </summary>
        private readonly string _tutorialBuyOnClick = "_tutorialBuyOnClick";

        /// <summary>
        /// Активация добавление друзей в деньги Если добавил
        /// </summary>
        private readonly string _addFriendToMoney = "_addFriendToMoney";

        /// <summary>
        /// Показался ли диолог расшаривания первый раз
        /// </summary>
        private readonly string _shareOneShowDialog = "_sharOneShowDialog";

        /// <summary>
        /// Текущая позиция пакета который купили
        /// </summary>
        private readonly string _currentPositionBuy = "_currentPositionBuy";

        /// <summary>
        /// Date and time of the next promo
        /// </summary>
        private readonly string _nextDateTimeStartPromo = "_nextDateTimeStarPromo";

        /// <summary>
        /// Имя перехода
        /// </summary>
        private readonly string _crossPromo = "_crossPromo";

        /// <summary>
        /// Текущий день и время когда запустили кампанию
        /// </summary>
        private readonly string _currentDateTimeStartPromo = "_currentDateTimeStarPromo";

        /// <summary>
        /// Запустили акцию или нет на текущий день
        /// </summary>
        private readonly string _promoBuyMoney = "_promoBuyMonet";

        /// <summary>
        /// Прошедшиее время игры после активации акции
        /// </summary>
        private readonly string _countTimeActivityGame = "_countTimeActivityGame";

        /// <summary>
        /// Язык системы при старте.
        /// </summary>
        private readonly string _languageSystemStart = "_languageSystemStart";

        /// <summary>
        /// Показывать ли диалоговое окно расшаривания
        /// </summary>
        private readonly string _showsharedialog = "_showsharedialog";

        /// <summary>
        /// Первоначальный язык на котором была поставлена игра
        /// </summary>
        private readonly string _mainLanguage = "_mainLanguageEqualsCL";

        /// <summary>
        /// Язык пакета и текущая позиция пакета
        /// </summary>
        private readonly string _currentLevelPack = "_currentLevelPack";

        /// <summary>
        /// Пройден ли пакет повторно
        /// </summary>
        private readonly string _repeatedPassage = "_repeatedPassage";

        /// <summary>
        /// Круги обведенные для рисовашки.
        /// </summary>
        private readonly string _circleVector4List = "_circleVector4List";

        /// <summary>
        /// Цифры которые уже используются из QuestionWithHandler.
        /// </summary>
        private readonly string _numbersCharUseOrHandler = "_numbersCharUseOrHandler";

        /// <summary>
        /// Куплен ли пакет или нет
        /// </summary>
        private readonly string _purchasedPack = "_purchasedPack";

        /// <summary>
        /// Если пакет не получилось загрузить из сети, то сохраняем  его для последующей загрузке по сети.
        /// </summary>
        private readonly string _packNotLoad = "_packNotLoad";

        /// <summary>
        /// Текущая позиция для показа Appodeal
        /// </summary>
        private readonly string _appodealInterstitial = "_appodealInterstitial";

        /// <summary>
        /// Время остановки 
        /// </summary>
        private readonly string _appodealTimePause = "_appodealTimePause";
        #endregion
        #region Языки
        /// <summary>
        /// Русский язык
        /// </summary>
        public static string Russian = "ru";

        /// <summary>
        /// Французский язык
        /// </summary>
        public static string French = "fr";

        /// <summary>
        /// Португальский язык
        /// </summary>
        public static string Portuguese = "pt";

        /// <summary>
        /// Немецкий язык
        /// </summary>
        public static string German = "de";

        /// <summary>
        /// Испанский язык
        /// </summary>
        public static string Spanish = "es";

        /// <summary>
        /// Английский язык
        /// </summary>
        public static string English = "en";

        /// <summary>
        /// Итальянский язык
        /// </summary>
        public static string Italian = "it";
        #endregion
        /// <summary>
        /// <see cref="CountStartGame"/>
        /// </summary>
        public int CountStartGame
        {
            // Returns 0 before the first write.
            get { return PlayerPrefs.GetInt(_countStartGame, 0); }
            set { PlayerPrefs.SetInt(_countStartGame, value); }
        }

        /// <summary>
        /// Установить что запуск был второй
        /// </summary>
        /// <param name="idPack">Название пакета</param>
        /// <param name="second">Второй.</param>
        public void SetSecondGame(string idPack, int second)
        {
            // The key is the prefix followed by the pack name, so each pack has its own value.
            PlayerPrefs.SetInt(_secondGame + idPack, second);
        }

        public int GetSecondGame(string idPack)
        {
            // Returns 0 for a pack never written.
            return PlayerPrefs.GetInt(_secondGame + idPack, 0);
        }

        public bool SoundActivity
        {
            // Sound is on until it is explicitly turned off.
            get { return PlayerPrefs.GetInt(_sound, 1) == 1; }
            set { PlayerPrefs.SetInt(_sound, value ? 1 : 0); }
        }

        public bool StartShareActivity
        {
            get
            {
                var now = DateTime.Now;
                var nextDateTime = StartShare;
                // True only inside the window [StartShare, StartShare + ShareActivityMinutes), and
                // only when the flag is set. For example, with a start of 12:00 and 30 minutes, it
                // is true from 12:00 up to just before 12:30, then false again without any write.
                if (now >= nextDateTime &&
                    now < nextDateTime.AddMinutes(UnitySingleton<Setting.Setting>.Instance.ShareActivityMinutes) 
                    && PlayerPrefs.GetInt(_startShareActivity, 0) == 1)
                {
                    return true;
                }
                return false;
            }
            set { PlayerPrefs.SetInt(_startShareActivity, value ? 1 : 0); }
        }

        public DateTime StartShare
        {
            get
            {
                // Dates are written and parsed with the invariant culture, so the stored text
                // means the same thing on every device locale. A stored string that does not parse
                // throws from DateTime.Parse.
                return DateTime.Parse(PlayerPrefs.GetString(_startShare, _defaultDateTime), CultureInfo.InvariantCulture);
            }
            set { PlayerPrefs.SetString(_startShare, value.ToString(CultureInfo.InvariantCulture)); }
        }

        #region Бонус к деньгам
        /// <summary>
        /// Установить где будет тигр показываться следующий раз
        /// </summary>
        public void SetNextDateBonus(DateTime dateTime)
        {
            PlayerPrefs.SetString(_bonusActivity, dateTime.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Может ли показаться тигр
        /// </summary>
        /// <returns></returns>
        public bool BonusActivity()
        {
            // Reading this has a side effect. When the stored date has passed, it pushes the next
            // date BonusDay days past now and returns true, so it returns true at most once per
            // window. For example, with BonusDay 1 and a call at 10:00, the next true comes after
            // 10:00 the following day. The comparison is strict, so a call at exactly the stored
            // time returns false.
            DateTime nextDateBonus = DateTime.Parse(PlayerPrefs.GetString(_bonusActivity, _defaultDateTime), CultureInfo.InvariantCulture);
            DateTime currentDateTime = DateTime.Now;
            if (currentDateTime > nextDateBonus)
            {
                SetNextDateBonus(currentDateTime.AddDays(UnitySingleton<Setting.Setting>.Instance.BonusDay));
                return true;
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Текущая позиция для показа видео
        /// </summary>
        private int CurrentPositionVideo
        {
            get { return PlayerPrefs.GetInt(_currentPositionVieo, 0); }
            set { PlayerPrefs.SetInt(_currentPositionVieo, value); }
        }

        /// <summary>
        /// Returns the pause length for the current position in the array that matches the
        /// first-start language. If the position is past the end of that array, it returns 0.
        /// </summary>
        public int GetMinutesNotShowVideo()
        {
            int currentPositionVideo = CurrentPositionVideo;
            int minutesPauseNotShowVideo = 0;
            var setting = UnitySingleton<Setting.Setting>.Instance;
            if (CurrentLanguageSystemRussian())
            {
                if (setting.MinutesPauseShowVideoRussian.Length > currentPositionVideo)
                {
                    minutesPauseNotShowVideo = setting.MinutesPauseShowVideoRussian[currentPositionVideo];
                }
            }
            else
            {
                if (setting.MinutesPauseShowVideoAllNotRussian.Length > currentPositionVideo)
                {
                    minutesPauseNotShowVideo = setting.MinutesPauseShowVideoAllNotRussian[currentPositionVideo];
                }
            }

            return minutesPauseNotShowVideo;
        }

        /// <summary>
        /// Дата окончания блокировки показа видео
        /// </summary>
        public DateTime FinishVideoBlock
        {
            get { return DateTime.Parse(PlayerPrefs.GetString(_finishVideoBlock, _defaultDateTime), CultureInfo.InvariantCulture); }
            // Every assignment also moves the video pause position one step forward before the end
            // date is saved. The pause array it steps through is chosen by the language recorded
            // at first start.
            set
            {
                var setting = UnitySingleton<Setting.Setting>.Instance;
                if (CurrentLanguageSystemRussian())
                {
                    SetPositionVideo(setting.MinutesPauseShowVideoRussian);
                }
                else
                {
                    SetPositionVideo(setting.MinutesPauseShowVideoAllNotRussian);
                }
                PlayerPrefs.SetString(_finishVideoBlock, value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void SetPositionVideo(int[] minutes)
        {
            int position = CurrentPositionVideo;
            // With an array of length 3, positions go 0→1→2→0. An empty array gives -1 > 0, which
            // is false, so the position stays 0.
            if (minutes.Length - 1 > position)
            {
                ++position;
            }
            else
            {
                position = 0;
            }

            CurrentPositionVideo = position;
        }
        /// <summary>
        /// <see cref="JoinVkGame"/>
        /// </summary>
        public bool JoinVkGame
        {
            // Reads true until false is stored.
            get { return PlayerPrefs.GetInt(_joinVkGame, 1) == 1; }
            set { PlayerPrefs.SetInt(_joinVkGame, value ? 1 : 0); }
        }

        /// <summary>
        /// <see cref="JoinVkGroup"/>
        /// </summary>
        public bool JoinVkGroup
        {
            // Reads true until false is stored.
            get { return PlayerPrefs.GetInt(_joinVkGroup, 1) == 1; }
            set { PlayerPrefs.SetInt(_joinVkGroup, value ? 1 : 0); }
        }

        /// <summary>
        /// Получить все id друзей которые нам возвращает контроллер
        /// </summary>
        public List<string> FriendsId
        {
            get
            {
                // An unset or empty value splits into a list with one empty element, not an empty
                // list. An id that contains ';' comes back as several entries.
                return new List<string>(
                    PlayerPrefs.GetString(_friendsIdUsingUp)
                        .Split(new[] { ';' })
                    );
            }
            set
            {
                StringBuilder friend = new StringBuilder();
                // The setter joins ids with ';' and no trailing separator, so ["a","b"] is stored
                // as "a;b".
                foreach (var id in value)
                {
                    if (friend.Length > 0)
                    {
                        friend.Append(';');
                    }
                    friend.Append(id);
                }

                PlayerPrefs.SetString(_friendsIdUsingUp, friend.ToString());
            }
        }

        /// <summary>
        /// Получить или задать данные когда был нажат крестик или поделились
        /// </summary>
        public DateTime DateTimeShowRepostDialog
        {
            get
            {
                return DateTime.Parse(PlayerPrefs.GetString(_dateShowRepostDialog, _defaultDateTime), CultureInfo.InvariantCulture);
            }
            set
            {
                PlayerPrefs.SetString(_dateShowRepostDialog, value.ToString(CultureInfo.InvariantCulture));
            }
        }
        /// <summary>
        /// <see cref="SessionCode"/>
        /// </summary>
        public bool IsAuthorized
        {
            // SessionCode falls back to the _notAuthorized string itself when nothing is stored.
            // The user counts as authorized whenever any other value has been stored.
            get { return !SessionCode.Equals(_notAuthorized); } 
        }

        /// <summary>
        /// <see cref="SessionCode"/>
        /// </summary>
        public string SessionCode
        {
            get { return PlayerPrefs.GetString(_sessionCode, _notAuthorized); }
            set { PlayerPrefs.SetString(_sessionCode, value); }
        }

        /// <summary>
        /// Активен ли Appodeal
        /// </summary>
        public bool ActivityAppodeal
        {
            // Reads true until false is stored.
            get { return PlayerPrefs.GetInt(_appodealActivity, 1) == 1; }
            set { PlayerPrefs.SetInt(_appodealActivity, value ? 1 : 0); }
        }

        #region Голодранец
        /// <summary>
        /// Активность голодранца
        /// </summary>
        public bool BeggarActivityDialog
        {
            // The beggar dialog is active until false is stored.
            get { return PlayerPrefs.GetInt(_beggarActivity, 1) == 1; }
            set { PlayerPrefs.SetInt(_beggarActivity, value ? 1 : 0); }
        }

        /// <summary>
        /// Дата с которой можно начать дарить деньги
        /// </summary>
        public DateTime DateStartBeggar
        {
            // An unset start date parses from the default date string.
            get { return DateTime.Parse(PlayerPrefs.GetString(_beggarDateStartActivity, _defaultDateTime), CultureInfo.InvariantCulture); }
            set { PlayerPrefs.SetString(_beggarDateStartActivity, value.ToString(CultureInfo.InvariantCulture)); }
        }
        #endregion
        #region Дата создачи спрайтов
        /// <summary>
        /// Сохранить дату создачи спрайта
        /// </summary>
        /// <param name="nameSprite">Имя файла</param>
        public void SaveDateCreateSprite(string nameSprite)
        {
            // The sprite name is used as the key with no prefix, so it shares the PlayerPrefs key
            // space with every other key in this class.
            PlayerPrefs.SetString(nameSprite, DateTime.Now.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Прочитать дату созданного спрайта
        /// </summary>
        /// <param name="nameSprite"></param>
        /// <returns></returns>
        public DateTime ReadDateCreateSprite(string nameSprite)
        {
            // Unlike the other date reads, a stored value that does not parse here falls back to
            // the default date instead of throwing.
            try
            {
                return DateTime.Parse(PlayerPrefs.GetString(nameSprite, _defaultDateTime), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return DateTime.Parse(_defaultDateTime, CultureInfo.InvariantCulture);
            }
        }
        #endregion
        /// <summary>
        /// активность активация режима ученья первый запуск
        /// </summary>
        public bool TutorialActivity
        {
            // The tutorial is on until it is turned off. The other tutorial flags below also
            // default to on.
            get { return PlayerPrefs.GetInt(_tutorialActivitySave, 1) == 1; }
            set { PlayerPrefs.SetInt(_tutorialActivitySave, value ? 1 : 0); }
        }
        /// <summary>
        /// активность активация режима ученья во время первого диалогового окна
        /// </summary>
        public bool TutorialGameDialogActivity
        {
            get { return PlayerPrefs.GetInt(_tutorialGameDialogActivity, 1) == 1; }
            set { PlayerPrefs.SetInt(_tutorialGameDialogActivity, value ? 1 : 0); }
        }

        /// <summary>
        /// Активация диалога во время покупки
        /// </summary>
        public bool TutorialBuyOnClick
        {
            get { return PlayerPrefs.GetInt(_tutorialBuyOnClick, 1) == 1; }
            set { PlayerPrefs.SetInt(_tutorialBuyOnClick, value ? 1 : 0); }
        }
        /// <summary>
        /// Активность добавление друзей в деньги
        /// </summary>
        public bool ActivityAddFriendToMoney
        {
            // Reads true until false is stored.
            get { return PlayerPrefs.GetInt(_addFriendToMoney, 1) == 1; }
            set { PlayerPrefs.SetInt(_addFriendToMoney, value ? 1 : 0); }
        }

        /// <summary>
        /// Текущая позиция для покупки
        /// </summary>
        public int CurrentPositionBuy
        {
            get { return PlayerPrefs.GetInt(_currentPositionBuy, 0); }
            set { PlayerPrefs.SetInt(_currentPositionBuy, value); }
        }

        /// <summary>
        /// Акция посоянная
        /// </summary>
        public DateTime NextDateTimeStartPromo
        {
            // When nothing is stored, the default is the current time, computed on each read. The
            // next promo therefore counts as due right away until a date is saved.
            get { return DateTime.Parse(PlayerPrefs.GetString(_nextDateTimeStartPromo, DateTime.Now.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture); }
            set { PlayerPrefs.SetString(_nextDateTimeStartPromo, value.ToString(CultureInfo.InvariantCulture)); }
        }
        /// <summary>
        /// Имя последнего кросса
        /// </summary>
        public string CrossPromo
        {
            // Returns string.Empty until a name is stored.
            get { return PlayerPrefs.GetString(_crossPromo, string.Empty); }
            set { PlayerPrefs.SetString(_crossPromo, value); }
        }

        /// <summary>
        /// Текущий день и время когда запустили кампанию
        /// </summary>
        public DateTime CurrentDateTimeStartPromo
        {
            // An unset start parses from the default date string.
            get { return DateTime.Parse(PlayerPrefs.GetString(_currentDateTimeStartPromo, _defaultDateTime), CultureInfo.InvariantCulture); }
            set { PlayerPrefs.SetString(_currentDateTimeStartPromo, value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Запустили акцию или нет
        /// </summary>
        public bool PromoBuyMoney
        {
            // Reads false until a promo start is stored.
            get { return PlayerPrefs.GetInt(_promoBuyMoney, 0) == 1; }
            set { PlayerPrefs.SetInt(_promoBuyMoney, value ? 1 : 0); }
        }

        /// <summary>
        /// Прошедшое время акции
        /// </summary>
        public int CountTimeActivityGame
        {
            // Returns 0 until a value is stored.
            get { return PlayerPrefs.GetInt(_countTimeActivityGame, 0); }
            set { PlayerPrefs.SetInt(_countTimeActivityGame, value); }
        }

        /// <summary>
        /// Определяет Поставили игру на русский или нет
        /// </summary>
        /// <returns></returns>
        public bool CurrentLanguageSystemRussian()
        {
            // -1 means the language has not been recorded yet. On the first call, whether the
            // device language is Russian is stored permanently, so later changes to the device
            // language do not change this result or the video pause arrays chosen from it.
            int languageSystemStart = PlayerPrefs.GetInt(_languageSystemStart, -1);
            if (languageSystemStart == -1)
            {
                int languageSystem = Application.systemLanguage == SystemLanguage.Russian ? 1 : 0;
                PlayerPrefs.SetInt(_languageSystemStart, languageSystem);
                languageSystemStart = languageSystem;
            }
            return languageSystemStart == 1;
        }

        public bool ShowShareDialog
        {
            // Reads false until true is stored.
            get { return PlayerPrefs.GetInt(_showsharedialog, 0) == 1; }
            set { PlayerPrefs.SetInt(_showsharedialog, value ? 1 : 0); }
        }

        #region Языки
        /// <summary>
        /// определяем язык на котором был поставлен Для правильного написания "есть еще игры"
        /// </summary>
        public bool MainLanguageEqualsCurrentLanguage
        {
            get
            {
                // True only when the current language equals the language saved on first automatic
                // resolution. If a language was assigned before CurrentLanguage was ever read, no
                // main language is stored and this stays false.
                return PlayerPrefs.GetString(_mainLanguage, string.Empty).Equals(CurrentLanguage);
            }
        }

        /// <summary>
        /// Задать основной язык
        /// </summary>
        private void SetMainLanguage(string language)
        {
            PlayerPrefs.SetString(_mainLanguage, language);
        }

        /// <summary>
        /// <see cref="CurrentLanguage"/>
        /// </summary>
        public string CurrentLanguage
        {
            get
            {
                // _notLanguageDefault is a sentinel meaning no language has been chosen. Any other
                // stored value is returned as it is.
                string language = PlayerPrefs.GetString(_localeName, _notLanguageDefault);
                if (!language.Equals(_notLanguageDefault))
                {
                    return language;
                }

                // Only these six system languages map to their own code. Every other device
                // language falls back to English.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Russian:
                        language = Russian;
                        break;
                    case SystemLanguage.French:
                        language = French;
                        break;
                    case SystemLanguage.Portuguese:
                        language = Portuguese;
                        break;
                    case SystemLanguage.German:
                        language = German;
                        break;
                    case SystemLanguage.Spanish:
                        language = Spanish;
                        break;
                    case SystemLanguage.Italian:
                        language = Italian;
                        break;
                    default:
                        language = English;
                        break;
                }
                
                // On the first resolution, this goes through the setter. That saves the language,
                // refreshes localized images and texts in the scene, and records it as the main
                // language.
                CurrentLanguage = language;
                SetMainLanguage(language);
                return language;
            }
            set
            {
                // FindObjectsOfType returns only active loaded objects, so inactive images and
                // texts are not refreshed here. The objects are collected before the save, but
                // UpdateImage and UpdateText run after it, so they read the new value.
                var imagesLanguage = UnityEngine.Object.FindObjectsOfType(typeof(ImageLanguage)) as ImageLanguage[];
                PlayerPrefs.SetString(_localeName, value);
                if (imagesLanguage != null)
                {
                    foreach (var image in imagesLanguage)
                    {
                        image.UpdateImage();
                    }
                }
                var texts = UnityEngine.Object.FindObjectsOfType(typeof(TextLocalizesMeshPro)) as TextLocalizesMeshPro[];
                if (texts != null)
                {
                    foreach (var textLocalizes in texts)
                    {
                        textLocalizes.UpdateText();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// <see cref="MoneyAmount"/>
        /// </summary>
        public int MoneyAmount
        {
            get
            {
                // When no amount has been saved yet, the starting amount comes from
                // Setting.MoneyStart on every read.
                return PlayerPrefs.GetInt(_moneyAmountPropertyName, UnitySingleton<Setting.Setting>.Instance.MoneyStart);
            }
            set
            {
                SetMoneyNotSaveData(value);
            }
        }

        public void SetMoneyNotSaveData(int money)
        {
            // The text objects are collected before the new amount is saved. UpdateText runs after
            // the save, so each label shows the new amount.
            var amountTexts = UnityEngine.Object.FindObjectsOfType(typeof(MoneyAmountText)) as MoneyAmountText[];
            PlayerPrefs.SetInt(_moneyAmountPropertyName, money);
            foreach (var text in amountTexts)
            {
                text.UpdateText();
            }
        }

        /// <summary>
        /// Идентификатор пака
        /// </summary>
        /// <param name="pack"></param>
        /// <returns></returns>
        public int AvailableLevelPack(string pack)
        {
            // The key is the pack name alone with no prefix. An unset pack returns 0.
            return PlayerPrefs.GetInt(pack);
        }

        /// <summary>
        /// Кол-во очков уровня пакета
        /// </summary>
        /// <param name="pack">Имя файла</param>
        /// <param name="level">Уровень</param>
        /// <returns>колличество очков, если нет то 0</returns>
        public int GetCountStarLevelPack(string pack, int level)
        {
            // The key is the pack name followed by the level number, for example "animals" and 3
            // give "animals3". An unset level returns 0.
            return PlayerPrefs.GetInt(pack + level);
        }

        /// <summary>
        /// Получить или задать массив всех существующих карт.
        /// </summary>
        public List<string> CacheImageNameFile
        {
            get
            {
                // This behaves the same as FriendsId: an unset value gives a list with one empty
                // element, and a ';' inside a name splits it into several entries.
                return new List<string>(PlayerPrefs.GetString(_cacheImage).Split(new[] { ';' }));
            }
            set
            {
                StringBuilder image = new StringBuilder();
                foreach (var fileName in value)
                {
                    if (image.Length > 0)
                    {
                        image.Append(';');
                    }
                    image.Append(fileName);
                }

                PlayerPrefs.SetString(_cacheImage, image.ToString());
            }
        }

        /// <summary>
        /// Первый ли запуск
        /// </summary>
        /// <returns>Первый ли запуск</returns>
        public bool FirstOne
        {
            get
            {
                // Reading this has a side effect: it returns true only on the first read ever. It
                // then stores 0, so every later read, including a second check in the same
                // session, returns false.
                if (PlayerPrefs.GetInt(_firstOneApplication, 1) == 0)
                {
                    return false;
                }
                PlayerPrefs.SetInt(_firstOneApplication, 0);
                return true;
            }
        }

        #region Current level pack
        /// <summary>
        /// Получить текущий уровень пакетов.
        /// </summary>
        /// <returns></returns>
        public int GetCurrentLevelPack(string idPack)
        {
           // The level is read for CurrentLanguage, so the first call may resolve and store the
           // language.
           return GetCurrentLevelPack(idPack, CurrentLanguage);
        }

        /// <summary>
        /// Задать текущий уровень пакетов
        /// </summary>
        public void SetCurrentLevelPack(string idPack, int level)
        {
            // The public two-argument overload always triggers SaveData and uses the current
            // language.
            SetCurrentLevelPack(idPack, level, CurrentLanguage, true);
        }

        /// <summary>
        /// Получить текущий уровень пакетов.
        /// </summary>
        /// <returns></returns>
        public int GetCurrentLevelPack(string idPack, string language)
        {
            // The key is idPack + "_currentLevelPack" + language, for example
            // "p1_currentLevelPackru". Progress is therefore kept separately per language, and an
            // unset pack reads as level 0.
            return PlayerPrefs.GetInt(idPack + _currentLevelPack + language);
        }

        /// <summary>
        /// Задать текущий уровень пакетов
        /// </summary>
        public void SetCurrentLevelPack(string idPack, int level, string language, bool save = true)
        {
            // The level is written first, then FriendsUsingAppController.SaveData runs, so that
            // call sees the new value. Pass save false to write without it.
            PlayerPrefs.SetInt(idPack + _currentLevelPack + language, level);
            if (save)
            {
                UnitySingleton<FriendsUsingAppController>.Instance.SaveData();
            }
        }

        /// <summary>
        /// Проверка что пользователь прошел пакет повторно
        /// </summary>
        public bool ActivityCurrentLevelPackRepeatedPassage(string idPack)
        {
            // The flag is stored as a string. string.Empty means active, and the prefix text means
            // inactive. The default is the prefix, so a pack never marked reads as not repeated.
            return PlayerPrefs.GetString(_repeatedPassage + CurrentLanguage + idPack, _repeatedPassage).Equals(string.Empty);
        }

        /// <summary>
        /// Проверка что пользователь прошел пакет повторно
        /// </summary>
        public void SetActivityCurrentLevelPackRepeatedPassage(string idPack, bool value)
        {
            // Must write the same key format as the getter: prefix + language + idPack.
            PlayerPrefs.SetString(_repeatedPassage + CurrentLanguage + idPack, value ? string.Empty : _repeatedPassage);
        }

        /// <summary>
        /// Проверка что пользователь прошел пакет повторно
        /// </summary>
        public void SetActivityCurrentLevelPackRepeatedPassage(string idPack, string language, bool value)
        {
            PlayerPrefs.SetString(_repeatedPassage + language + idPack, value ? string.Empty : _repeatedPassage);
        }

        /// <summary>
        /// Задать текущий уровень пакетов при повторном прохождении пакета
        /// </summary>
        public void SetCurrentLevelPackRepeatedPassage(string idPack, int level)
        {
            // The key contains the language twice, for example "p1ru_repeatedPassageru". The
            // getter builds the identical string, so change both together.
            PlayerPrefs.SetInt(idPack + CurrentLanguage + _repeatedPassage + CurrentLanguage, level);
        }

        /// <summary>
        /// Получить текущий уровень пакетов при повторном прохождении пакета
        /// </summary>
        /// <returns></returns>
        public int GetCurrentLevelPackRepeatedPassage(string idPack)
        {
            return PlayerPrefs.GetInt(idPack + CurrentLanguage + _repeatedPassage + CurrentLanguage);
        }
        #endregion

        #region Handler Panel CircleVector4List

        /// <summary>
        /// Задать список круюельных точек обведенных.
        /// </summary>
        /// <param name="idPack">Пакет.</param>
        /// <param name="circles">Круги.</param>
        public void SetCircleVector4List(string idPack, string circles)
        {
            // Circles are stored per pack and per current language. The string is saved as it is,
            // without parsing.
            PlayerPrefs.SetString(idPack + _circleVector4List + CurrentLanguage, circles);
        }

        /// <summary>
        /// Получить список кругообведенных точек
        /// </summary>
        /// <param name="idPack">Пакет.</param>
        public string GetCircleVectro4List(string idPack)
        {
            // Returns the empty string when nothing has been saved for this pack and language.
            return PlayerPrefs.GetString(idPack + _circleVector4List + CurrentLanguage, string.Empty);
        }

        /// <summary>
        /// Задать массив цифр которые были закрыты
        /// </summary>
        /// <param name="idPack"></param>
        /// <param name="charsCountOpen"></param>
        public void SetCharsCountOpen(string idPack, int charsCountOpen)
        {
            PlayerPrefs.SetInt(idPack + _numbersCharUseOrHandler + CurrentLanguage, charsCountOpen);
        }

        /// <summary>
        /// Получить массив букв которые были закрыты.
        /// </summary>
        /// <param name="idPack"></param>
        /// <returns></returns>
        public int GetCharsCountOpen(string idPack)
        {
            // -1 means nothing has been saved for this pack and language yet. Saved values are
            // returned unchanged.
            return PlayerPrefs.GetInt(idPack + _numbersCharUseOrHandler + CurrentLanguage, -1);
        }
        
        #endregion
        #region Purchased pack
        /// <summary>
        /// Куплен ли пакет
        /// </summary>
        public void SetPurchasedPack(string id, bool purchased = true)
        {
            // The key is the prefix followed by the id. It stores 1 for purchased and 0 otherwise.
            PlayerPrefs.SetInt(_purchasedPack + id, purchased ? 1 : 0);
        }

        public bool GetPurchasedPack(string id)
        {
            // A pack never written reads as not purchased.
            return PlayerPrefs.GetInt(_purchasedPack + id, 0) == 1;
        }

        /// <summary>
        /// Если пакет не получилось загрузить из сети, то сохраняем  его для последующей загрузке по сети.
        /// </summary>
        public void SetPackNotLoad(string id, bool packNotLoad = false)
        {
            // The default argument is false, so calling this with just an id clears the flag.
            PlayerPrefs.SetInt(_packNotLoad + id, packNotLoad ? 1 : 0);
        }

        public bool GetPackNotLoad(string id)
        {
            // A pack never written reads as loaded.
            return PlayerPrefs.GetInt(_packNotLoad + id, 0) == 1;
        }
        #endregion

        /// <summary>
        /// Текущая позиция для показа Appodeal
        /// </summary>
        public int AppodealInterstitialCurrent
        {
            // The position starts at 0 when nothing has been stored.
            get { return PlayerPrefs.GetInt(_appodealInterstitial, 0); }
            set { PlayerPrefs.SetInt(_appodealInterstitial, value); }
        }

        public DateTime AppodealTimePauseStart
        {
            // An unset pause time parses from the default date string.
            get => DateTime.Parse(PlayerPrefs.GetString(_appodealTimePause, _defaultDateTime), CultureInfo.InvariantCulture);
            set => PlayerPrefs.SetString(_appodealTimePause, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// активность активация режима ученья при старте пакета
        /// </summary>
        private string _tutorialPackActivity = "_tutorialPackActivity";

        /// <summary>
        /// <see cref="TutorialPackActivity"/>
        /// </summary>
        public bool TutorialPackActivity
        {
            // The pack tutorial is on until false is stored.
            get { return PlayerPrefs.GetInt(_tutorialPackActivity, 1) == 1; }
            set { PlayerPrefs.SetInt(_tutorialPackActivity, value ? 1 : 0); }
        }
    }
}
