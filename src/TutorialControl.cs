/*
 * Shows each arrInfo object for four seconds with quarter-second gaps, then marks the tutorial
 * done and loads Game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class TutorialControl : MonoBehaviour
{
    #region Variable

    public GameObject[] arrInfo;

    #endregion

    #region System

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.25f);

        for (int i = 0; i < arrInfo.Length; ++i)
        {
            arrInfo[i].SetActive(true);

            yield return new WaitForSeconds(4f);

            arrInfo[i].SetActive(false);

            yield return new WaitForSeconds(0.25f);
        }

        // Both flags are set before the scene load.
        PlayerPrefs.SetInt("TUT", 1);
        ControlCenter.bTutorial = false;

        SceneManager.LoadScene("Game");
    }

    #endregion
}
