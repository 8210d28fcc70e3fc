using System;
using System.Collections.Generic;

/// <summary>
/// Shows the leader's name and cycles through their comments on a timer or on tap.
/// </summary>
public class HomeCommentBaseMain : SystemCtrlBase
{
    private HomeController         m_controller;
    private UILabel                m_commentLabel; ///< コメント表示用のラベル
    private List<CharacterData.TheatreTalkInfo>  m_mesList;      ///< コメント情報
    private int                    m_mesIdx;       ///< コメント情報のインデックス
    private float                  m_count;        ///< 次コメント切り替えまでのカウント
    private CharacterData.ID m_charaId;      ///< リーダーキャラのID
    public  float                  changeTime = 180.0f;   ///< コメント切り替え時間

    //----- method -----

    // 初期化処理
    void Awake()
    {
        this.m_controller     = this.Controller<HomeController>();

        this.m_commentLabel   = base.transform.SafeFind("TextBaseSpr/TextLabel").GetSafeComponent<UILabel>();

        this.m_charaId = m_controller.LeaderCardCharaId;
        if ((int)m_charaId == 0)
        {
            // The object is deactivated and Awake stops here, so the name and comment lookups
            // below never run with id 0.
            base.gameObject.SetActive(false); // リーダー未設定
            return;
        }

        // 名前セット
        var uilabel = base.transform.SafeFind("NameBaseSpr/NameLabel").GetSafeComponent<UILabel>();
        uilabel.text = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(m_charaId).name;

        // コメントセット
        if(UserStatus.Instance.characterList != null)
        {
            // Character ids start at 1, so list index = id - 1. If characterList is null,
            // m_mesList stays null and the panel is hidden below.
            this.m_mesList = UserStatus.Instance.characterList[(int)this.m_charaId - 1].theatreTalk; // コメント情報取得
        }
        if(this.m_mesList == null || this.m_mesList.Count <= 0)
        {
            base.gameObject.SetActive(false); // コメント数未設定
            return;
        }

        this.m_mesIdx  = 0;
        if (this.m_mesList[this.m_mesIdx].talkText != null)
        {
            this.m_commentLabel.text = this.m_mesList[this.m_mesIdx].talkText.Replace("\\n", "\n");
        }
        else
        {
            // A placeholder with the index is shown so a missing text is easy to spot.
            this.m_commentLabel.text = "[" + this.m_mesIdx + "]" + ": テキスト未設定";
        }
    }

    // コメント切り替え処理
    private void ChangeComment(bool isVoice_ = false)
    {
        // 次コメント用のインデックスを作成
        this.m_mesIdx++;
        // The index wraps, so with 3 comments it goes 0, 1, 2, 0.
        if(this.m_mesIdx >= this.m_mesList.Count)
        {
            // 先頭へインデックスを戻す
            this.m_mesIdx = 0;
        }

        // 次に切り替えるコメント情報を表示する
        if(this.m_mesList.Count > 0)
        {
            if (this.m_mesList[this.m_mesIdx].talkText != null)
            {
                this.m_commentLabel.text = this.m_mesList[this.m_mesIdx].talkText.Replace("\\n", "\n");
            }
            else
            {
                this.m_commentLabel.text = "[" + this.m_mesIdx + "]" + ": nullなんですけど！";
            }
        }

        // カウンタリセット
        this.m_count = 0f;
    }

    // コメント表示オブジェクトクリック時
    public void OnClickComment()
	{
        if (!this.gameObject.activeSelf)
        {
            return;
        }

        ChangeComment(true);
    }

    // 毎フレーム処理（コメント切り替え処理管理）
    void Update()
    {
        // 次に切り替えるコメントに必要な時間をカウント
        this.m_count += DorviTra.Instance.GetCountValue();

        // 次コメント切り替え時間が経過した場合
        if(this.m_count >= this.changeTime)
        {
            // The counter is also reset inside ChangeComment, so a tap restarts the full wait.
            this.m_count = 0f;

            // 次のコメントを表示する
            ChangeComment();
        }
    }
}
