/*
 * Draws an immediate-mode alert in the centre of the screen: a 270x144 box holding a bold title,
 * the message and an OK button, all scaled by displayDensity. Create spawns a new GameObject that
 * carries the component. ObserveClose lazily builds an AsyncSubject, and the OK button signals it
 * before the object destroys itself. If ObserveClose was never called, pressing OK only destroys
 * the object.
 */
using UnityEngine;
using UniRx;

public class AlertGui : MonoBehaviour {
    [SerializeField]
    private string title = string.Empty;
    [SerializeField]
    private string message = string.Empty;
    [SerializeField]
    private float displayDensity = 1;

    private AsyncSubject<Unit> close;
    private GUIStyle titleStyle;
    private GUIStyle messageStyle;

    public string Title
    {
        get
        {
            return title;
        }
    }
    public float DisplayDensity
    {
        get { return displayDensity; }
        set { displayDensity = value; }
    }

    public static AlertGui Create(string title, string message, float displayDensity = 1f)
    {
        var o = new GameObject("AlertGui");
        var alertCmp = o.AddComponent<AlertGui>();
        alertCmp.title = title;
        alertCmp.message = message;
        alertCmp.displayDensity = displayDensity;
        return alertCmp;
    }

    public IObservable<Unit> ObserveClose()
    {
        // The subject is created on first request. An AsyncSubject replays its single value to
        // subscribers that arrive after it completes.
        return close ?? (close = new AsyncSubject<Unit>());
    }

    void OnDestroy()
    {
        if (close != null)
        {
            close.Dispose();
        }
    }

    void OnGUI()
    {
        // Scaling around the origin makes every later coordinate a logical unit. Dividing the
        // screen size by the density below keeps the box centred. For example, a width of 1080 at
        // density 3 gives 360 logical units, so the box's left edge is at (360-270)/2 = 45.
        GUIUtility.ScaleAroundPivot(new Vector2(displayDensity, displayDensity), Vector2.zero);

        float screenWidth = Screen.width / displayDensity;
        float screenHeight = Screen.height / displayDensity;
        //左のｘ軸
        float leftPosX = (screenWidth - 270) / 2;
        //上のｙ軸
        float topPosY = (screenHeight - 144) / 2;

        GUI.Box(new Rect(leftPosX, topPosY, 270, 144), string.Empty);

        // The styles are built inside OnGUI because GUI.skin can only be read during OnGUI. After
        // that they are cached for later frames.
        if (titleStyle == null)
        {
            titleStyle = new GUIStyle(GUI.skin.label);
            titleStyle.alignment = TextAnchor.MiddleCenter;
            titleStyle.fontStyle = FontStyle.Bold;
        }

        if (messageStyle == null)
        {
            messageStyle = new GUIStyle(GUI.skin.label);
            messageStyle.alignment = TextAnchor.MiddleCenter;
        }

        // The text area is 94 units tall, which leaves the bottom 50 units of the 144-unit box for
        // the button.
        GUILayout.BeginArea(new Rect(leftPosX, topPosY, 270, 94));
        GUILayout.Label(title, titleStyle);
        GUILayout.Label(message, messageStyle);
        GUILayout.EndArea();

        // The button keeps a 5-unit margin from the sides and bottom: y = top + 144 - 40 - 5 = top
        // + 99, and it is 260 wide.
        Rect buttonRect = new Rect(leftPosX + 5, topPosY + 144 - 40 - 5, 260, 40);

        if (GUI.Button(buttonRect, "OK"))
        {
            // The subject exists only if someone called ObserveClose.
            if (close != null)
            {
                close.OnNext(Unit.Default);
                close.OnCompleted();
            }
            Destroy(gameObject);
        }
    }
}
