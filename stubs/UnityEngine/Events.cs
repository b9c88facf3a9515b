// A plain stand-in for Unity's events: the host adds listeners in code, as the inspector would.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action listeners;

        public void AddListener(Action call)
        {
            listeners += call;
        }

        public void Invoke()
        {
            if (listeners != null) listeners();
        }
    }
}
