/*
 * UnityEvent subtype whose listeners receive one int argument when invoked.
 */
using UnityEngine.Events;

public class LevelCompleteEvent : UnityEvent<int>
{
}
