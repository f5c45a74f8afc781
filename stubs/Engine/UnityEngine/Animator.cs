// Stands in for UnityEngine.Animator: keeps the last state played and the parameters set; nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>The state given to the last Play call (null before any).</summary>
        public string CurrentState { get; private set; }

        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public bool isPlaying { get; private set; }

        public void Play(string stateName)
        {
            CurrentState = stateName;
            isPlaying = true;
        }

        public void StopPlayback() { isPlaying = false; }

        public void SetBool(string name, bool value) { Parameters[name] = value; }
        public void SetInteger(string name, int value) { Parameters[name] = value; }
        public void SetFloat(string name, float value) { Parameters[name] = value; }
        public void SetTrigger(string name) { Parameters[name] = true; }
    }
}
