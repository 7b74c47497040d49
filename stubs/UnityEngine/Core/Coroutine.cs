// Stand-in for Unity's Coroutine: a handle on a running routine, and the runner that resumes routines each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        private readonly MonoBehaviour _owner;

        // Nested routines (a yielded IEnumerator) sit on top of the routine that yielded them.
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _waitFor;
        private double _resumeAt;
        private int _yieldFrame;
        private bool _done;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("StartCoroutine: routine is null");
            }
            if (!owner.gameObject.activeInHierarchy || owner.gameObject.IsAsset || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            running.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal void Stop()
        {
            _done = true;
        }

        /// <summary>Stops the routines run by owner, or by any behaviour on go.</summary>
        internal static void StopAll(GameObject go, MonoBehaviour owner)
        {
            foreach (var coroutine in running)
            {
                if (ReferenceEquals(coroutine._owner, owner) || ReferenceEquals(coroutine._owner.gameObject, go))
                {
                    coroutine._done = true;
                }
            }
        }

        /// <summary>Resumes every routine whose wait is over (after Update, as in Unity).</summary>
        internal static void ResumeAll()
        {
            foreach (var coroutine in running.ToArray())
            {
                if (!coroutine._done && coroutine.Ready())
                {
                    coroutine.Step();
                }
            }
            running.RemoveAll(c => c._done);
        }

        private bool Ready()
        {
            switch (_waitFor)
            {
                case Coroutine other:
                    return other._done;
                case WaitForSeconds _:
                    return Time.frame > _yieldFrame && Time.timeValue >= _resumeAt;
                case WaitForSecondsRealtime _:
                    return Time.frame > _yieldFrame && Time.unscaledTimeValue >= _resumeAt;
                default:
                    return Time.frame > _yieldFrame;
            }
        }

        /// <summary>Runs the routine on top of the stack to its next yield, going into and out of nested routines.</summary>
        private void Step()
        {
            while (!_done)
            {
                var top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    // As in Unity, a failing coroutine is logged and ended.
                    _done = true;
                    Debug.LogError(e);
                    return;
                }
                if (_done)
                {
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        _done = true;
                        return;
                    }
                    continue;
                }

                var yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }

                _waitFor = yielded;
                _yieldFrame = Time.frame;
                if (yielded is WaitForSeconds scaled)
                {
                    _resumeAt = Time.timeValue + scaled.seconds;
                }
                else if (yielded is WaitForSecondsRealtime realtime)
                {
                    _resumeAt = Time.unscaledTimeValue + realtime.seconds;
                }
                return;
            }
        }
    }
}
