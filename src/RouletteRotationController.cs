/*
 * Lets the player spin a roulette by dragging. Start finds the IRoulette on a parent, then each
 * frame shows the blocker while CanStartSpin is false. Begin-drag stores the press point in world
 * space. Each drag event sets the rotation to previousRotation turned by the angle between the
 * press point and the current point around the object. End-drag saves the rotation and starts a
 * spin when the last drag delta exceeds 1.3 on any axis. When a spin completes, the resting
 * rotation becomes the new base.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;

/**
 * ルーレットの回転
 */
public class RouletteRotationController : MonoBehaviour
{

    /// <summary>
    /// 制御用ブロッカー
    /// </summary>
    [SerializeField] GameObject blocker;

    /// <summary>
    /// プレイできないメッセージダイアログ
    /// </summary>
    [SerializeField] GameObject cantPlayMessageDialog;

    /// <summary>
    /// 中心座標
    /// </summary>
    private Vector3 centerPointPos;
    /// <summary>
    ///  プレイ不能メッセージダイアログ
    /// </summary>
    private GameObject dialogBox;

    /// <summary>
    ///  ルーレット
    /// </summary>
    IRoulette roulette;

    /// <summary>
    /// ルーレットのブロック
    /// </summary>
    BoxCollider2D myCollider;

    /// <summary>
    /// 前回回した角度
    /// </summary>
    private Quaternion previousRotation;

    /// <summary>
    /// 回転開始位置
    /// </summary>
    Vector2 pressPos = Vector2.zero;

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        roulette = gameObject.GetComponentInParent<IRoulette>();

        centerPointPos = Camera.main.WorldToScreenPoint(
               this.transform.position
           );

        // 制御用blocker 
        Observable.EveryUpdate()
            .Subscribe(_ =>
            {
                if (this.CanStartSpin())
                {
                    this.blocker.SetActive(false);
                }
                else
                {
                    this.blocker.SetActive(true);
                }
            })
            .AddTo(this);

        // 回転の更新
        gameObject.GetComponent<ObservableEventTrigger>().OnBeginDragAsObservable()
       .Subscribe(eventData =>
        {
            // pressPosition is in screen pixels, so it goes through the main camera to world space
            // to match the object's position.
            this.pressPos = Camera.main.ScreenToWorldPoint((Vector3)eventData.pressPosition);
        });

        gameObject.GetComponent<ObservableEventTrigger>().OnDragAsObservable()
            .Subscribe(eventData =>
            {
                var tapPos = Camera.main.ScreenToWorldPoint((Vector3)eventData.position);
                this.UpdateSpinRotation(this.pressPos, tapPos);
            });

        // ルーレットを回す
        gameObject.GetComponent<ObservableEventTrigger>().OnEndDragAsObservable()
        .Subscribe(eventData =>
        {
            // Saving here means the next drag starts from wherever this drag left the wheel.
            this.previousRotation = gameObject.transform.rotation;

            // 移動量で回転量を決定できる程度に変更 
            var delta = eventData.delta;
            // delta is the pointer movement of the final drag event, so a slow release does not
            // spin. Example: a delta of (0.5, -2) passes on y and starts the spin.
            if (delta.x < -1.3 || delta.x > 1.3 || delta.y > 1.3 || delta.y < -1.3)
            {
                roulette.StartSpin();
            }
        });

        // ルーレットが止まった時点で保持しておく回転量を更新
        roulette.OnSpinCompletedAsObservable().Subscribe(_ =>
        {
            this.SetStaticRotation();
        }).AddTo(this);
    }

    void SetStaticRotation()
    {
        this.previousRotation = gameObject.transform.rotation;
    }

    /// <summary>
    /// ルーレットが可能かどうか
    /// </summary>
    /// <returns></returns>
    bool CanStartSpin()
    {
        // A spin is allowed when the roulette can run or the day changed, and the button is
        // unlocked.
        return (this.roulette.CanRun() || this.roulette.DayOnceChange()) && this.roulette.UnlockButton();
    }

    /// <summary>
    /// ルーレットの回転
    /// </summary>
    /// <param name="startPos"></param>
    /// <param name="tapPos"></param>
    void UpdateSpinRotation(Vector2 startPos, Vector2 tapPos)
    {
        Vector2 me = gameObject.transform.position;

        Vector2 a = (startPos - me).normalized; // スワイプ開始ベクトル
        Vector2 b = (tapPos - me).normalized; // 回転後のベクトル

        // Composing onto previousRotation sets an absolute rotation relative to the drag start on
        // every event, instead of adding up per-event steps.
        gameObject.transform.rotation = this.previousRotation * Quaternion.FromToRotation(a, b);
    }

    /// <summary>
    /// 回転できないエラーメッセージ表示
    /// </summary>
    public void ShowCantPlayRouletteMessage()
    {
        if (roulette.CanRun())
        {
            return;
        }

        // The earlier dialog is destroyed first, so at most one message exists at a time.
        Destroy(this.dialogBox);
        this.dialogBox = Instantiate(this.cantPlayMessageDialog);
        // The dialog is parented to this object's grandparent and then centred and reset to unit
        // scale.
        this.dialogBox.transform.SetParent(this.transform.parent.gameObject.transform.parent);
        this.dialogBox.transform.localPosition = Vector3.zero;
        this.dialogBox.transform.localScale = Vector3.one * 1.0f;
    }

}
