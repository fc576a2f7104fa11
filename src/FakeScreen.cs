/*
 * Caches the Button components found beneath this GameObject when Init runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class FakeScreen : MonoBehaviour {

    [HideInInspector]
    public Button[] buttons;

    public FakeScreen(){
       
    }

    public void Init() {
        // Inactive children are skipped; the object's own Button counts too.
        buttons = gameObject.GetComponentsInChildren<Button> ();
    }

}
