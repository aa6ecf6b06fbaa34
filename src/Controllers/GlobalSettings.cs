/*
 * On Awake, keeps the screen from sleeping, caps the frame rate at 45 and turns off multitouch
 * input.
 */
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers
{
    public class GlobalSettings : UnitySingleton<GlobalSettings>
    {
        private void Awake()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 45;
            Input.multiTouchEnabled = false;
        }
    }
}
