/*
 * Four ordered members numbered 0 to 3; declaration order sets their values.
 */
using UnityEngine;

public enum BonusType {
    Common,
    Normal,
    Rare,
    Extraordinary
}
