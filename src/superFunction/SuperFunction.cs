/*
 * Keeps listeners per game object and event name, and calls them on dispatch. Add files each
 * callback under its target and name with a fresh id. Each DispatchEvent overload copies out the
 * listeners stored with the delegate type it invokes, then calls them in insertion order.
 * Destroyed targets are purged when a later Add scans the table or a dispatch reaches them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace superFunction
{
    /// <summary>
    /// The game's event bus: listeners are kept by target game object and event name, and a
    /// dispatch on one object and name calls, in the order they were added, the listeners there
    /// whose callback takes the dispatched arguments. Every callback first gets the id that
    /// AddEventListener returned. Listeners of a destroyed object are dropped.
    /// </summary>
    public class SuperFunction : SingletonBase<SuperFunction>
    {
        /// <summary>
        /// In every callback kind the first parameter is the listener's id; the V kinds take their
        /// first value by ref so listeners can hand a changed value back to the dispatcher.
        /// </summary>
        public delegate void SuperFunctionCallBack0(int _index);
        public delegate void SuperFunctionCallBack1<T1>(int _index, T1 t1);
        public delegate void SuperFunctionCallBackV0<T>(int _index, ref T t);
        public delegate void SuperFunctionCallBackV1<T, T1>(int _index, ref T t, T1 t1);
        public delegate void SuperFunctionCallBackV2<T, T1, T2>(int _index, ref T t, T1 t1, T2 t2);

        /// <summary>
        /// The delegate type a listener was added with decides which DispatchEvent overload reaches
        /// it.
        /// </summary>
        private class Unit
        {
            public int index;
            public Delegate callBack;
        }

        public static SuperFunction Instance
        {
            get { return GetInstance(); }
        }

        // Keyed by reference: a destroyed object equals null (and every other destroyed object).
        private readonly Dictionary<GameObject, Dictionary<string, List<Unit>>> dic =
            new Dictionary<GameObject, Dictionary<string, List<Unit>>>(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// Last id handed out; the pre-increment in Add makes the first id 1, and each Add takes
        /// the next, so no two listeners share one.
        /// </summary>
        private int nextIndex;

        public int AddEventListener(GameObject _target, string _eventName, SuperFunctionCallBack0 _callBack)
        {
            return Add(_target, _eventName, _callBack);
        }

        public int AddEventListener<T1>(GameObject _target, string _eventName, SuperFunctionCallBack1<T1> _callBack)
        {
            return Add(_target, _eventName, _callBack);
        }

        public int AddEventListener<T>(GameObject _target, string _eventName, SuperFunctionCallBackV0<T> _callBack)
        {
            return Add(_target, _eventName, _callBack);
        }

        public int AddEventListener<T, T1>(GameObject _target, string _eventName, SuperFunctionCallBackV1<T, T1> _callBack)
        {
            return Add(_target, _eventName, _callBack);
        }

        public int AddEventListener<T, T1, T2>(GameObject _target, string _eventName, SuperFunctionCallBackV2<T, T1, T2> _callBack)
        {
            return Add(_target, _eventName, _callBack);
        }

        private int Add(GameObject _target, string _eventName, Delegate _callBack)
        {
            // This uses Unity's null check, so a destroyed object throws here as well as a null
            // reference.
            if (_target == null)
            {
                throw new ArgumentException("SuperFunction: no target object for " + _eventName);
            }
            // Every add scans all targets, so listeners of objects destroyed without ever being
            // dispatched to do not pile up.
            DropDestroyedTargets();
            Dictionary<string, List<Unit>> events;
            if (!dic.TryGetValue(_target, out events))
            {
                events = new Dictionary<string, List<Unit>>();
                dic.Add(_target, events);
            }
            List<Unit> list;
            if (!events.TryGetValue(_eventName, out list))
            {
                list = new List<Unit>();
                events.Add(_eventName, list);
            }
            Unit unit = new Unit { index = ++nextIndex, callBack = _callBack };
            list.Add(unit);
            return unit.index;
        }

        /// <summary>
        /// Removes every listener of that event on that object.
        /// </summary>
        public void RemoveEventListener(GameObject _target, string _eventName)
        {
            Dictionary<string, List<Unit>> events;
            // The reference check comes first because a null key makes TryGetValue throw. The
            // whole list for the name goes, so one listener cannot be taken off alone by its id
            // here. The target's entry is dropped once its last event is gone.
            if (!ReferenceEquals(_target, null) && dic.TryGetValue(_target, out events) && events.Remove(_eventName) && events.Count == 0)
            {
                dic.Remove(_target);
            }
        }

        /// <summary>
        /// True when at least one listener of the exact matching callback kind was called; false
        /// for no target, a destroyed target, an unknown event or only listeners of other kinds.
        /// </summary>
        public bool DispatchEvent(GameObject _target, string _eventName)
        {
            List<KeyValuePair<int, SuperFunctionCallBack0>> calls = Listeners<SuperFunctionCallBack0>(_target, _eventName);
            foreach (var call in calls)
            {
                call.Value(call.Key);
            }
            return calls.Count > 0;
        }

        public bool DispatchEvent<T1>(GameObject _target, string _eventName, T1 t1)
        {
            // Type arguments must match exactly: a listener added as SuperFunctionCallBack1<int>
            // is not called by DispatchEvent<long>, though the value would convert.
            List<KeyValuePair<int, SuperFunctionCallBack1<T1>>> calls = Listeners<SuperFunctionCallBack1<T1>>(_target, _eventName);
            foreach (var call in calls)
            {
                call.Value(call.Key, t1);
            }
            return calls.Count > 0;
        }

        /// <summary>
        /// The listeners may change t; each sees the value the one before it left.
        /// </summary>
        public bool DispatchEvent<T>(GameObject _target, string _eventName, ref T t)
        {
            List<KeyValuePair<int, SuperFunctionCallBackV0<T>>> calls = Listeners<SuperFunctionCallBackV0<T>>(_target, _eventName);
            foreach (var call in calls)
            {
                call.Value(call.Key, ref t);
            }
            return calls.Count > 0;
        }

        public bool DispatchEvent<T, T1>(GameObject _target, string _eventName, ref T t, T1 t1)
        {
            List<KeyValuePair<int, SuperFunctionCallBackV1<T, T1>>> calls = Listeners<SuperFunctionCallBackV1<T, T1>>(_target, _eventName);
            foreach (var call in calls)
            {
                call.Value(call.Key, ref t, t1);
            }
            return calls.Count > 0;
        }

        public bool DispatchEvent<T, T1, T2>(GameObject _target, string _eventName, ref T t, T1 t1, T2 t2)
        {
            List<KeyValuePair<int, SuperFunctionCallBackV2<T, T1, T2>>> calls = Listeners<SuperFunctionCallBackV2<T, T1, T2>>(_target, _eventName);
            foreach (var call in calls)
            {
                call.Value(call.Key, ref t, t1, t2);
            }
            return calls.Count > 0;
        }

        /// <summary>
        /// A copy of the listeners of that kind, so listeners may add or remove listeners while
        /// they are called.
        /// </summary>
        private List<KeyValuePair<int, D>> Listeners<D>(GameObject _target, string _eventName) where D : Delegate
        {
            List<KeyValuePair<int, D>> result = new List<KeyValuePair<int, D>>();
            // A null reference cannot be a dictionary key, so it gets no listeners without a
            // lookup.
            if (ReferenceEquals(_target, null))
            {
                return result;
            }
            // Unity's check: a destroyed object still held by reference loses all its listeners
            // here and gets none.
            if (_target == null)
            {
                dic.Remove(_target);
                return result;
            }
            Dictionary<string, List<Unit>> events;
            List<Unit> list;
            if (dic.TryGetValue(_target, out events) && events.TryGetValue(_eventName, out list))
            {
                foreach (Unit unit in list)
                {
                    // The as cast keeps only listeners added with exactly D; the others stay
                    // stored for their own dispatch.
                    D callBack = unit.callBack as D;
                    if (callBack != null)
                    {
                        result.Add(new KeyValuePair<int, D>(unit.index, callBack));
                    }
                }
            }
            return result;
        }

        private void DropDestroyedTargets()
        {
            // Removals wait until the key scan ends, since a Dictionary cannot change while its
            // keys are enumerated.
            List<GameObject> gone = null;
            foreach (GameObject target in dic.Keys)
            {
                if (target == null)
                {
                    (gone ?? (gone = new List<GameObject>())).Add(target);
                }
            }
            if (gone != null)
            {
                foreach (GameObject target in gone)
                {
                    dic.Remove(target);
                }
            }
        }
    }
}
