/*
 * Three members numbered 0 to 2; UNCHANGED is the zero default.
 */
using UnityEngine;

public enum SInterlocuteur
{
    UNCHANGED,
    A,
    B
}
