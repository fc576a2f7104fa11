/*
 * Two members: ERROR is 0 and the default, SUCCESS is 1.
 */
using UnityEngine;

public enum WWWResponseType {
    ERROR,
    SUCCESS
}
