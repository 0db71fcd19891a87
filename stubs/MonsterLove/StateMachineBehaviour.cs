// Stand-in for the MonsterLove StateMachine plug-in: a MonoBehaviour whose states are the values of an enum, with
// the methods <state>_Enter(object userData), <state>_Update() and <state>_Exit(object userData) found by name.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachineBehaviour : MonoBehaviour
    {
        class StateMethods
        {
            public System.Action<object> enter, exit;
            public System.Action update;
        }

        Dictionary<System.Enum, StateMethods> states;
        System.Enum currentState;
        bool paused;

        /// <summary>Looks up the state methods of every value of T on this class.</summary>
        public void Initialize<T>() where T : struct, System.Enum
        {
            states = new Dictionary<System.Enum, StateMethods>();
            foreach (System.Enum state in System.Enum.GetValues(typeof(T)))
            {
                states[state] = new StateMethods
                {
                    enter = (System.Action<object>)Find(state + "_Enter", typeof(System.Action<object>)),
                    exit = (System.Action<object>)Find(state + "_Exit", typeof(System.Action<object>)),
                    update = (System.Action)Find(state + "_Update", typeof(System.Action)),
                };
            }
        }

        System.Delegate Find(string name, System.Type type)
        {
            MethodInfo m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m == null ? null : m.CreateDelegate(type, this);
        }

        public void ChangeState(System.Enum newState) => ChangeState(newState, null);

        /// <summary>Exits the current state and enters the new one; a change made inside Enter stands.</summary>
        public void ChangeState(System.Enum newState, object userData)
        {
            StateMethods next = states[newState];
            if (currentState != null && states[currentState].exit != null) states[currentState].exit(userData);
            currentState = newState;
            if (next.enter != null) next.enter(userData);
        }

        public System.Enum GetState() => currentState;

        /// <summary>While paused, Update calls no state; ChangeState still works.</summary>
        public void PauseStateMachine(bool pause) => paused = pause;

        void Update()
        {
            if (!paused && currentState != null && states[currentState].update != null) states[currentState].update();
        }
    }
}
