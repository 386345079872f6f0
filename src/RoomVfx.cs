/*
 * Flashes the first child sprite found at Start pink, then fades it back to white over 0.3
 * seconds, finishing any previous fade before restarting.
 */
using DG.Tweening;
using UnityEngine;

public class RoomVfx : MonoBehaviour {
    SpriteRenderer _sprite;

    public void TakeDamage(int damage) {
        if (!_sprite) {
            return;
        }

        DOTween.Kill(this, complete: true);
        _sprite.color = new Color(1f, 0.5f, 0.5f, 1f);
        _sprite.DOColor(Color.white, 0.3f).SetTarget(this);
    }

    void Start() {
        _sprite = GetComponentInChildren<SpriteRenderer>();
    }
}
