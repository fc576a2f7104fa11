/*
 * Holds references to a GetMagasins component and a newsletter Toggle, with a click handler and a
 * coroutine that takes a form.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class ValidateForm : MonoBehaviour {

    public GetMagasins magasins;
    public Toggle newsletter;

    void Start () {
		
	}
	
	public void OnClick()
	{
        
	}

    IEnumerator SavePlayer(WWWForm form)
	{
		yield return null;
	}

}
