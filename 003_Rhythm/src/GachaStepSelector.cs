/*
 * Pages a fixed row of step buttons over stepMax steps. ResetSelector works out the page count and
 * which page to show, numbers and places each button on that page, and updates the arrows. Button
 * clicks arrive by SendMessage as OnSelectButton, are forwarded to parentObject as OnChangeStep,
 * and redraw with that step selected while keeping the page. The arrows move one page at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaStepSelector : MonoBehaviour
{
	public GameObject parentObject;
	public UITable tabTable;
	public List< GachaStepSelectButton > buttonList;
	public GameObject arrowLeft;
	public GameObject arrowRight;

	public UILabel nowStepText;
	public UILabel arrowLeftText;
	public UILabel arrowRightText;


	//ここから本体

	private int stepMax = 1;
	private int currentStep = -1;
	private int selectStep = -1;
	private int selectPage = -1;
	private int pageMax = 1;

	public void Init(int _stepMax , int _currentStep = 1 )
	{
		ResetSelector( _stepMax , _currentStep , _currentStep);
	}


	private void ResetSelector(int _stepMax, int _currentStep , int _selectStep,int _selectPage = -1)
	{
		stepMax = _stepMax;
		currentStep = _currentStep;
		selectStep = _selectStep;

		nowStepText.text = string.Format( "現在のステップ:{0}",_currentStep );

		// Page count is a ceiling division: 12 steps on 5 buttons give (12+4)/5 = 3 pages.
		int buttonNum = buttonList.Count;

		//全ステップ数を表示限界数で割って端数を切り上げ、ページ総数を出す。
		pageMax = (_stepMax + (buttonNum-1) ) / buttonNum;

		int page = 1;

		if (_selectPage < 0 )
		{
			//現在ステップが表示されるページにする。
			bool bFin = false;
			// Without a requested page, advances to the first page whose last slot reaches
			// currentStep: step 7 with 5 buttons stops at page 2, and a step of 0 or less stays on
			// page 1.
			do 
			{
				if (_currentStep <= (page*buttonNum))
				{
					bFin = true;
				}
				else
				{
					page++;
				}
			}while( bFin == false );
		}
		else
		{
			//ページが指定されているのでこっちを採用
			page = _selectPage;
		}

		selectPage = page;


		//処理整理用
		int disp = 1;
		// Buttons shown on this page: page 3 of 12 steps with 5 buttons shows 12-10 = 2, and the
		// rest are hidden but still numbered.
		disp = _stepMax - ((page-1)*buttonNum);	//最大値 - すでに表示したステップ数
		if ( disp > buttonNum )
		{
			disp = buttonNum;
		}

		//ボタンの配列位置、表示位置
		const float defPosX = 31.0f;
		const float defPosY = -29.0f;
		const float modPosX = 60.0f;
		float posX = defPosX;
		float posY = defPosY;
		int idx = 0;
		// Buttons are laid out 60 apart from x = 31 in list order; a null entry uses up its step
		// number but takes no position.
		foreach( var i in buttonList )
		{
			if (i != null)
			{
				int step = idx+1+((page-1)*buttonNum);

				//最大値に応じて数が変動するのでこちらを採用
				i.Init( step , ( idx < disp )  , ( step == currentStep ), ( step == selectStep ) );
				Vector3 pos = i.gameObject.transform.localPosition;
				pos.x = posX;
				pos.y = posY;
				i.gameObject.transform.localPosition = pos;

				posX += modPosX;
			}
			idx++;
		}

		ResetArrow();
	}


	//次へ戻すボタン
	private void ResetArrow()
	{
		//1ページしかないてめーはいらねぇ
		if ( pageMax <= 1 )
		{
			arrowLeft.SetActive( false );
			arrowRight.SetActive( false );
			return;
		}

		if ( selectPage < pageMax  )
		{
			arrowRight.SetActive( true );
			// Each arrow label shows the page that arrow leads to, out of pageMax.
			arrowRightText.text = string.Format( "{0}/{1}" , selectPage+1 , pageMax );
		}
		else
		{
			arrowRight.SetActive( false );
		}

		if ( selectPage > 1 )
		{
			arrowLeft.SetActive( true );
			arrowLeftText.text = string.Format( "{0}/{1}" , selectPage-1 , pageMax );
		}
		else
		{
			arrowLeft.SetActive( false );
		}
	}

	//----------------------------------------
	//以下ガチャメインパネルクラスから移設
	//----------------------------------------
	//それぞれのステップが選択された時
	private void OnSelectButton(int _step)
	{
		Debug.Log( "OnSelectButton step = " + _step );

		if ( parentObject != null )
		{
			parentObject.SendMessage( "OnChangeStep", _step );
		}

		//見た目上の選択状態として飛ばす
		ResetSelector( stepMax , currentStep , _step , selectPage );
	}


	public void PressArrowRight()
	{
		Debug.Log( "PressArrowRight" );
		if ( selectPage < pageMax  )
		{
			// Keeps the selected step while changing the page.
			ResetSelector( stepMax , currentStep , selectStep , selectPage+1 );
		}
	}

	public void PressArrowLeft()
	{
		Debug.Log( "PressArrowLeft" );
		if ( selectPage > 1 )
		{
			ResetSelector( stepMax , currentStep , selectStep , selectPage-1 );
		}
	}


}
