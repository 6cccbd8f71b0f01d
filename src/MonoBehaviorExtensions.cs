/*
 * Runs an action once after a delay measured in scaled game time. It uses a coroutine on the given
 * component, which stops, and skips the action, if that object is deactivated or destroyed first.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviorExtensions 
{
    public static void InvokeAction(this MonoBehaviour monoBehaviour, float time, Action action)
    {
        monoBehaviour.StartCoroutine(InvokeAction(time, action));
    }

    private static IEnumerator InvokeAction(float time, Action action)
    {
        yield return new WaitForSeconds(time);
        action();
    }
}
