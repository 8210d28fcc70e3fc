using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タスク（初期化・更新・終了の３つのデリゲート）を毎フレーム進める。
/// 各デリゲートは true を返すまで毎フレーム呼ばれ、true で次の段階へ進む。終了が true を返すとタスクは消える。
/// </summary>
public class UpdateSystemCtrl : MonoBehaviour
{
	/// <param name="value">タスク登録時に渡された値（省略時は登録したMonoBehaviour）</param>
	public delegate bool TaskDelegate(object value);

	private enum STEP
	{
		INIT,
		UPDATE,
		TERM,
		END,
	}

	private class Task
	{
		public TaskDelegate init;
		public TaskDelegate update;
		public TaskDelegate term;
		public object value;
		public STEP step;
	}

	private List<Task> m_taskList = new List<Task>();

	public void AddTask(TaskDelegate update, object value, TaskDelegate init, TaskDelegate term)
	{
		Task task = new Task();
		task.init = init;
		task.update = update;
		task.term = term;
		task.value = value;
		task.step = STEP.INIT;
		m_taskList.Add(task);
	}

	private void Update()
	{
		// Tasks added while this frame runs (a task may add the next one) start on the next frame.
		foreach (Task task in m_taskList.ToArray())
		{
			RunTask(task);
		}
		m_taskList.RemoveAll(t => t.step == STEP.END);
	}

	/// <summary>
	/// Calls each step at most once a frame; a step that returns true hands over to the next one
	/// in the same frame, and a missing delegate counts as finished.
	/// </summary>
	private void RunTask(Task task)
	{
		if (task.step == STEP.INIT)
		{
			if (task.init != null && !task.init(task.value))
			{
				return;
			}
			task.step = STEP.UPDATE;
		}
		if (task.step == STEP.UPDATE)
		{
			if (task.update != null && !task.update(task.value))
			{
				return;
			}
			task.step = STEP.TERM;
		}
		if (task.step == STEP.TERM)
		{
			if (task.term != null && !task.term(task.value))
			{
				return;
			}
			task.step = STEP.END;
		}
	}
}
