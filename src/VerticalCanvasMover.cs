/*
 * Auto-scrolls a ScrollRect downward, starting three seconds after Start. It scrolls only while no
 * touch or left mouse press is active, the vertical velocity is within param, and the bottom has
 * not yet been reached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class VerticalCanvasMover : MonoBehaviour {
	public float speed;
	bool startMoving;
	public ScrollRect SRect;
	public float param = 200;
     void Start()
	{
		startMoving = false;
        StartCoroutine("WaitToStart");
    }

   IEnumerator WaitToStart()
    {
     yield return new WaitForSeconds(3);
     startMoving = true;
    }
	void Update () {
        if (Input.touchCount == 0 && !Input.GetMouseButton(0))
        {
            if (Mathf.Abs(SRect.velocity.y) <= param && (SRect.verticalNormalizedPosition > 0) && startMoving)
            {
            SRect.verticalNormalizedPosition -= speed * 0.001f * Time.deltaTime;
           }
        }
    }
   }
