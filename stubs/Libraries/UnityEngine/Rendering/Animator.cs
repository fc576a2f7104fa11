// Stand-in for Unity's Animator (UnityEngine): keeps the parameters the game sets so it can read them back,
// and a current state whose normalized time runs with the game time (one second a loop, times speed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime, m_Length, m_Speed;

        public float normalizedTime => m_NormalizedTime;
        public float length => m_Length;
        public float speed => m_Speed;
        public int shortNameHash => Animator.StringToHash(m_Name);
        public bool IsName(string name) => name == m_Name;
    }

    public class Animator : Behaviour
    {
        // Seconds of one pass of a state: the stand-in has no clips, so every state lasts this long.
        public const float StateLength = 1f;

        public float speed = 1f;
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] string m_State = "";
        [NonSerialized] float m_StateTime;   // seconds played in the current state, speed applied

        public static int StringToHash(string name)
        {
            // Stable across runs (string.GetHashCode is randomized).
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name ?? "") h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            m_State = stateName ?? "";
            m_StateTime = normalizedTime * StateLength;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = m_StateTime / StateLength, m_Length = StateLength, m_Speed = speed };

        // A re-enabled object starts its state over, as Unity.
        void OnEnable() { m_StateTime = 0f; }
        void Update() { m_StateTime += Time.deltaTime * speed; }
    }
}
