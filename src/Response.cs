/*
 * Holds a server reply's success flag, information text and answer, with a readable ToString for
 * logging.
 */
using UnityEngine;
using System;




[Serializable]
public class Response  {

	public bool success;
	public string information;
	public string answer;
	public Response(){
	
	}

    public override string ToString()
    {
        return "[Answer success:" + success + " information:" + information + " answer:" + answer + " ]";
    }
}
