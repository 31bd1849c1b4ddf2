/*
 * Moves a UI element between two anchored positions with DOTween, activating it before it shows
 * and, by default, deactivating it once it has hidden. Every slide uses unscaled time through
 * SetUpdate(true), so panels still move while Time.timeScale is 0. Pulse adds an endless scale
 * punch tagged with the object's name. Hide and StopPulse restore the scale captured in Awake.
 */
using UnityEngine;
using DG.Tweening;

public class UIObject : MonoBehaviour {
    public Vector2 positionVisible;
    public Vector2 positionHidden;

    RectTransform rectTransform;

    Vector3 initialScale;

    void Awake() {
        this.rectTransform = this.GetComponent<RectTransform>();
        // Captured once, before any pulse can change it, as the scale to restore later.
        this.initialScale = this.rectTransform.localScale;
    }

    public void Show(float delay = 0f, bool shouldPulse = false) {
        this.gameObject.SetActive(true);

        if (this.rectTransform) {
            // Cancels any running slide or pulse on this transform, so a new slide starts from the
            // current position.
            this.rectTransform.DOKill();

            if (shouldPulse) {
                this.rectTransform.DOAnchorPos(positionVisible, .25f).SetUpdate(true).SetEase(Ease.OutCubic).SetDelay(delay);
                this.Pulse();
            } else {
                this.rectTransform.DOAnchorPos(positionVisible, .25f).SetUpdate(true).SetEase(Ease.OutCubic).SetDelay(delay);
            }
            
        }
    }

    public void Hide(float delay = 0f, bool deactivateOnComplete = true) {
        
        if (this.rectTransform) {
            this.rectTransform.DOKill();

            // A killed pulse can leave the element mid-punch, so the scale is reset.
            this.rectTransform.localScale = this.initialScale;

            if (!deactivateOnComplete) {
                this.rectTransform.DOAnchorPos(positionHidden, 0.25f).SetUpdate(true).SetEase(Ease.OutCubic).SetDelay(delay);
            } else {
                this.rectTransform.DOAnchorPos(positionHidden, 0.25f).SetUpdate(true).SetEase(Ease.OutCubic).SetDelay(delay).OnComplete(this.Deactivate);
            }
        }
    }

    public void Pulse() {
        Vector3 punch = new Vector3(0.1f, 0.1f, 0.1f);
        // A 1 s punch of 0.1 on each axis, looped forever (-1) until StopPulse or DOKill ends it.
        // The id comes from the object name, so objects that share a name stop together.
        this.rectTransform.DOPunchScale(punch, 1f, 1).SetLoops(-1).SetId(this.gameObject.name + "Pulse");
    }

    void Deactivate() {
        this.gameObject.SetActive(false);
    }

    public void StopPulse() {
        DOTween.Kill(this.gameObject.name + "Pulse");

        this.rectTransform.localScale = this.initialScale;
    }
}
