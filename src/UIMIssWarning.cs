/*
 * Fades four edge images with an alpha curve over one Period of unscaled time, then hides itself;
 * it starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using AFramework;

public class UIMIssWarning : ManualSingletonMono<UIMIssWarning>
{
    public Image Left;
    public Image Right;
    public Image Top;
    public Image Bottom;
    public AnimationCurve Alpha;
    private float Timer;
    public float Period = 1;
    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
    }

    public void ShowWarning(bool show)
    {
        if (show && !gameObject.activeSelf)
        {
            Timer = 0;
        }
        gameObject.SetActive(show);
    }

    // Update is called once per frame
    void Update()
    {
        // Dividing by Period normalizes time to 0..1, e.g. Period 2 adds 0.5 per second.
        Timer += Time.unscaledDeltaTime / Period;
        while (Timer > 1)
        {
            gameObject.SetActive(false);
            Timer--;
        }
        float value = Alpha.Evaluate(Timer);
        // All four images take Left's RGB with the curve's alpha.
        Color color = Left.color;
        color.a = value;
        Left.color = Right.color = Top.color = Bottom.color = color;
    }
}
