/*
 * Six members numbered 0 to 5 in declaration order, EASIEST lowest.
 */
using UnityEngine;

public enum MusicPatternCategoryName
{
    EASIEST,
    EASY,
    MEDIUM,
    HARD,
    HARDEST,
    HELL
}
