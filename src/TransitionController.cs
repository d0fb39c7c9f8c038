using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A full-screen fade (CanvasGroup on the same object): fades in, calls onMiddle, fades out, calls
/// onEnd.
/// </summary>
public class TransitionController : MonoBehaviour
{
    public float duration = 0.6f;

    public void StartTransition(Action onMiddle, Action onEnd)
    {
        StartCoroutine(Transition(onMiddle, onEnd));
    }

    IEnumerator Transition(Action onMiddle, Action onEnd)
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        float half = duration / 2;
        for (float t = 0; t < half; t += Time.deltaTime)
        {
            group.alpha = t / half;
            yield return null;
        }
        group.alpha = 1;
        onMiddle();
        for (float t = 0; t < half; t += Time.deltaTime)
        {
            group.alpha = 1 - t / half;
            yield return null;
        }
        group.alpha = 0;
        onEnd();
    }
}
