// Small replacement for Thread Ninja (CielaSpike): StartCoroutineAsync runs the routine as an ordinary coroutine of
// the behaviour; yielding Ninja.JumpToUnity or Ninja.JumpBack goes straight on (everything runs on the main thread).
using System.Collections;
using UnityEngine;

namespace CielaSpike
{
    public static class Ninja
    {
        public static readonly object JumpToUnity = new object();
        public static readonly object JumpBack = new object();
    }

    public static class ThreadNinjaMonoBehaviourExtensions
    {
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
        {
            return behaviour.StartCoroutine(skipJumps(routine));
        }

        private static IEnumerator skipJumps(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
                // The jump markers are dropped here, where Thread Ninja would switch threads.
                if (routine.Current != Ninja.JumpToUnity && routine.Current != Ninja.JumpBack)
                {
                    yield return routine.Current;
                }
            }
        }
    }
}
