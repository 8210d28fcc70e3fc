/*
 * Draws a row of page-indicator dots for a scrolled transform and lights the dot for the current
 * page. Init sizes and lays out the dots from FullSize and PageSize. SetFirstPosFromTarget records
 * the scroll origin, and each frame Update turns the target's offset from that origin into a page
 * index. Each dot prefab needs children named On and Off.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollPointView : MonoBehaviour {
    public GameObject PointPrefab;
    public float IconSize = 30;
    //コンテンツの全てのサイズ
    public float FullSize;
    //1ページの単位
    public float PageSize;
    public float FirstPosX;

    public Transform target;
    private int page_max;
    List<GameObject> m_PageIconObjectList = new List<GameObject>();
    private int page_num = -1;



    public void Init() {
        if (PageSize >= 0 && FullSize >= 0) {
            // Rounds up so a partial last page still gets a dot: FullSize 1000 and PageSize 300
            // give 4 pages.
            page_max = Mathf.CeilToInt(FullSize / PageSize);
            //表示中ページにはinvalid
            page_num = -1;

            foreach (GameObject go in m_PageIconObjectList) {
                Destroy(go);
            }
            m_PageIconObjectList.Clear();

            for (int i = 0; i < page_max; ++i) {
                GameObject go = (GameObject)Instantiate(PointPrefab);
                go.transform.parent = this.transform;
                go.transform.localScale = new Vector3(1, 1, 1);
                // Centres the row on this object: 4 dots with IconSize 30 sit at -45, -15, 15 and
                // 45.
                go.transform.localPosition = new Vector3(-(page_max - 1) * IconSize * 0.5f + IconSize * i, 0, 0);
                go.name = "point" + i;
                m_PageIconObjectList.Add(go);
            }
        } else {
            page_num = -1;
            page_max = 0;
        }

    }

    public void SetFirstPosFromTarget() {
        FirstPosX = target.transform.localPosition.x;
    }

    void Update() {
        if (page_max>0) {

            // Moving the content left lowers target x, so pos grows from zero as the content
            // scrolls past its first position; with PageSize 300, a pos of 650 gives page 2.
            float pos = -target.localPosition.x + FirstPosX;

            //ページを取る
            int num = Mathf.FloorToInt(pos / PageSize);
            if(num < 0) {
                num = 0;
            }
            if(num >= page_max) {
                num = page_max - 1;
            }
            if (num != page_num) {
                //アップデートの検出
                if (page_num != -1) {
                    m_PageIconObjectList[page_num].transform.FindChild("On").gameObject.SetActive(false);
                    m_PageIconObjectList[page_num].transform.FindChild("Off").gameObject.SetActive(true);
                }


                page_num = num;
                m_PageIconObjectList[page_num].transform.FindChild("On").gameObject.SetActive(true);
                m_PageIconObjectList[page_num].transform.FindChild("Off").gameObject.SetActive(false);
            }

        }
    }
}
