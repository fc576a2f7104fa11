using System;

namespace UnityEngine
{
    /// <summary>
    /// Enum Ease Name.
    /// </summary>
    public enum EaseName { In, Out, InOut}

    /// <summary>
    /// Enum Easing Type.
    /// </summary>
    public enum EasingType { Step, Linear, Sine, Quadratic, Cubic, Quartic, Quintic }
}
