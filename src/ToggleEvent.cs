/*
 * Declares a concrete UnityEvent subclass that passes one bool to each listener.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Serializable lets Unity store this event's listeners on a component and show them in the
/// Inspector.
/// </summary>
[System.Serializable]
public class ToggleEvent : UnityEvent<bool> { }
