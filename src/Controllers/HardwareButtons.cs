/*
 * Handles the Android back key (Escape). It closes the topmost dialog if any dialog is open, and
 * otherwise goes back one screen. Initialized must cache both singletons before the first key
 * press, and Block turns the handling off.
 */
using Pics.Controllers.Dialog;
using Pics.Controllers.Initialize;
using Pics.Controllers.Screens;
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers
{
    public class HardwareButtons : UnitySingleton<HardwareButtons>, IInitialized
    {
        private DialogController _dialog;
        private ScreensControllers _screensControllers;
        public bool Block;

        private void Update()
        {
            if (Block)
                return;
            if (!Input.GetKeyDown(KeyCode.Escape))
                return;
            if (_dialog.CountActivityDialog > 0)
                _dialog.CloseInPop(null);
            else
                _screensControllers.Back();
        }

        public void Initialized()
        {
            _dialog = UnitySingleton<DialogController>.Instance;
            _screensControllers = UnitySingleton<ScreensControllers>.Instance;
        }
    }
}
