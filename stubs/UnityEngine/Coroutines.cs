// Plain stand-in for the Unity engine's coroutines: YieldInstruction, WaitForSeconds, Coroutine, and their
// scheduler (part of the stand-in's frame runner). A coroutine waits a frame on null, scaled seconds on
// WaitForSeconds, the end of another coroutine on a Coroutine, a finished request on a WWW, and runs a
// yielded IEnumerator nested in itself. It stops with its object.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        internal int yieldFrame;
        internal double until;      // WaitForSeconds
        internal Coroutine waitFor; // nested coroutine
        internal WWW www;
        internal Coroutine() { }
    }

    public static partial class Engine
    {
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invoke> invokes = new List<Invoke>();

        internal class Invoke
        {
            public MonoBehaviour owner;
            public string method;
            public double next;
            public float rate;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.destroyed || !owner.gameObject.m_active || owner.gameObject.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) co.done = true;
        }

        /// <summary>Runs the coroutine to its next wait.</summary>
        static void Resume(Coroutine co)
        {
            co.until = 0;
            co.waitFor = null;
            co.www = null;
            while (!co.done)
            {
                if (co.owner.destroyed) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                Coroutine nested = y as Coroutine;
                if (nested != null && nested.done) continue;
                co.yieldFrame = frameCount;
                if (nested != null) { co.waitFor = nested; nested.waiters.Add(co); }
                else if (y is WaitForSeconds) co.until = timeD + ((WaitForSeconds)y).seconds;
                else co.www = y as WWW;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine w in co.waiters.ToArray())
                if (!w.done && w.waitFor == co) Resume(w);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.waitFor != null || co.yieldFrame >= frameCount) continue;
                if (co.owner.destroyed || !co.owner.gameObject.m_active) { co.done = true; continue; }
                if (co.until > timeD + 1e-9) continue;
                if (co.www != null) co.www.Wait();
                Resume(co);
            }
            foreach (Invoke inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (inv.next > timeD + 1e-9) continue;
                if (inv.rate > 0) inv.next += inv.rate; else invokes.Remove(inv);
                Send(inv.owner, inv.method, null);
            }
        }
    }
}
