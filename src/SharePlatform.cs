/*
 * Three members numbered 0 to 2; NONE is the zero default.
 */
using UnityEngine;

public enum SharePlatform
{
    NONE,
    FACEBOOK,
    TWITTER
}
