/*
 * Names the supported social networks and maps each to the short code used in server paths.
 */
namespace Pics.Models.Social
{
    public enum SocialPlatform
    {
        Vk,
        Facebook,
        GooglePlay
    }

    public static class SocialPlatformExtensions
    {
        /// <summary>
        /// The platform's segment in server paths such as "oauth/vk".
        /// </summary>
        public static string StringValue(this SocialPlatform platform)
        {
            switch (platform)
            {
                case SocialPlatform.Vk:
                    return "vk";
                case SocialPlatform.Facebook:
                    return "fb";
                // Every value other than Vk and Facebook gives "gp". This covers GooglePlay and
                // also any integer cast to the enum that names no member.
                default:
                    return "gp";
            }
        }
    }
}
