/*
 * Two members: getLastChangedTimestamp is 0, getData is 1.
 */
using UnityEngine;

public enum WWWAPIData {
    getLastChangedTimestamp,
    getData
}
