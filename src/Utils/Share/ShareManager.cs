using Pics.Controllers.Dialog;
using Pics.Controllers.Main;
using Pics.Models.Social;

namespace Pics.Utils.Share
{
    /// <summary>
    /// Asking friends for help: after a social login, the friends dialog invites them. The first
    /// time an invite goes out, the player is given the price of a hint in coins.
    /// </summary>
    public class ShareManager
    {
        public static ShareManager Instance { get; } = new ShareManager();

        public void AskFriends()
        {
            var platform = SocialPlatformFactory.Instance.CurrentSocialPlatfom();
            if (platform.IsLoggedIn)
                ShowFriends();
            else
                platform.LogIn(() =>
                {
                    if (platform.IsLoggedIn)
                        ShowFriends();
                });
        }

        private void ShowFriends()
        {
            var dialog = DialogController.Instance;
            dialog.ShowFriendsDialogController(added =>
            {
                var prefs = SettingsPrefs.Instance;
                if (!added || !prefs.ActivityAddFriendToMoney)
                    return;
                prefs.ActivityAddFriendToMoney = false;
                int money = Controllers.Setting.Setting.Instance.PriceUseAHint;
                dialog.ShowMoneyDialogController(money, "money_dialog_title_friends", "money_dialog_content_friends",
                    () => prefs.MoneyAmount += money);
            });
        }
    }
}
