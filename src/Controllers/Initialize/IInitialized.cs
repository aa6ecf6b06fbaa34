namespace Pics.Controllers.Initialize
{
    /// <summary>
    /// Set-up that Initialized runs on its listed objects during its Awake.
    /// </summary>
    public interface IInitialized
    {
        void Initialized();
    }
}
