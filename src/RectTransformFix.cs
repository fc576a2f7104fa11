/*
 * Forces a RectTransform's anchored position to a stored value every frame, in edit mode too,
 * overriding any other change.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RectTransformFix : MonoBehaviour
{

    public RectTransform rect;

    public Vector3 anchoredPos;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    void Start()
    {
        rect.anchoredPosition = anchoredPos;
    }

    void Update()
    {
        rect.anchoredPosition = anchoredPos;
    }
}
