/*
 * On Start this component runs a coroutine that builds a form carrying a getMagasins function
 * field. The selected id can be read anywhere but set only here.
 */
using System.Collections;
using UnityEngine;

public class GetMagasins : MonoBehaviour {

    public string idMagasinSelected { get; private set; }

    void Start () {
        StartCoroutine(GetMagasinsList());
    }

    IEnumerator GetMagasinsList ()
    {
        WWWForm form = new WWWForm ();
        form.AddField("function", "getMagasins");

        yield return null;
    }


    public void OnValueChanged()
    {
        
    }



}
