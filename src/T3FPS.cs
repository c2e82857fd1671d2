/*
 * Draws a frame-rate label twice with IMGUI, a plain one offset by one pixel and one wrapped in a
 * color tag, and on Start sets MainController's UI height and width from this camera's
 * orthographic size and the screen aspect.
 */
using UnityEngine;

public class T3FPS : MonoBehaviour
{
    protected Rect rtMainStr;  //Main Text Position
    protected Rect rtShdwStr;  //Shadow Text Position	
    protected string mainStr;  //Main Text
    protected string shdwStr;   //Shadow Text	
    protected GUIStyle guiFontStyle;	//Font Style

    private void Start()
    {
        Camera mainCam = GetComponent(typeof(Camera)) as Camera;
        // Orthographic size is half the view height; the cast truncates before doubling, so a size
        // of 5.5 gives 10.
        MainController.fUIHeight = (int)mainCam.orthographicSize * 2;
        MainController.fUIWidth = MainController.fUIHeight * Screen.width / Screen.height;

        rtMainStr = new Rect(0f, 0f, 300f, 50f);  //FPS출력 위치.
        rtShdwStr = new Rect(1f, 1f, 300f, 50f);

        guiFontStyle = new GUIStyle();
        guiFontStyle.fontSize = 25;
        guiFontStyle.fontStyle = FontStyle.Bold;
    }

    private void Update()
    {
        float fps = Get();

        mainStr = string.Format("<color=yellow>{0}</color>", fps.ToString());
        shdwStr = fps.ToString();
    }

    private void OnGUI()
    {
        GUI.Label(rtShdwStr, shdwStr, guiFontStyle);
        GUI.Label(rtMainStr, mainStr, guiFontStyle);
    }

    private static float ret = 0;

    /// <summary>
    /// Counts calls; once a second of real time has passed since the last reset, the count becomes
    /// the returned value and restarts at 0, the triggering call uncounted. Called once per frame
    /// from Update, it gives frames per second.
    /// </summary>
    public static float Get()
    {
        float t = Time.realtimeSinceStartup;

        if (t >= pre + 1.00f)
        {
            pre = t;
            ret = check;
            check = 0;
        }
        else
        {
            check++;
        }

        return ret;
    }

    private static float check = 0;
    private static float pre = 0;
}
