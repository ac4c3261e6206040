/*
 * Keeps a single instance that survives scene loads and plays the splash fade once per run. The
 * first instance samples the alpha tween at 0 and plays it forward after one second. Any later
 * copy destroys its own object.
 */
using UnityEngine;

public class StopSplash : MonoBehaviour {

    public TweenAlpha splashTween;

    public static bool showedSplash;
    public static StopSplash instance;

    // Use this for initialization
    void Start() {
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
            return;
        }

        if (!showedSplash) {
            Debug.Log("Splash");
            splashTween.Sample(0, false);
            Task.DeferredCall(1.0f, splashTween.PlayForward);
        }
        // The flag is static, so the splash stays suppressed even when a new scene creates a new
        // instance.
        showedSplash = true;

        DontDestroyOnLoad(this);
    }

}
