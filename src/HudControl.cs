/*
 * Draws a heads-up panel every GUI pass with the score, the answer clock and a progress bar, all
 * read live from the GameManager on the same object. Its overall transparency comes from guiAlpha,
 * which the ShowHUD and HideHUD coroutines animate.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HudControl : MonoBehaviour
{
    public Texture2D hudTexture;
    public GUISkin hudSkin;
    public Texture2D emptyBar;
    public Texture2D fullBar;
    public Texture2D gameInstructions;
    public bool flagInstructions;
    /// <summary>
    /// Starts at 0, so the panel is invisible until a fade raises it.
    /// </summary>
    private float guiAlpha;

    public HudControl()
    {
        flagInstructions = true;
    }

    public virtual void OnGUI()
    {
        // Initial configuration.
        Color temp = GUI.color;
        temp.a = guiAlpha;
        GUI.color = temp;
        GUI.depth = 1;
        GUI.skin = hudSkin;
        GUI.backgroundColor = new Color(1, 1, 1, 0);
        GUI.BeginGroup(new Rect(0, 0, 472, 91));

        // Display the texture in the given position.
        GUI.Box(new Rect(0, 0, 472, 91), hudTexture);
        GUI.Box(new Rect(170, 46, 240, 35), emptyBar);
        // The group clips the full bar to a width of progress times 240, so a progress of 0.3
        // reveals 72 pixels.
        GUI.BeginGroup(new Rect(170, 46, 240 * gameObject.GetComponent<GameManager>().progress, 35));
        GUI.Box(new Rect(0, 0, 240, 35), fullBar);
        GUI.EndGroup();
        GUI.EndGroup();
        GUI.Label(new Rect(10, 40, 70, 48), "" + gameObject.GetComponent<GameManager>().score);
        GUI.Label(new Rect(89, 40, 70, 48), GlobalControl.GetTime(gameObject.GetComponent<GameManager>().time));
        GUI.Label(new Rect(410, 40, 50, 48), Mathf.Round(gameObject.GetComponent<GameManager>().progress * 100) + "%");
        // Any clock value from 26.0 to just under 27 seconds formats as "00:26" and clears the
        // flag; nothing here sets it back.
        if (GlobalControl.GetTime(gameObject.GetComponent<GameManager>().time).Equals("00:26"))
        {
            flagInstructions = false;
        }
        if (flagInstructions)
        {
            GUI.Box(new Rect(1, 550, 400, 400), gameInstructions);
        }
    }

    // Displays a black screen within the set times.
    public virtual IEnumerator GUIFade(float start, float end, float length)
    {
        // The step is deltaTime over length, so a length of 3 spans about three seconds;
        // afterwards the alpha is set exactly to end, since i can overshoot.
        for (float i = 0.0f; i <= 1.0f; i += (Time.deltaTime * (1.0f / length)))
        {
            guiAlpha = Mathf.Lerp(start, end, i);
            yield return null;
        }
        guiAlpha = end;
    }

    // Calls the corresponding GUIFade method to show the Hud.
    public virtual void ShowHUD()
    {
        StartCoroutine(GUIFade(0, 1, 3));
    }

    // Calls the corresponding GUIFade method to hide the Hud.
    public virtual void HideHUD()
    {
        StartCoroutine(GUIFade(1, 0, 1));
    }
}
