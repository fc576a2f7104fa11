/*
 * Contract exposing two settable integers, a settable integer list and a name getter.
 */
using System.Collections.Generic;

public interface IMusicPattern
{
    int subdivision
    {
        get;
        set;
    }

    int steps
    {
        get;
        set;
    }

    List<int> mesure
    {
        get;
        set;
    }

    string GetName();
}
