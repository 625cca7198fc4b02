/*
 * Shows the frame rate, averaged over updateInterval seconds, and the used heap size as the label
 * of an on-screen button. Pressing it toggles a Canvas found in the scene, and two small buttons
 * beside it set the target frame rate to 30 or 60. Button rectangles scale from a 480x854
 * reference screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[AddComponentMenu("FPS")]
[ExecuteInEditMode]
public class FPS : MonoBehaviour
{
    const int BYTES_PER_MB = 1048576;  //1024 * 1024

    public float updateInterval = 0.5f;

    private float accum = 0f;
    private int frames = 0;
    private float timeleft;

    private Transform trans;
    private Canvas lastCanvas;

    float scaleX = 1;
    float scaleY = 1;
    string s = " ";

    void Start()
    {
        scaleX = Screen.width * 1f / 480;
        scaleY = Screen.height * 1f / 854;
        trans = transform;
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds each frame's instantaneous rate scaled by timeScale; dividing by frames gives the
        // mean, so 30 frames of 1/60 s at timeScale 1 average 60.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            float fps = accum / frames;
            string format = System.String.Format("{0:F2}", fps);

            // Integer division, so the heap shows in whole megabytes, truncated.
            format += " / " + Profiler.usedHeapSize / BYTES_PER_MB + "MB";
            s = format;
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(trans.position.x * scaleX, trans.position.y * scaleY, 130 * scaleX, 35 * scaleY), s))
        {
            Canvas UIRoot = FindObjectOfType<Canvas>();
            // lastCanvas keeps the canvas once it is hidden, because FindObjectOfType skips
            // inactive objects and would find nothing to turn back on.
            if (UIRoot != null) lastCanvas = UIRoot;
            if (lastCanvas != null) lastCanvas.gameObject.SetActive(!lastCanvas.gameObject.activeSelf);
        }
        else if (GUI.Button(new Rect((trans.position.x + 130) * scaleX, trans.position.y * scaleY, 35 * scaleX, 35 * scaleY), "30"))
        {
            Application.targetFrameRate = 30;
        }
        else if (GUI.Button(new Rect((trans.position.x + 130 + 35) * scaleX, trans.position.y * scaleY, 35 * scaleX, 35 * scaleY), "60"))
        {
            Application.targetFrameRate = 60;
        }
    }
}
