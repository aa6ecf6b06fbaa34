/*
 * Drives a looping tutorial pointer. StartAnimation first takes _countWave waves from the shared
 * pool when WaveActivity is on, then DownAndUp moves the object by LengthMove and back, restarting
 * after each pair of moves. After each first leg it can pulse the next wave in turn, and a
 * countdown set beforehand can end the loop with a fade and Destroy. Destroy returns the waves to
 * the pool and runs the destroy callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Pics.Controllers.Pool;
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers
{
    public class TutorialController : MonoBehaviour
    {
        public float Duration;
        public float LengthMove;

        public RectTransform RectTransformTutorial;

        #region SetupInspector
        public GameObject Wave;
        #endregion

        public CanvasGroup CanvasGroup;

        private bool _setPosition;
        private Vector3 _position;

        private Action _destroy;
        private Transform _parentForWave;

        private List<WaveController> _waveList;
        private int _currentWave;
        /// <summary>
        /// Sets both how many waves are made and the multiplier on their fade and scale time. Set
        /// it with SetCountWave before StartAnimation.
        /// </summary>
        private int _countWave = 1;

        /// <summary>
        /// Колдичество проигрываний анимации
        /// </summary>
        private int _countDown;

        /// <summary>
        /// Актив подсчета анимаци
        /// </summary>
        private bool _countDownActivity;

        private int _currentCountDown;

        private bool _update;
        private RectTransform _updateParent;

        public bool WaveActivity { get; set; }

        /// <summary>
        /// Установка трансформа для обновления позиции
        /// </summary>
        /// <param name="rectTransform">Транформ</param>
        public void SetUpdate(RectTransform rectTransform)
        {
            _updateParent = rectTransform;
            _update = true;
        }

        private void Update()
        {
            if (_update)
            {
                transform.position = new Vector3(_updateParent.position.x, transform.position.y, transform.position.z);
            }
        }

        private WaveController CreateWaveController()
        {
            var wave = UnitySingleton<PoolController>.Instance.WavePool.CreatePop();
            // Waves go under the wave parent when one is set, else under this object. This object
            // is then moved to the end of its sibling list.
            wave.transform.SetParent(_parentForWave != null ? _parentForWave : transform);
            wave.SetPosition(transform.position);
            wave.SetScale(Vector3.zero);
            // Places the wave 15 units left of and LengthMove + 100 above this object's position,
            // in the parent's local units, at zero scale.
            wave.SetLocalPosition(new Vector3(wave.transform.localPosition.x - 15f, wave.transform.localPosition.y + LengthMove + 100, wave.transform.localPosition.z));
            transform.SetAsLastSibling();
            return wave;
        }

        private void DownAndUp()
        {
            // With a set position, both legs target the fixed points _position.y ± LengthMove, so
            // the loop cannot drift. Otherwise each leg moves from the current local position. z
            // is forced to 0 either way.
            transform.DOLocalMove(_setPosition ? new Vector3(_position.x, _position.y + LengthMove, 0) : new Vector3(transform.localPosition.x, transform.localPosition.y + LengthMove, 0), Duration, false).SetEase(Ease.InOutQuad)
                .OnComplete(() =>
                {
                    if (_countDownActivity)
                    {
                        _currentCountDown++;
                        // With SetCountDown(2), the counter reaches 1 and then 2 on the first two
                        // first legs, and the loop goes on. At 3 it exceeds 2, so the object fades
                        // over Duration and Destroy runs. -1 never ends the loop.
                        if (_currentCountDown > _countDown && _countDown != -1)
                        {
                            CanvasGroup.DOFade(0f, Duration).OnComplete(Destroy);
                            return;
                        }
                    }

                    if (WaveActivity)
                    {
                        // Takes the current index, then advances it and wraps it. With three waves
                        // the order is 0, 1, 2, 0.
                        var current = _currentWave++;
                        if (_currentWave == _waveList.Count)
                        {
                            _currentWave = 0;
                        }
                        var duration = Duration;
                        _waveList[current].WaveDoFade(0f, duration * _countWave);
                        _waveList[current].WaveDoScale(Vector3.one, duration * _countWave, () =>
                        {
                            // Resets the wave to zero scale and full opacity after the pulse,
                            // ready for its next turn.
                            _waveList[current].SetScale(Vector3.zero);
                            _waveList[current].SetFade(1f);
                        });
                    }


                    transform.DOLocalMove(_setPosition ? new Vector3(_position.x, _position.y - LengthMove, 0) : new Vector3(transform.localPosition.x, transform.localPosition.y - LengthMove, 0), Duration, false).SetEase(Ease.InOutQuad).OnComplete(DownAndUp);
                });
        }

        public void SetCountDown(int count)
        {
            // Zero and other negative counts leave the countdown off.
            if (count > 0 || count == -1)
            {
                _countDownActivity = true;
                _countDown = count;
            }
        }

        public void SetEventDestroy(Action destroy)
        {
            _destroy = destroy;
        }

        public void SetParentWave(Transform parentTransform)
        {
            _parentForWave = parentTransform;
        }

        public void Destroy()
        {
            if (WaveActivity)
            {
                foreach (var waveController in _waveList)
                {
                    // _waveList is filled in StartAnimation only when WaveActivity is on.
                    UnitySingleton<PoolController>.Instance.WavePool.DeletePush(waveController);
                }
            }
            Destroy(gameObject);
            if (_destroy != null)
            {
                _destroy();
            }
        }

        public void SetPosition(Vector3 position)
        {
            _setPosition = true;
            _position = position;
            transform.localPosition = _position;
        }

        public void SetRotate(Vector3 rotate)
        {
            transform.Rotate(rotate);
        }

        public void SetCountWave(int countWave)
        {
            _countWave = countWave;
        }

        public void StartAnimationRotate(Vector3 start, Vector3 finish)
        {
            // Swings between the two rotations over Duration each. It restarts itself from each
            // completion, with no end condition.
            transform.DORotate(start, Duration).OnComplete(() =>
            {
                transform.DORotate(finish, Duration).OnComplete(() =>
                {
                    StartAnimationRotate(start,finish);
                });
            });
        }
        public void StartAnimation()
        {
            if (WaveActivity)
            {
                _waveList = new List<WaveController>();
                for (var i = 0; i < _countWave; i++)
                {
                    _waveList.Add(CreateWaveController());
                }
            }
            DownAndUp();
        }
    }
}
