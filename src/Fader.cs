using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a full-screen image to black (FadeIn) and back to clear (FadeOut) over the given seconds, a little each
/// Update in unscaled time, so a fade still ends once the game has stopped.
/// </summary>
public class Fader : MonoBehaviour {

    public static Fader Instance;

    public Image screen;
    float target;
    float speed;

    void Awake () {
        Instance = this;
    }

    public void FadeIn(float seconds)
    {
        target = 1;
        speed = 1 / seconds;
    }

    public void FadeOut(float seconds)
    {
        target = 0;
        speed = 1 / seconds;
    }

    void Update () {
        screen.color = new Color(0, 0, 0, Mathf.MoveTowards(screen.color.a, target, speed * Time.unscaledDeltaTime));
    }
}
