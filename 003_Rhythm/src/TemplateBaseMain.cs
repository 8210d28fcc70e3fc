using UnityEngine;

/// @brief 基底クラス( テンプレート )
/// @date 2014/04/28
/// サンプルです。
/// このコードは削除して使用してください。
public class TemplateBaseMain : SystemCtrlBase
{	
	/// @var _controller
	/// @brief 最適化の為変数化
	private TemplateController _controller;
	
	/// <summary>
	/// The three task delegates are registered in update, init, term order.
	/// </summary>
	void Awake()
	{

		this._controller = this.Controller<TemplateController> ();

		// @brief タスクの登録
		this.AddTask(
			   new UpdateSystemCtrl.TaskDelegate( this.UpdateCheckFirstWork )
			 , new UpdateSystemCtrl.TaskDelegate( this.InitCheckFirstWork ) 
			 , new UpdateSystemCtrl.TaskDelegate( this.TermCheckFirstWork ) );
	}
	
	/// @fn bool InitCheckFirstWork(System.Object value)
	/// @param value 呼び出し元のMonobehaviour(this）が渡ってきます
	bool InitCheckFirstWork(System.Object value)
	{ 
		
		return true;
	}
	
	/// @fn bool UpdateCheckFirstWork(System.Object value)
	/// @param value 呼び出し元のMonobehaviour(this）が渡ってきます
	bool UpdateCheckFirstWork(System.Object value)
	{
	   	// Returning false here keeps the update task from reporting completion; the sample never
	   	// finishes this step.
	   	return false; 
	}
	
	/// @fn bool TermCheckFirstWork(System.Object value)
	/// @param value 呼び出し元のMonobehaviour(this）が渡ってきます
	bool TermCheckFirstWork(System.Object value)
	{ 
		return true;
	}	
}
