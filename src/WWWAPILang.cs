/*
 * One member, getLocalizationData, with value 0 and thus the default.
 */
using UnityEngine;

public enum WWWAPILang {
    getLocalizationData
}
