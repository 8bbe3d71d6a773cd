using System;
using System.Collections.Generic;
using UnityEngine;

namespace superTween
{
    /// <summary>
    /// Calls run later on the frame loop: DelayCall after a time (never in the frame it was asked
    /// in), NextFrameCall in the next frame; Remove cancels a delayed call by its id. A hidden,
    /// lasting game object runs them in its Update; a new one is made if it was destroyed, and the
    /// calls of the old one go with it.
    /// </summary>
    public class SuperTween : SingletonBase<SuperTween>
    {
        private class Call
        {
            public int index;
            public int frame;
            public float time;
            public Action callBack;
        }

        public static SuperTween Instance
        {
            get { return GetInstance(); }
        }

        private readonly List<Call> calls = new List<Call>();
        private SuperTweenScript script;
        private int nextIndex;

        public int DelayCall(float _time, Action _callBack)
        {
            return Add(_time, _callBack);
        }

        public void NextFrameCall(Action _callBack)
        {
            Add(0f, _callBack);
        }

        public void Remove(int _index)
        {
            calls.RemoveAll(call => call.index == _index);
        }

        private int Add(float _time, Action _callBack)
        {
            if (script == null)
            {
                calls.Clear();
                GameObject go = new GameObject("SuperTween");
                UnityEngine.Object.DontDestroyOnLoad(go);
                script = go.AddComponent<SuperTweenScript>();
            }
            Call call = new Call { index = ++nextIndex, frame = Time.frameCount, time = Time.time + _time, callBack = _callBack };
            calls.Add(call);
            return call.index;
        }

        /// <summary>
        /// Runs the calls that are due, in the order they were asked for. A call asked for while
        /// they run waits at least for the next frame.
        /// </summary>
        internal void Update()
        {
            List<Call> due = calls.FindAll(call => call.frame < Time.frameCount && call.time <= Time.time);
            foreach (Call call in due)
            {
                if (!calls.Remove(call))
                {
                    continue;
                }
                try
                {
                    call.callBack();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    internal class SuperTweenScript : MonoBehaviour
    {
        void Update()
        {
            SuperTween.Instance.Update();
        }
    }
}
