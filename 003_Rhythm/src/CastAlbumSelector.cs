/*
 * Lets the player pick a character for the album. Each object in the serialized character list
 * raises OnSelectedCharacter with its index plus one, and two arrow buttons move the horizontal
 * scroll view by a fixed step. Arrow visibility follows the progress bar value and is refreshed
 * after drags, momentum moves and spring moves. The left arrow hides at value 0 and the right
 * arrow at value 1.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class CastAlbumSelector : MonoBehaviour
{
    /// <summary>
    /// After a spring move, a progress value below this is forced to exactly 0, so a tiny float
    /// remainder does not keep the left arrow visible.
    /// </summary>
    private const float ScrollBarValueAccuracy = 0.00001f;

    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIProgressBar _progressBar;
    [SerializeField]
    private GameObject _arrowBtnLeft;
    [SerializeField]
    private GameObject _arrowBtnRight;
    [SerializeField]
    private List<GameObject> _characterList = new List<GameObject>(new GameObject[(int)CharacterData.ID.MAINCAST_MAX]);

    private readonly Subject<int> _onSelectedCharacter = new Subject<int>();

    public CastAlbumSelector()
    {
    }

    public IObservable<int> OnSelectedCharacter
    {
        get
        {
            return (IObservable<int>) this._onSelectedCharacter;
        }
    }

    private void Awake()
    {
        for (var i = 0; i < this._characterList.Count; i++)
        {
            var charactor = this._characterList[i];
            var observer = charactor.AddComponent<ObservableNGUITrigger>();
            // Copies the index so each closure keeps its own value instead of sharing the loop
            // variable.
            var j = i;
            observer.OnClickAsObservable().Subscribe<UniRx.Unit>((_) =>
            {
                this._onSelectedCharacter.OnNext(j + 1);
            }).AddTo(this);
        }

        var leftTrigger = this._arrowBtnLeft.AddComponent<ObservableNGUITrigger>();
        leftTrigger.OnClickAsObservable().Subscribe((_) => { this.OnClickLeft(); }).AddTo(this);

        var rightTrigger = this._arrowBtnRight.AddComponent<ObservableNGUITrigger>();
        rightTrigger.OnClickAsObservable().Subscribe((_) => { this.OnClickRight(); }).AddTo(this);

        this._scrollView.onDragFinished =
            () => { this.UpdateArrowActive(this._progressBar.value); };

        this._scrollView.onMomentumMove =
            () => { this.UpdateArrowActive(this._progressBar.value); };

        this.UpdateArrowActive(0f);
    }

    /// <summary>
    /// Example: 0.5 shows both arrows, 0 shows only the right one, and 1 shows only the left one.
    /// </summary>
    private void UpdateArrowActive(float value)
    {
        this._arrowBtnLeft.SetActive(value > 0f);
        this._arrowBtnRight.SetActive(value < 1f);
    }

    private void OnClickRight()
    {
        Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
        // Shifts the content one 1020-unit step. CalcScrollOffset keeps the target inside the
        // panel bounds, and SpringPanel animates there with strength 13.
        var scrollOffest = this.CalcScrollOffset(1020f);
        var panel = SpringPanel.Begin(this._scrollView.gameObject, (Vector3) scrollOffest, 13f);
        panel.onFinished = this.OnSpringPanelFinished;
    }

    private void OnClickLeft()
    {
        Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
        var newScrollPosititon = this.CalcScrollOffset(-1020f);
        var panel = SpringPanel.Begin(this._scrollView.gameObject, (Vector3) newScrollPosititon, 13f);
        panel.onFinished = this.OnSpringPanelFinished;
    }

    private void OnSpringPanelFinished()
    {
        if ((double) this._progressBar.value < (double) CastAlbumSelector.ScrollBarValueAccuracy)
            this._progressBar.value = 0.0f;
        this.UpdateArrowActive(this._progressBar.value);
    }

    /// <summary>
    /// Moves local x by minus delta and shifts the content bounds by the same amount. It then adds
    /// the panel's constrain offset, so a step that would pass the scrollable range is pulled back.
    /// Example: delta 1020 from x 0 aims at x -1020 before clamping. Only x and y are returned.
    /// </summary>
    private Vector2 CalcScrollOffset(float delta)
    {
        var localPosition = this._scrollView.transform.localPosition;
        var bounds = (Bounds) this._scrollView.bounds;
        localPosition -= new Vector3(delta, 0, 0);
        float num = localPosition.x - this._scrollView.transform.localPosition.x;
        var min = new Vector2(bounds.min.x + num, bounds.min.y);
        var max = new Vector2(bounds.max.x + num, bounds.max.y);
        localPosition += this._scrollView.panel.CalculateConstrainOffset(min, max);
        return localPosition;
    }
}
