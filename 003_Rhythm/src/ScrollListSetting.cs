/*
 * Start moves each object in SortObjectList under scrollView and stacks them downward at a fixed
 * spacing. It also makes sure each object has a UIDragScrollView pointing at that view, so
 * dragging on an item scrolls the list. Nothing happens when scrollView is null, and the Press
 * handlers only log.
 */
using UnityEngine;

/** スクロールリストの設定 */
public class ScrollListSetting : MonoBehaviour
{
	//UIScrollView
	public UIScrollView	scrollView;	
	public GameObject[]	SortObjectList;	
	
	public float ObjectDrawStart = -20f;
	public float ObjectDrawHeight = 45f;

	// 初期化AWAKEメソッド
	void Awake()
	{
	}

	// 初期化STARTメソッド
	void Start()
	{
		//スクロールビューの設定
		if (scrollView != null)
		{
			// SortObjectList must be non-null here; an empty array simply places nothing.
			for(int i = 0; i < SortObjectList.Length; i++){
				var Target = SortObjectList[i];
				
				//親の設定
				Target.transform.parent = this.scrollView.transform;
				// With the defaults, index 0 sits at y = -20, index 1 at -65 and index 2 at -20 -
				// 90 = -110.
				Target.transform.localPosition = new Vector3( 0, ObjectDrawStart + ObjectDrawHeight * i * -1, 0 );
				Target.transform.localScale = new Vector3( 1, 1, 1 );
				//ドグラーの設定 -> スクロールビューの動かすための当たり判定
				
				var DragScrolCtrl = Target.GetComponent<UIDragScrollView>();
				// An existing drag component is reused, so the object never ends up with a second
				// one.
				if( DragScrolCtrl == null )
				{
					DragScrolCtrl = Target.AddComponent<UIDragScrollView>();	
				}
				DragScrolCtrl.scrollView = this.scrollView;
			}
		}
	}

	// 更新処理
	void Update ()
	{
	}
	
	//UI選択関連
	public void PressOpenDeckRename()
	{
		Debug.Log("PressOpenDeckRename");	
	}
	public void PressOpenDeckChangeLeft()
	{
		 Debug.Log("PressOpenDeckChangeLeft");	
	}
	public void PressOpenDeckChangeRight()
	{
		Debug.Log("PressOpenDeckChangeRight");	
	}
}
