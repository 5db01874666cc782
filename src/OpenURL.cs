/*
 * Opens else_url with Application.OpenURL whenever loadurl is called.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
    public string ios_url = "URL";
    public string wp8_url = "URL";
    public string and_url = "URL";
    public string else_url = "URL";

    public void loadurl()
    {
        Application.OpenURL(else_url);
    }
}
