/*
 * Declares a parameterless void delegate type and a three-value enum, neither holding behavior.
 */
using UnityEngine;

public delegate void CompleteEvent();

public enum InterstitialFrom { levelFinish, wakeup, reset }
