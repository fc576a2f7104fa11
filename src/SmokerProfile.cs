/*
 * Four members numbered 0 to 3 in declaration order, NO_DEPENDENCY first.
 */
using UnityEngine;

public enum SmokerProfile
{
    NO_DEPENDENCY,
    LOW_DEPENDENCY,
    MEDIUM_DEPENDENCY,
    HIGH_DEPENDENCY
}
