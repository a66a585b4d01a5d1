// Stand-in for the Unity engine API: Animator and AnimatorStateInfo. The states stand for the
// animator controller asset and come from the host through AddState: a trigger set, or a bool
// turned true, enters the state tied to that parameter at 0. Each frame of an enabled animator
// on an active object its normalizedTime grows by deltaTime / seconds; the frame after it
// reaches 1 it goes back to "Default", which grows the same way over 1 s and loops on.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private const string DefaultState = "Default";

        private readonly Dictionary<string, string> stateOfParameter = new Dictionary<string, string>();
        private readonly Dictionary<string, float> secondsOfState = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private string state = DefaultState;
        private float normalizedTime;
        private int enteredFrame = -1;

        /// <summary>Host only: ties a state lasting the given seconds to a trigger or bool parameter.</summary>
        public void AddState(string state, string parameter, float seconds)
        {
            stateOfParameter[parameter] = state;
            secondsOfState[state] = seconds;
        }

        public void SetTrigger(string name)
        {
            string target;
            if (stateOfParameter.TryGetValue(name, out target))
            {
                Enter(target, 0f);
            }
        }

        public void SetBool(string name, bool value)
        {
            if (value && !GetBool(name))
            {
                SetTrigger(name);
            }
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Enter(stateName, normalizedTime);
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state, normalizedTime);
        }

        private void Enter(string stateName, float time)
        {
            state = stateName;
            normalizedTime = time;
            enteredFrame = Time.frameCount;
        }

        /// <summary>Run by the host once a frame, after the scripts' Updates.</summary>
        internal void Tick()
        {
            if (!enabled || !gameObject.activeInHierarchy || enteredFrame == Time.frameCount)
            {
                return;
            }
            if (state != DefaultState && normalizedTime >= 1f)
            {
                Enter(DefaultState, 0f);
                return;
            }
            float seconds;
            if (!secondsOfState.TryGetValue(state, out seconds))
            {
                seconds = 1f;
            }
            normalizedTime += Time.deltaTime / seconds;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        public readonly float normalizedTime;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
        }

        public bool IsName(string name)
        {
            return stateName == name;
        }
    }
}
