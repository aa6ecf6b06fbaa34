/*
 * Generic object pool: inactive items wait on a stack. Pop reuses the top item, or instantiates a
 * new prefab copy when the stack is empty, and then activates it. Push deactivates an item and
 * stacks it. Subclasses decide how an item is reparented and shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pics.Controllers.Pool
{
    public abstract class BasePool<T>

    {
        private readonly GameObject _prefab;
        private readonly Stack<T> _stack;
        protected RectTransform RectTransform;

        public abstract void SetParrent(T item);

        protected abstract void SetActive(T item, bool active);

        protected BasePool(GameObject prefab, RectTransform parent, int defaultCount)
        {
            _stack = new Stack<T>();
            _prefab = prefab;
            // This is assigned before the pre-creation loop because subclass SetParrent reads
            // RectTransform while Create runs.
            RectTransform = parent;
            for (var i = 0; i < defaultCount; i++)
            {
                Push(Create());
            }
        }

        private T Create()
        {
            var instance = UnityEngine.Object.Instantiate(_prefab);
            if (instance == null) throw new ArgumentNullException("gamePrefab");

            var item = instance.GetComponentInChildren<T>();
            SetParrent(item);
            return item;
        }

        protected T Pop()
        {
            var instance = _stack.Count > 0 ? _stack.Pop() : Create();
            SetActive(instance, true);

            return instance;
        }

        protected void Push(T item)
        {
            SetActive(item, false);
            _stack.Push(item);
        }
    }
}
