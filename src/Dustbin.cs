/*
 * A singleton with one cleanup event. LevelCleanUp calls every subscriber, such as pooled bullets,
 * and does nothing when there are none.
 */
using GARDAVEL.Helper;
using System;

public class Dustbin : MonoSingleton<Dustbin>
{
    public event Action onLevelCleanup;

    public void LevelCleanUp() => onLevelCleanup?.Invoke();
}
