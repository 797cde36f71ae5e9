// Part of the engine stand-in's own frame runner: the trigger messages. Each frame, for every enabled
// trigger collider and every other enabled collider, both on active scene objects, whose world boxes
// overlap now and did not last frame, OnTriggerEnter(Collider other) (or OnTriggerEnter()) goes to the
// scripts of both objects, disabled scripts too, as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Engine
    {
        static HashSet<long> touching = new HashSet<long>();

        static void Triggers()
        {
            List<Collider> live = new List<Collider>();
            foreach (GameObject go in SceneObjects())
                if (go.m_active)
                    foreach (Component c in go.components)
                        if (c is Collider && !c.destroyed && ((Collider)c).enabled) live.Add((Collider)c);
            HashSet<long> now = new HashSet<long>();
            foreach (Collider trigger in live)
            {
                if (!trigger.isTrigger) continue;
                foreach (Collider other in live)
                {
                    if (other == trigger || !Overlap(trigger.bounds, other.bounds)) continue;
                    long key = trigger.id < other.id ? ((long)trigger.id << 32) | (uint)other.id : ((long)other.id << 32) | (uint)trigger.id;
                    if (!now.Add(key) || touching.Contains(key)) continue;
                    SendTrigger(trigger.gameObject, other);
                    SendTrigger(other.gameObject, trigger);
                }
            }
            touching = now;
        }

        static void SendTrigger(GameObject go, Collider other)
        {
            if (go.destroyed || !go.m_active) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && mb.awoken && !mb.pendingWake) Send(mb, "OnTriggerEnter", other);
            }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }
    }
}
