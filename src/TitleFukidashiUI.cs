/*
 * Pulses the speech bubble's scale while it is active.
 */
using UnityEngine;

public class TitleFukidashiUI : MonoBehaviour {
    private GoTweenConfig config;
    private GoTween tween;
    // Use this for initialization
    void Awake () {
        config = new GoTweenConfig();
        config.scale(new Vector3(1.05f, 1.05f, 1f));
        // An iteration count of -1 means the ping-pong repeats endlessly. Each leg lasts 0.7 s.
        config.setIterations(-1, GoLoopType.PingPong);
    }
    
    void OnEnable () {
        // Each enable starts a fresh tween, and OnDisable destroys it.
        tween = Go.to(transform, 0.7f, config);
    }

    void OnDisable () {
        tween.destroy();
    }
}
