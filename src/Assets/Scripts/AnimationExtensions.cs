/*
 * Extension methods that run time-based animations as coroutines on any MonoBehaviour, passing a
 * progress value t to a callback every frame. Each public method starts a private iterator on the
 * caller and returns the Coroutine, so the caller can stop it with StopCoroutine. Delayed variants
 * wait with WaitForSeconds and then yield the plain iterator, which Unity runs as a nested
 * coroutine. The Loop variants and tick never finish on their own and run until stopped.
 */
using UnityEngine;
using System.Collections;
using System;

public static class AnimationExtensions
{
    public static Coroutine animateT(this MonoBehaviour o, float duration, Action<float> changeCB, Action doneCB = null)
    {
        return o.StartCoroutine(animateTInner(duration, changeCB, doneCB));
    }

    private static IEnumerator animateTInner(float duration, Action<float> changeCB, Action doneCB)
    {
        float t = 0;
        // changeCB(0) fires on the starting frame before any wait. Each frame t grows by
        // deltaTime/duration, e.g. 0.5 s at 60 fps adds about 0.033, so about 30 frames.
        // Time.deltaTime is scaled, so with timeScale 0 the loop stalls.
        while (t < 1)
        {
            changeCB (t);
            yield return null;
            t += Time.deltaTime / duration;
        }

        // The last step can overshoot 1, so the final value is set to exactly 1 before doneCB.
        changeCB (1);

        if (doneCB != null)
        {
            doneCB ();
        }

        yield break;
    }

    public static Coroutine delay (this MonoBehaviour o, float seconds, Action doneCB) {
        return o.StartCoroutine (delayInner (seconds, doneCB));
    }

    private static IEnumerator delayInner (float seconds, Action doneCB) {
        yield return new WaitForSeconds (seconds);
        if (doneCB != null) {
            doneCB ();
        }
    }

    public static Coroutine animateTDelayed(this MonoBehaviour o, float delay, float duration, Action<float> changeCB, Action doneCB = null)
    {
        return o.StartCoroutine(animateTDelayedInner(delay, duration, changeCB, doneCB));
    }

    private static IEnumerator animateTDelayedInner(float delay, float duration, Action<float> changeCB, Action doneCB)
    {
        yield return new WaitForSeconds(delay);
        // Yielding the iterator runs it nested, so doneCB fires after delay plus duration.
        yield return animateTInner(duration, changeCB, doneCB);
    }

    public static Coroutine animateTLoop(this MonoBehaviour o, float period, Action<float> changeCB, Action doneCB = null)
    {
        return o.StartCoroutine(animateTLoopInner(period, changeCB, doneCB));
    }

    /// <summary>
    /// doneCB runs at the end of every cycle, once per period, not once overall.
    /// </summary>
    private static IEnumerator animateTLoopInner(float period, Action<float> changeCB, Action doneCB)
    {
        while (true)
        {
            float t = 0;
            while (t < 1)
            {
                changeCB (t);
                yield return null;
                t += Time.deltaTime / period;
            }

			changeCB (1);

			if (doneCB != null)
			{
				doneCB ();
			}

			// Puts the closing 1 and the next cycle's 0 on separate frames.
			yield return null;
        }
    }

    public static Coroutine animateTLoopDelayed(this MonoBehaviour o, float delay, float duration, Action<float> changeCB)
    {
        return o.StartCoroutine(animateTLoopDelayedInner(delay, duration, changeCB, null));
    }

    private static IEnumerator animateTLoopDelayedInner(float delay, float duration, Action<float> changeCB, Action doneCB = null)
    {
        yield return new WaitForSeconds(delay);
        yield return animateTLoopInner(duration, changeCB, doneCB);
    }

    public static Coroutine animateTPingPong(this MonoBehaviour o, float period, Action<float, bool> changeCB)
    {
        // The period is halved so rising and falling each take half, e.g. period 2 gives 1 s each
        // way.
        return o.StartCoroutine(animateTPingPongInner(period/2, changeCB));
    }

    private static IEnumerator animateTPingPongInner(float period, Action<float, bool> changeCB)
    {
        {
            float t = 0;
            while (t < 1)
            {
                // The bool is true while t rises and false while it falls.
                changeCB (t, true);
                yield return null;
                t += Time.deltaTime / period;
            }
        }

        // The rising half never sends exactly 1, so the peak value seen can be just below 1.
        yield return null;

        {
            float t = 1;
            while (t > 0)
            {
                changeCB (t, false);
                yield return null;
                t -= Time.deltaTime / period;
            }
        }
        // Ends exactly at 0, because the last step can go below zero.
        changeCB (0, false);

		yield return null;
    }

    public static Coroutine animateTLoopPingPong(this MonoBehaviour o, float period, Action<float, bool> changeCB)
    {
        return o.StartCoroutine(animateTLoopPingPongInner(period/2, changeCB));
    }

    private static IEnumerator animateTLoopPingPongInner(float period, Action<float, bool> changeCB)
    {
		while (true)
		{
			{
				float t = 0;
				while (t < 1)
				{
					changeCB (t, true);
					yield return null;
					t += Time.deltaTime / period;
				}
			}

			yield return null;

			{
				float t = 1;
				while (t > 0)
				{
					changeCB (t, false);
					yield return null;
					t -= Time.deltaTime / period;
				}
			}

			yield return null;
		}
    }

    public static Coroutine animateTLoopPingPongDelayed(this MonoBehaviour o, float delay, float duration, Action<float, bool> changeCB)
    {
        // duration is not halved here, so each half lasts the full duration, unlike
        // animateTLoopPingPong.
        return o.StartCoroutine(animateTLoopPingPongDelayedInner(delay, duration, changeCB));
    }

    private static IEnumerator animateTLoopPingPongDelayedInner(float delay, float duration, Action<float, bool> changeCB)
    {
        yield return new WaitForSeconds(delay);
        yield return animateTLoopPingPongInner(duration, changeCB);
    }

    public static Coroutine tick (this MonoBehaviour o, float period, Action cb)
    {
        return o.StartCoroutine(tickInner(period, cb));
    }

    private static IEnumerator tickInner(float period, Action changeCB)
    {
        // The first callback comes after one full period, not at once.
        while (true)
        {
            yield return new WaitForSeconds(period);
            changeCB();
        }
    }
}
