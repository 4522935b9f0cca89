using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades the logo material in from transparent over one second, then starts the music, loads the
/// menu and removes itself.
/// </summary>
public class ShowLogoScript : MonoBehaviour 
{
    public Material matLogo;
    private float fTime;

    void Start ()
    {
        // Changes the shared material asset, so other users of it start transparent too.
        matLogo.color = new Color(1f, 1f, 1f, 0f);
	}
	
	void Update () 
    {
        fTime += Time.deltaTime;

        float t = fTime / 1f;

        if (t > 1f)
        {
            t = 1f;
            matLogo.color = new Color(1f, 1f, 1f, 1f);
            ControlCenter.StartBgMusic();
            SceneManager.LoadScene("Menu");
            Destroy(this);
            return;
        }

        matLogo.color = new Color(1f, 1f, 1f, t);
	}
}
