/*
 * Progress dialog for a pack download: the loader feeds fractions to LoadProcent, then ends with
 * LoadSucces or LoadNotSucces, which run the success or failure callback from SetUp. Close clears
 * the success callback and runs the stop action from SetStopCoroutine, so closing early both halts
 * the loading and cancels a pending success.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

namespace Pics.Controllers.Dialog.ProgressLoadPack
{
    public class ProgressLoadPackController : Dialog
    {
        public Slider SliderProgress;
        public TextMeshProUGUI TextProgresText;
        private Action _succes;
        private Action<bool> _notSucces;
        private Action _stopCoroutine;

        public void SetUp(Action succes, Action<bool> notSucces, Action actionEventClose = null, Action open = null)
        {
            ActionEventClose = actionEventClose;
            _succes = succes;
            _notSucces = notSucces;
            Open=open;
        }

        public void LoadProcent(float procent)
        {
            SliderProgress.DOValue(procent, 1f);
            // The fraction is expected in 0..1; the text truncates, so 0.999 shows 99 % while the
            // slider tweens to the value over one second.
            TextProgresText.text = string.Format("{0} %", (int) (100 * procent));
        }

        public void SetStopCoroutine(Action stopCoroutine)
        {
            _stopCoroutine = stopCoroutine;
        }

        public void LoadSucces()
        {
            AnalyticsDialog("progress_load_succes");
            LoadProcent(1f);
            // The callback fires two seconds after the bar is set to full; _succes is copied first
            // because Close sets it to null, and if the dialog was closed during the wait the copy
            // is already null and nothing runs.
            DOTween.Sequence().InsertCallback(2f, () =>
            {
                var temp = _succes;
                Close();
                temp?.Invoke();
            });
        }

        public void LoadNotSucces(bool diskFull = false)
        {
            Close();
            AnalyticsDialog("progress_load_not_succes");
            _notSucces?.Invoke(diskFull);
        }

        public override void Close(bool fromController = false)
        {
            _succes = null;
            _stopCoroutine?.Invoke();
            base.Close(fromController);
        }

        public override void Show()
        {
            base.Show();
            AnalyticsDialog("progress_load_show");
        }
    }
}
