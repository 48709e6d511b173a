/*
 * Screen-space gauge that trails the player. It fills while a touch is held on the ground and
 * drains otherwise. Reaching the 0.9 top powers the player up, and falling to the 0.1 bottom
 * returns it to normal. Player events drive it: blow-up and reactivate restart it, deactivate and
 * goal stop and empty it, and activate places it under the player.
 */
using UnityEngine;

using Dralavel;

public class HoldGauge : GaugeParts {
    private PlayerProvider playerProvider;
    private bool isActive;

    [SerializeField, Range(1, 10)] private int smooth = 8;
    [SerializeField, Range(0.1f, 5)] private float progressSpeed = 1;

    protected override void Awake() {
        base.Awake();
        // Fill is clamped to 0.1–0.9, so "full" and "empty" are tested against these, not 0 and 1.
        minValue = 0.1f;
        maxValue = 0.9f;

        // A PlayerProvider must exist when Awake runs, since its events are subscribed straight
        // away.
        playerProvider = (PlayerProvider)FindObjectOfType(typeof(PlayerProvider));
        playerProvider.onBlowUpAction += Lanch;
        playerProvider.onDeactivateAction += Reset;
        playerProvider.onReactivateAction += Lanch;
        playerProvider.onGoalAction += Reset;
        playerProvider.onActivateAction += OnStart;
    }

    private void OnStart() {
        Vector3 screenPos = CameraProvider.Instance.GetScreenPos(playerProvider.MyWorldPos);
        // とりあえず足首に
        screenPos.y -= 100;
        MovePosition(screenPos);
    }

    protected override void OnActivate() {
        base.OnActivate();
        Lanch();
    }

    private void Lanch() {
        // Resetting first means every launch starts from an empty gauge with any fill animation
        // stopped.
        Reset();
        isActive = true; // 発射装置起動
    }

    /// <summary>
    /// Matches the deactivate event's signature; the obstacle and speed rate are ignored.
    /// </summary>
    private void Reset(Obstacle opp, float speedRate) {
        Reset();
    }

    private void Reset() {
        isActive = false;
        if (fillCor != null) {
            StopCoroutine(fillCor);
        }

        ResetFillAmount();
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        isActive = false; // 発射装置停止
    }

    void Update() {
        if (!isActive) { return; } // ゲームオーバー時もｽｷｯﾌﾟ

        SyncPos();

        TouchInfo touchInfo = TapUtility.GetTouchInfo();
        // 押して、離して君
        float airRate = 1;

        // While the player is airborne the gauge neither fills nor drains and holds its value.
        if (!playerProvider.IsAir) {
            // Only Stationary and Moved count as holding; every other touch state drains.
            if (touchInfo == TouchInfo.Stationary || touchInfo == TouchInfo.Moved) {
                ProgressGauge(airRate);
            } else {
                DecreaseGauge(airRate);
            }
        }
    }

    private void SyncPos() {
        Vector3 actorWorldPos = playerProvider.MyWorldPos;
        actorWorldPos.z -= 1.7f; // キャラ背後に
        // Eases towards the target by deltaTime·smooth each frame, which is about 13% of the
        // distance at 60 fps with smooth 8.
        rectTrans.position = Vector3.Lerp(rectTrans.position,
            RectTransformUtility.WorldToScreenPoint(Camera.main, actorWorldPos),
            Time.deltaTime * smooth);
    }

    private void ProgressGauge(float rate) {
        // Clamp returns maxValue exactly, so once full this check fails. PowerUp then fires once
        // per fill, not every held frame.
        if (fillArea.FillAmount != maxValue) {
            // At progressSpeed 1, filling from 0.1 to 0.9 takes 0.8 s of holding.
            float next = Mathf.Clamp(fillArea.FillAmount + progressSpeed * Time.deltaTime * rate,
                minValue, maxValue);
            UpdateFillAmount(next, 0.1f, null);
            // ゲージマックス
            if (maxValue <= next) {
                playerProvider.PowerUp();
            }
        }
    }

    private void DecreaseGauge(float airRate) {
        if (fillArea.FillAmount != minValue) {
            // パワーアップ時は減りが速くなる
            float subRate = 1.8f;
            if (playerProvider.MyMode == PlayerState.Mode.PowerUp) {
                subRate = 2.5f;
            }

            float next = Mathf.Clamp(fillArea.FillAmount - progressSpeed * subRate * Time.deltaTime * airRate,
                minValue, maxValue);
            UpdateFillAmount(next, 0.1f, null);
            // ゲージなくなったらふつーに戻る
            if (next <= minValue) {
                // Fires once, for the same reason as PowerUp: the clamped value then equals
                // minValue and blocks further drains.
                playerProvider.BecomeNormal();
            }
        }
    }
}
