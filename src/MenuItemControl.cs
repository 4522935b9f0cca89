/*
 * On every enable, hides all items, fades the label in over 0.5 s and reactivates the items one by
 * one, 0.25 s apart. Example: three items appear at 0.25, 0.5 and 0.75 s. Both coroutines run side
 * by side and stop if the object is deactivated.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MenuItemControl : MonoBehaviour
{
    public Text txtButton;
    public GameObject[] arrItems;

    private void OnEnable()
    {
        for (int i = 0; i < arrItems.Length; i++)
            arrItems[i].SetActive(false);

        StartCoroutine(FadeInText());
        StartCoroutine(ShowItems());
    }

    private IEnumerator FadeInText()
    {
        Color clr = txtButton.color;
        clr.a = 0f;
        txtButton.color = clr;

        float t = 0f;
        float m = 0.5f;

        while (t < m)
        {
            clr.a = t / m;
            txtButton.color = clr;

            t += Time.deltaTime;
            yield return null;
        }

        clr.a = 1f;
        txtButton.color = clr;
    }

    private IEnumerator ShowItems()
    {
        for( int i = 0; i < arrItems.Length; i++)
        {
            yield return new WaitForSeconds(.25f);
            arrItems[i].SetActive(true);
        }
    }
}
