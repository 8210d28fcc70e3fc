/*
 * Turns NGUI's OnClick and OnPress messages into UniRx streams, creating each Subject lazily on
 * first request. Clicks are throttled through a static timestamp, so one within 0.3 s of the last
 * emitted click on any instance is dropped. Press also repeats true every frame while held, and
 * both streams complete on destroy.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// NGUI用UI Triggerに対してInterfaceを提供する
/// </summary>
public class ObservableNGUITrigger : ObservableTriggerBase
{
	// NGUIクリック時に、onClick が2回発火するのを防止するための秒数
	private const float CLICK_CANCEL_DELAY_SEC = 0.3f;
	/// <summary>
	/// Static, so the click window is shared across every instance.
	/// </summary>
	private static float _lastClickSec = 0;

	private Subject<Unit> _onClick;
	private Subject<bool> _onPress;
	
	public bool IsDown { get; private set; }

	private void Start()
	{
		// Adds per-frame true values on top of the press and release edges sent by OnPress.
		this.UpdateAsObservable()
			.Where(_ => _onPress != null)
			.Where(_ => IsDown)
			.Subscribe(_ => _onPress.OnNext(IsDown))
			.AddTo(this);
	}

	private void OnClick()
	{
		float diff = Time.time - _lastClickSec;
		if (diff < CLICK_CANCEL_DELAY_SEC)
			return;

		if (_onClick != null)
		{
			_onClick.OnNext(Unit.Default);
			// Set only when a subscriber received the click, so unobserved clicks never start the
			// window.
			_lastClickSec = Time.time;
		}
	}

	private void OnPress(bool isDown)
	{
		IsDown = isDown;

		if (_onPress != null)
			_onPress.OnNext(isDown);
	}

	public IObservable<Unit> OnClickAsObservable()
	{
		return _onClick ?? (_onClick = new Subject<Unit>());
	}

	public IObservable<bool> OnPressAsObservable()
	{
		return _onPress ?? (_onPress = new Subject<bool>());
	}

	protected override void RaiseOnCompletedOnDestroy()
	{
		if (_onClick != null)
			_onClick.OnCompleted();

		if (_onPress != null)
			_onPress.OnCompleted();
	}
}
