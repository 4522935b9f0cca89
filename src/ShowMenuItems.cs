using UnityEngine;

/// <summary>
/// Shows all items together once 0.25 s has passed, and again on each later enable.
/// </summary>
public class ShowMenuItems : MonoBehaviour 
{
    public GameObject[] arrItems;
    private float fTime;
    private float fTimeMAX = .25f;

    void OnEnable()
    {
        fTime = 0f;

        for (int i = 0; i < arrItems.Length; i++)
            arrItems[i].SetActive(false);
    }

    void Update()
    {
        fTime += Time.deltaTime;

        if (fTime >= fTimeMAX)
        {
            for (int i = 0; i < arrItems.Length; i++)
                arrItems[i].SetActive(true);
        }
    }
}
