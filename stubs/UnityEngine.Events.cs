// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent / UnityEvent<T0>,
// the events that Button.onClick and Toggle.onValueChanged raise. Listeners are kept in a list and
// called in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}
