// Stand-in for the third-party 3D text component: it keeps its text and colour, and the host prints them.
using UnityEngine;

public class DynamicText : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
}
