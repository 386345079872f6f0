/*
 * Pops the panel in by shrinking it from 1.25 to normal scale while it fades in, and out by
 * growing and fading; each sequence targets this component so the next call finishes it first.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class MoveHelper : MonoBehaviour
{
    public TMP_Text StatusText;

    public Player Player;

    public bool Visible;

    private CanvasGroup _canvasGroup;

    public void Show()
    {
        gameObject.SetActive(true);
        Visible = true;

        // Completes the sequence tagged by SetTarget(this) before the scale is reset.
        DOTween.Kill(this, true);

        transform.localScale = Vector3.one * 1.25f;

        DOTween.Sequence()
            .Join(transform.DOScale(1 , 0.25f).SetEase(Ease.OutCubic))
            .Join(_canvasGroup.DOFade(1, 0.25f).SetEase(Ease.OutCubic))
            .SetTarget(this);
    }

    public void Hide()
    {
        Visible = false;

        DOTween.Kill(this, true);

        transform.localScale = Vector3.one;

        DOTween.Sequence()
            .Join(transform.DOScale(1.25f, 0.2f).SetEase(Ease.OutCubic))
            .Join(_canvasGroup.DOFade(0, 0.2f).SetEase(Ease.OutCubic))
            .SetTarget(this);
    }

    private void Awake()
    {
        // Show and Hide need this CanvasGroup, so Awake must run first.
        _canvasGroup = GetComponent<CanvasGroup>();
    }
}
