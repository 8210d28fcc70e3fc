/*
 * Loads a main cast character's still images into whichever UITexture slots are assigned, then
 * plays their animation. SetTextures starts one asset load per assigned slot and counts the
 * requests, while a callback counts the loads that have finished. A coroutine polls until both
 * counts match, then shows the name and voice labels and calls the caller's action. PlayAnim can
 * be called on its own to play the clip.
 */
using UnityEngine;

public class TutorialCastSelectStillAnim : MonoBehaviour
{
    //====================================
    // inspector field
    //====================================
    [SerializeField]
    private Animation m_anim;
    [SerializeField]
    [Header("読み込まれる画像と変数名が対応しています。")]
    [Header("使用しない画像はNoneのままにしておいてください。")]
    private UITexture image1;
    [SerializeField]
    private UITexture image2;
    [SerializeField]
    private UITexture image3;
    [SerializeField]
    private UITexture star1;
    [SerializeField]
    private UITexture star2;
    [SerializeField]
    private UITexture star3;
    [SerializeField]
    private UITexture name;
    [SerializeField]
    private UITexture cv;

    //====================================
    // public function
    //====================================
    public void SetTextures(int id_, System.Action loadedAction_ = null)
    {
        if(!CharacterData.IsMaincast(id_))
        {
            Debug.LogError("指定されたIDのキャラはメインキャラではありません。");
            return;
        }

        m_loadedAction = loadedAction_;
        m_requestCount = 0;
        m_loadedCount = 0;
        // Name and voice textures stay hidden until every load has finished, so they never appear
        // half-loaded.
        if(name != null)
            name.gameObject.SetActive(false);
        if(cv != null)
            cv.gameObject.SetActive(false);

        if(image1 != null)
            LoadTexture(ref image1, "sel_chara_image1_chara" + (id_ - 1));
        if(image2 != null)
            LoadTexture(ref image2, "sel_chara_image2_chara" + (id_ - 1));
        if(image3 != null)
            LoadTexture(ref image3, "sel_chara_image3_chara" + (id_ - 1));
        if(star1 != null)
            LoadTexture(ref star1, "sel_chara_star_chara" + (id_ - 1));
        if(star2 != null)
            LoadTexture(ref star2, "sel_chara_star_chara" + (id_ - 1));
        if(star3 != null)
            LoadTexture(ref star3, "sel_chara_star_chara" + (id_ - 1));
        if(name != null)
            LoadTexture(ref name, "sel_chara_name_chara" + (id_ - 1));
        if(cv != null)
            LoadTexture(ref cv, "sel_chara_cv_chara" + (id_ - 1));

        // Activated before StartCoroutine, because Unity cannot start a coroutine on an inactive
        // object.
        gameObject.SetActive(true);

        // If no slot is assigned, both counts are 0 and the loop ends at once, so the callback
        // runs inside this call.
        StartCoroutine("WaitLoad");
    }

    private void LoadTexture(ref UITexture tex_, string name_)
    {
        ++m_requestCount;

        new TextureAssetCallBack(ref tex_, name_, LoadCallBack);
    }

    private void LoadCallBack(UITexture tex_)
    {
        ++m_loadedCount;
    }

    private void LoadedAllCallBack()
    {
        // Only the loaded count is cleared here. The next SetTextures call resets both counts.
        m_loadedCount = 0;
        if(name != null)
            name.gameObject.SetActive(true);
        if(cv != null)
            cv.gameObject.SetActive(true);

        if(m_loadedAction != null)
            m_loadedAction();
    }

    public void PlayAnim()
    {
        gameObject.SetActive(true);
        m_anim.Play();
    }

    //====================================
    // public getter/setter
    //====================================
    public bool IsPlayingAnim
    {
        get { return m_anim.isPlaying; }
    }

    //====================================
    // private function
    //====================================
    private System.Collections.IEnumerator WaitLoad()
    {
        // Waits one frame at a time until every requested texture has reported back through
        // LoadCallBack.
        while(m_requestCount > m_loadedCount)
        {
            yield return null;

        }
        LoadedAllCallBack();
    }


    //====================================
    // private variable
    //====================================
    private int m_requestCount;
    private int m_loadedCount;
    private System.Action m_loadedAction;
}
