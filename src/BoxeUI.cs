/*
 * Adds inspector references to a debug text, three zone objects and two cursors to ActivityUI,
 * with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using Drarelin;

public class BoxeUI : ActivityUI
{
    // Debug UI
    public TextMeshProUGUI debugText; 

    // Maintaining the different areas 
    public GameObject noteSpawnZone;
    public GameObject eventZone; 
    public GameObject bottomZone; 

    public GameObject leftCursor; 
    public GameObject rightCursor; 
}
