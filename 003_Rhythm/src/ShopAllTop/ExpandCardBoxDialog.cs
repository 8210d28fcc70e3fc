/*
 * Lets the player choose how many expansion steps of card slots to buy with jewels, shows the cost
 * and then the outcome, and sends the purchase request. Open calls Init, which loads step size,
 * price and cap from master data and resets the step count to 1. The increment and decrement
 * buttons change that count, and each change reruns UpdateMessage, which classifies the choice and
 * resizes the panel. Expand plays the scale tween in reverse, sends the request when it finishes,
 * waits each frame for the request manager to go idle, then plays the tween forward with a result
 * message. Display, connecting and close states are pushed through three lazily created subjects
 * that Close completes and discards.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace ShopAllTop
{
    public class ExpandCardBoxDialog : ObservableTriggerBase
    {
        [SerializeField]
        private UISprite _sprBackground;
        [SerializeField]
        private UILabel _lblMessage;
        [SerializeField]
        private UIWidget _expandUiGroup;
        [SerializeField]
        private GameObject _btnIncrement;
        [SerializeField]
        private GameObject _btnDecrement;
        [SerializeField]
        private UILabel _lblExpandCount;
        [SerializeField]
        private GameObject _btnClose;
        [SerializeField]
        private GameObject _btnCancel;
        [SerializeField]
        private GameObject _btnExpand;
        [SerializeField]
        private GameObject _btnInvalid;
        [SerializeField]
        private TweenScale _tweenScale;

        /// <summary>
        /// This is the background height with the step controls shown, captured in Awake. Layouts
        /// that hide the controls subtract _expandUiGroup's height from it.
        /// </summary>
        private int _baseHeight;
        
        /// <summary>
        /// This is the number of expansion steps being bought. Each step adds _expandIncrementCount
        /// slots and costs _expandNeedJewelCount jewels. The three values below are only defaults,
        /// and Init replaces them from master data.
        /// </summary>
        private readonly ReactiveProperty<int> _expandScale = new ReactiveProperty<int>(1);
        // 1追加辺りの増加数
        private int _expandIncrementCount = 5;
        // 1追加辺りに必要な夢石の数
        private int _expandNeedJewelCount = 5;
        // 拡張上限
        private int _expandLimitCount = 100;

        /// <summary>
        /// Holds the card slots and jewels shown as "before" in the last Valid preview, so the
        /// result message can compare them with the values after the purchase.
        /// </summary>
        private ExpandParam _expandParam;


        /// <summary>
        /// The accessors below create these on first request, and RaiseOnCompletedOnDestroy sets
        /// them back to null. Open, ExecuteExpandCardBox and Close call OnNext on _onDisplayDialog
        /// and _onConnecting directly, so their accessors need to have been called before those
        /// run. _onClose is invoked with ?. instead.
        /// </summary>
        private Subject<bool> _onDisplayDialog;
        private Subject<bool> _onConnecting;
        private Subject<Unit> _onClose;
        
        public IObservable<bool> OnDisplayDialogAsObservable()
        {
            return _onDisplayDialog ?? (_onDisplayDialog = new Subject<bool>());
        }
        public IObservable<bool> OnConnectingAsObservable()
        {
            return _onConnecting ?? (_onConnecting = new Subject<bool>());
        }
        public IObservable<Unit> OnCloseAsObservable()
        {
            return _onClose ?? (_onClose = new Subject<Unit>());
        }
        
        
        private void Awake()
        {
            AttachClickEvent(_btnCancel, OnClickClose);
            AttachClickEvent(_btnClose, OnClickClose);
            AttachClickEvent(_btnInvalid, OnClickClose);
            AttachClickEvent(_btnExpand, OnClickExpand);
            
            _expandScale
                    .SubscribeWithState(_lblExpandCount, (x,t)=>t.text = x.ToString())
                    .AddTo(this);
            // OnPress emits on both press and release, but only presses pass. ThrottleFirstFrame
            // then drops any further press within 10 frames of one that passed.
            _btnIncrement.AddComponent<ObservableNGUITrigger>()
                    .OnPressAsObservable()
                    .Where(isDown => isDown)
                    .ThrottleFirstFrame(10)
                    .Subscribe(isDown =>
                    {
                        OnClickIncrement();
                    })
                    .AddTo(this);
            _btnDecrement.AddComponent<ObservableNGUITrigger>()
                    .OnPressAsObservable()
                    .Where(isDown => isDown)
                    .ThrottleFirstFrame(10)
                    .Subscribe(isDown =>
                    {
                        OnClickDecrement();
                    })
                    .AddTo(this);
            
            _baseHeight = _sprBackground.height;
            
            // 始めはTweenScaleを0にしておく
            _tweenScale.ResetToBeginning();
        }

        private void Init()
        {
            // Clears the saved "before" values left over from any earlier opening.
            _expandParam = default (ExpandParam);

            _expandScale.Value = 1;
            
            var userStatus = Singleton<UserStatus>.GetInstance();
            int now = userStatus.playerBasic.now();
            int systemId = userStatus.playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
            var mst = Singleton<MasterStatus>.GetInstance();
            var data = mst.GetUserDataSystem(now, systemId);
            var userDataLv = mst.GetUserDataLv(data.level_limit);

            _expandIncrementCount = data.add_card_having_num;
            _expandNeedJewelCount = data.add_card_having_price;
            // The cap counts extra slots, not a total. Example: with card_limit 300 and a level
            // card_max of 200, at most 100 slots can be added.
            _expandLimitCount = data.card_limit - userDataLv.card_max;
            
            this.UpdateMessage();
        }

        private void UpdateMessage()
        {
            int scale = _expandScale.Value;
            // The status decides both the message and which controls are visible. Only the Valid
            // branch stores the "before" values in _expandParam.
            var expandStatus = GetExpandStatus (scale);
            int needJewel = this.CalcNeedJewelCount (scale);
            
            string s = Utility.ColorDefaultTextStr;
            
            switch (expandStatus)
            {
                case ExpandStatus.Valid:
                {
                    var playerState = Singleton<UserStatus>.GetInstance().playerState;
                    int prevCardCount = playerState.CardMax;
                    int nextCardCount = this.CalcCardCount(scale);
                
                    int prevJewelCount = playerState.jewel;
                    // Example: at 5 jewels per step and scale 3, 15 jewels are needed, so a
                    // balance of 40 jewels is previewed as 25.
                    int nextJewelCount = prevJewelCount - needJewel;

                    _expandParam.PrevJewelCount = prevJewelCount;
                    _expandParam.PrevCardCount = prevCardCount;
                    
                    s += $"夢石{needJewel}個を使用してキャスト所持枠を拡張しますか?\n";
                    s += $"{Utility.ColorDefaultTextStr}キャスト所持枠：{prevCardCount}枚→";
                    s += $"{Utility.ColorParameterUpStr}{nextCardCount}枚\n";
                    s += $"{Utility.ColorDefaultTextStr}夢石：{prevJewelCount}個→";
                    s += $"{Utility.ColorParameterDownStr}{nextJewelCount}個";
                }                        
                    break;

                case ExpandStatus.InvalidJewel:
                {
                    s += $"キャスト所持枠の拡張には夢石が{needJewel}個必要です";
                }
                    break;

                case ExpandStatus.LimitOver:
                {
                    s += "キャスト所持枠拡張数が制限数を超えてしまう為\n拡張できません";
                }
                    break;
                    
                default:
                    throw new ArgumentOutOfRangeException();
            }

            _lblMessage.text = s;

            {
                var            sprite = _sprBackground;
                var isValid  = expandStatus == ExpandStatus.Valid;
            
                // Height is reset to the base first so that repeated calls don't keep shrinking
                // it. Non-Valid states then hide the step controls, subtract their height and show
                // only _btnInvalid.
                sprite.height = _baseHeight;
                if (!isValid)
                {
                    sprite.height -= _expandUiGroup.height;               
                }            
                _expandUiGroup.gameObject.SetActive(isValid);
                _btnExpand.SetActive(isValid);
                _btnCancel.SetActive(isValid);
                _btnInvalid.SetActive(!isValid);   
            }
            
        }


        ExpandStatus GetExpandStatus (int scale)
        {
            return GetExpandStatusByPreExpand(scale);
        }

        ExpandStatus GetExpandStatusByPreExpand(int scale)
        {
            var playerState = Singleton<UserStatus>.GetInstance().playerState;
        
            // The limit check runs before the jewel check, so a scale that fails both reports
            // LimitOver.
            int increaseCardCount = CalcCardCount(scale)- playerState.cardMax;
            if (increaseCardCount > _expandLimitCount)
            {
                return ExpandStatus.LimitOver;
            }
    
            int needJewel = this.CalcNeedJewelCount(scale);
            if (needJewel > playerState.jewel)
            {
                return ExpandStatus.InvalidJewel;
            }

            return ExpandStatus.Valid;
        }

        int CalcCardCount(int scale)
        {
            PlayerData.State playerState = Singleton<UserStatus>.GetInstance().playerState;
            int cardMax = playerState.CardMax;
            // Example: with a card max of 100 and 5 slots per step, scale 3 gives 115. It reads
            // the current CardMax on every call.
            return cardMax + _expandIncrementCount * scale;                    
        }

        int CalcNeedJewelCount(int scale)
        {
            return _expandNeedJewelCount * scale;
        }

        /// <summary>
        /// Each call adds a new ObservableNGUITrigger to the button, and its subscription lives as
        /// long as this dialog.
        /// </summary>
        private void AttachClickEvent(GameObject source, Action<Unit> action)
        {
            source.AddComponent<ObservableNGUITrigger>()
                    .OnClickAsObservable()
                    .Subscribe(action)
                    .AddTo(this);
        }

        private void OnClickIncrement()
        {
            // しきい値を越えないようにインクリメント
            var status = GetExpandStatusByPreExpand(_expandScale.Value + 1);
            // Scale only grows when the next value would still be Valid, so it never passes the
            // cap or the player's jewels. The message is refreshed either way.
            if (status == ExpandStatus.Valid)
            {
                _expandScale.Value += 1;
            }

            UpdateMessage();
        }
        private void OnClickDecrement()
        {
            // Scale is clamped at a minimum of 1 step. Scale 1 itself can be non-Valid, for
            // example when jewels fall short of one step's price. In that case the invalid message
            // shows and Expand is hidden.
            _expandScale.Value -= 1;
            if (_expandScale.Value < 1)
            {
                _expandScale.Value = 1;
            }
            UpdateMessage();
        }
        
        
        private void OnClickClose(Unit unit)
        {
            // 連続して２回呼ばれてしまう対策
            Observable.TimerFrame(6)
                .Subscribe(_ =>
                {
                    Close();
                })
                .AddTo(this);
        }

        private void OnClickExpand(Unit unit)
        {
            // The purchase is sent only after the closing tween finishes, and it uses the scale at
            // that moment.
            _tweenScale.SetOnFinished(() =>
            {
                ExecuteExpandCardBox(_expandScale.Value);
            });
            _tweenScale.PlayReverse();            
        }

        private void ExecuteExpandCardBox(int expandScale)
        {
            var requestManager = MonoSingleton<RequestManager>.GetInstance();
            requestManager.RequestOrderAddCardHavingShopItem(expandScale);
            
            // Display stays true through the request, while connecting marks it as in progress.
            _onDisplayDialog.OnNext(true);
            _onConnecting.OnNext(true);      
            
            // Checks once per frame and acts only on the first frame in which the request manager
            // is no longer requesting.
            this.UpdateAsObservable()
                .Where(_ => !requestManager.GetIsRequesting())
                .First()
                .Subscribe(_ =>
                {
                    _onConnecting.OnNext(false);
                    OpenResult();
                })
                .AddTo(this);
        }

        private void OpenResult()
        {
            _onDisplayDialog.OnNext(true);
                    
            UpdateResultMessage();
            // Drops the expand callback set in OnClickExpand, so that callback cannot fire again
            // when this forward tween finishes.
            _tweenScale.onFinished.Clear();
            _tweenScale.PlayForward();    
        }

        private void UpdateResultMessage()
        {
            string s = Utility.ColorDefaultTextStr;
            
            var playerState = Singleton<UserStatus>.GetInstance().playerState;
            
            int prevCardCount = _expandParam.PrevCardCount;
            // The "after" values come from player state as updated by the request. The "before"
            // values come from _expandParam, saved in the last Valid preview.
            int nextCardCount = playerState.CardMax;

            int prevJewelCount = _expandParam.PrevJewelCount;
            int nextJewelCount = playerState.jewel;
            
            s += $"{Utility.ColorDefaultTextStr}キャスト所持枠を拡張しました。\n\n";
            s += $"{Utility.ColorDefaultTextStr}キャスト所持枠数：{prevCardCount}→";
            s += $"{Utility.ColorParameterUpStr}{nextCardCount}\n";
            s += $"{Utility.ColorDefaultTextStr}夢石：{prevJewelCount}個→";
            s += $"{Utility.ColorParameterDownStr}{nextJewelCount}個";

            _lblMessage.text = s;

            {
                var sprite = _sprBackground;
                // The result layout always hides the step controls and keeps only _btnInvalid,
                // which closes the dialog.
                sprite.height = _baseHeight - _expandUiGroup.height;

                _expandUiGroup.gameObject.SetActive(false);
                _btnCancel.SetActive(false);
                _btnExpand.SetActive(false);
                _btnInvalid.SetActive(true);                
            }
            
        }
        
        public void Open()
        {
            this.gameObject.SetActive(true);
            _onDisplayDialog.OnNext(true);
           
            // Init loads the master values and builds the message before the opening tween starts
            // on the next frame.
            Init();
            
            Observable.NextFrame().Subscribe(_ =>
            {
                // Clears any finish callback left from an earlier Close or expand, so opening does
                // not rerun it.
                _tweenScale.onFinished.Clear();
                _tweenScale.PlayForward();
            })
            .AddTo(this);
        }
        
        public void Close()
        {
            // The notifications wait for the closing tween. RaiseOnCompletedOnDestroy then
            // completes and drops all three subjects, so a listener has to subscribe again through
            // the accessors after a close.
            _tweenScale.SetOnFinished(() =>
            {
                _onDisplayDialog.OnNext(false);
                _onConnecting.OnNext(false);
                _onClose?.OnNext(Unit.Default);
                this.RaiseOnCompletedOnDestroy();                
            });              
            _tweenScale.PlayReverse();            
        }

        /// <summary>
        /// The base trigger class also runs this on destroy. It completes each subject that exists
        /// and sets it to null, so a second call does nothing further.
        /// </summary>
        protected override void RaiseOnCompletedOnDestroy()
        {
            if (_onDisplayDialog != null)
            {
                _onDisplayDialog.OnCompleted();
                _onDisplayDialog = null;
            }
            if (_onConnecting != null)
            {
                _onConnecting.OnCompleted();
                _onConnecting = null;
            }
            if (_onClose != null)
            {
                _onClose.OnCompleted();
                _onClose = null;
            }
        }
        
        /// <summary>
        /// Valid allows the purchase, InvalidJewel means too few jewels, and LimitOver means the
        /// slot cap would be exceeded.
        /// </summary>
        private enum ExpandStatus
        {
            Valid,
            InvalidJewel,
            LimitOver
        }

        private struct ExpandParam
        {
            public int PrevJewelCount;
            public int PrevCardCount;
        }
    }
}
