/*
 * Three members numbered 0 to 2; the trailing comma adds no member.
 */
using UnityEngine;

public enum UIFormElementType
{
    Input,
    Label,
    Checkbox,
}
