using UnityEngine;

namespace Pics.Models
{
    /// <summary>
    /// Base of the scene singletons. Instance is the scene's object of type T, found on first use and
    /// cached; once that object is destroyed (a new scene replaced it) it is found again. With none in
    /// the scene a new GameObject with T is made. Nothing here needs play mode, so edit mode works too.
    /// </summary>
    public class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<T>();
                if (_instance == null)
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return _instance;
            }
        }
    }
}
