namespace Pics.Models.Social
{
    /// <summary>
    /// A user of a social network, as the friend rows show it.
    /// </summary>
    public class SocialUserInfo
    {
        public SocialUserInfo(string id, string name, string profilePictureUrl)
        {
            Id = id;
            Name = name;
            ProfilePictureUrl = profilePictureUrl;
        }

        public string Id { get; }
        public string Name { get; }
        public string ProfilePictureUrl { get; }
    }
}
