/*
 * Logs the object's world and local positions once at Start, plus the anchored 3D position when it
 * has a RectTransform.
 */
using UnityEngine;

public class KnowPosition : MonoBehaviour
{
    private void Start()
    {
        Debug.Log("Position: " + transform.position.ToString());
        Debug.Log("Local: "    + transform.localPosition.ToString());

        var rectTrans = GetComponent<RectTransform>();

        if (rectTrans != null)
            Debug.Log("RectTrans: " + rectTrans.anchoredPosition3D.ToString());
        else
            Debug.Log("No RectTrans.");

    }
}
