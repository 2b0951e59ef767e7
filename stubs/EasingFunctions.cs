/*
 * Stand-in for the easing library that ScriptedAnimation uses: a curve by name, as a function
 * of (start, end, value) where value runs from 0 to 1.
 */
using System;

public static class EasingFunctions
{
    public enum Ease
    {
        Linear,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad
    }

    public delegate float Function(float start, float end, float value);

    public static Function GetEasingFunction(Ease ease)
    {
        switch (ease)
        {
            case Ease.Linear:
                return (start, end, value) => start + (end - start) * value;
            case Ease.EaseInQuad:
                return (start, end, value) => start + (end - start) * value * value;
            case Ease.EaseOutQuad:
                return (start, end, value) => start + (end - start) * value * (2 - value);
            case Ease.EaseInOutQuad:
                return (start, end, value) => start + (end - start) * (value < 0.5f ? 2 * value * value : 1 - 2 * (1 - value) * (1 - value));
            default:
                throw new ArgumentOutOfRangeException(nameof(ease));
        }
    }
}
