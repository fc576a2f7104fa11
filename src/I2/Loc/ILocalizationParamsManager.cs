/*
 * Contract with one lookup that maps a parameter name string to a string.
 */
using UnityEngine;

namespace I2.Loc
{
    public interface ILocalizationParamsManager
    {
        string GetParameterValue(string Param);
    }
}
