/*
 * Toggles the game between 1.5× and normal speed, saved under a caller-given PlayerPrefs key;
 * SetInfo must run first to load the key and apply the saved speed.
 */
using UnityEngine;


public class NGUIFastButton : MonoBehaviour
{
    public UITexture uiTexture;
    string key = string.Empty;
    bool isFast = false;

    void Start()
    {

	}


    public void SetInfo(string key)
    {
        this.key = key;

        if (PlayerPrefs.GetInt(this.key, 0) == 1)
        {
            isFast = true;
            Time.timeScale = 1.5f;
            // A full-white tint marks fast mode, grey marks normal.
            uiTexture.color = new Color(1f, 1f, 1f);
        }
        else
        {
            isFast = false;
            Time.timeScale = 1f;
            uiTexture.color = new Color(0.5f, 0.5f, 0.5f);
        }
    }

    public void OnFastModeClick()
    {
        if (uiTexture == null)
            return;

        if(isFast)
        {
            Time.timeScale = 1f;
            uiTexture.color = new Color(0.5f, 0.5f, 0.5f);
            PlayerPrefs.SetInt(key, 0);
        }
        else
        {
            Time.timeScale = 1.5f;
            uiTexture.color = new Color(1f, 1f, 1f);
            PlayerPrefs.SetInt(key, 1);
        }
        // The flag flips only after speed, tint and preference all match the new mode.
        isFast = !isFast;
    }
}
