// Stand-in for UnityEngine.AnimationCurve and Keyframe: a curve of keys with tangents, evaluated as Unity does
// (cubic Hermite between keys, clamped outside them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public int tangentMode;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; tangentMode = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0; }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> _keys = new List<Keyframe>();
        public WrapMode preWrapMode = WrapMode.ClampForever, postWrapMode = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys) { if (keys != null) foreach (Keyframe k in keys) AddKey(k); }
        public AnimationCurve() { }

        public Keyframe[] keys { get { return _keys.ToArray(); } set { _keys.Clear(); if (value != null) foreach (Keyframe k in value) AddKey(k); } }
        public int length { get { return _keys.Count; } }
        public Keyframe this[int index] { get { return _keys[index]; } }

        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < _keys.Count && _keys[i].time < key.time) i++;
            if (i < _keys.Count && _keys[i].time == key.time) return -1;
            _keys.Insert(i, key);
            return i;
        }
        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        /// <summary>
        /// When another key already sits at key.time, this drops the moved key and returns -1;
        /// Unity keeps the key at the old key's time instead.
        /// </summary>
        public int MoveKey(int index, Keyframe key) { _keys.RemoveAt(index); return AddKey(key); }
        public void RemoveKey(int index) { _keys.RemoveAt(index); }

        /// <summary>The curve's value at the time: Hermite interpolation between the two keys around it.</summary>
        public float Evaluate(float time)
        {
            int n = _keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return _keys[0].value;
            Keyframe first = _keys[0], last = _keys[n - 1];
            float span = last.time - first.time;
            if (time < first.time || time > last.time)
            {
                WrapMode mode = time < first.time ? preWrapMode : postWrapMode;
                if (mode == WrapMode.Loop && span > 0) time = first.time + Mathf.Repeat(time - first.time, span);
                else if (mode == WrapMode.PingPong && span > 0) time = first.time + Mathf.PingPong(time - first.time, span);
                else return time < first.time ? first.value : last.value;
            }
            int i = 1;
            while (i < n - 1 && _keys[i].time < time) i++;
            Keyframe a = _keys[i - 1], b = _keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            float t = (time - a.time) / dt;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value; // stepped
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2 * t3 - 3 * t2 + 1, h10 = t3 - 2 * t2 + t, h01 = -2 * t3 + 3 * t2, h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        /// <summary>
        /// Does nothing here; Unity recomputes the in and out tangents of the key at index, using
        /// weight.
        /// </summary>
        public void SmoothTangents(int index, float weight) { }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
