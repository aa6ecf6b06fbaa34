/*
 * Base class for the popups. Show slides the content up from below and fades it in; closing slides
 * it back down, fades it out and destroys the object. Initialized must run first to fetch the
 * singletons, and SetPositionPivot sets how far the content travels; DialogController does both
 * when it creates a dialog. Closing goes through DialogController.CloseInPop, so the dialog stack
 * is popped before the close callbacks run.
 */
using System;
using DG.Tweening;
using Pics.Controllers.Initialize;
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers.Dialog
{ 
    public class Dialog : MonoBehaviour, IInitialized
    {
        #region Fields

        public float Duration;
        public RectTransform RectTransformContent;
        public CanvasGroup CanvasGroupContent;
        
        /// <summary>
        /// Slide distance: the parent's height times the content's top anchor.
        /// </summary>
        private float _position;

        protected Action ActionEventClose;
        protected Action Open;

        public CanvasGroup CanvasGroupGame;
        public RectTransform RectTransformGame;

        protected Sounds Sounds;
        protected DialogController DialogController;
        protected Analytics Analytics;

        protected SequenceInterrupter Sequence = new SequenceInterrupter();
        
        private bool _soundActivityShow = true;

        #endregion
        #region Public Method

        public void SetPositionPivot(RectTransform parent)
        {
            // For example, a parent 1920 high with anchorMax.y 0.5 gives a 960-unit slide.
            _position = parent.rect.height * RectTransformContent.anchorMax.y;
        }

        public void SetShowActivityShow(bool showActivityShow)
        {
            _soundActivityShow = showActivityShow;
        }

        public virtual void Show()
        {

            if (_soundActivityShow)
            {
                Sounds.PopUpInOnClick();
            }
            
            // A zero-length move first puts the content _position below its place. The real move
            // then starts from there and goes back up by the same amount.
            RectTransformContent.DOLocalMove(new Vector3(0, -_position, 0), 0).OnComplete(() =>
            {
                RectTransformContent.DOLocalMove(
                        new Vector3(0, RectTransformContent.localPosition.y + _position,
                            0), Duration);

                // The object is activated only after the jump below.
                gameObject.SetActive(true);

                CanvasGroupGame.DOFade(1, Duration);
                CanvasGroupContent.DOFade(1, Duration).OnComplete(() =>
                {
                    
                    if (Open != null)
                        Open();
                });
            });
            
        }

        /// <summary>
        /// Shows at once, with no slide, fade or sound, then calls Open.
        /// </summary>
        public void ShowMoment()
        {

            gameObject.SetActive(true);

            CanvasGroupContent.alpha = 1;

            CanvasGroupGame.alpha = 1;
                    
            if (Open != null)
                Open();
        }

        public virtual void Close(bool fromController = false)
        {
            // With true, nothing happens at all.
            if (fromController) return;
            
            CloseAndAction();
        }

        /// <summary>
        /// Routed through the controller so that the stack is popped right before the close
        /// callbacks run.
        /// </summary>
        public void CloseAndAction(Action close = null)
        {
            DialogController.CloseInPop(() =>
            {
                AnaliticsClose();
                
                if (ActionEventClose != null)
                    ActionEventClose();
                
                Sounds.PopUpOutOnClick();
                
                // Destroy and the close callback run only when the slide-out finishes, after the
                // close event handlers.
                RectTransformContent.DOLocalMove(new Vector3(0, -_position, 0), Duration).OnComplete(() =>
                {
                    Destroy(gameObject);
                    if (close != null)
                    {
                        close();
                    }
                });
                
                CanvasGroupGame.DOFade(0, Duration);
                CanvasGroupContent.DOFade(0, Duration);
            });
        }
        
        protected void AnalyticsDialog(string eventName)
        {
            Analytics.TrackEvent(eventName);
        }

        protected virtual void AnaliticsClose()
        {
            
        }

        public virtual void Initialized()
        {
            CanvasGroupGame.alpha = 0;
            DialogController = DialogController.Instance;
            Sounds = Sounds.Instance;
            Analytics = Analytics.Instance;
        }

        #endregion
    }
}
