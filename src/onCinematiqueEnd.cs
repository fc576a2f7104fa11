/*
 * A public flag that its one method sets true, ignoring the int argument.
 */
using UnityEngine;

public class onCinematiqueEnd : MonoBehaviour
{

    public bool cinematiqueOver = false;
		
		 public void onCinematiqueEndFunction(int i)
		 {
			cinematiqueOver = true;

		 }
		
}
