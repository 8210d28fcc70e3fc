/*
 * Shows a message on a UILabel one character at a time and runs bracketed script tags in the text
 * as it reaches them. Callers register tag handlers with SetScriptWork, set a label, start a
 * message with SetMessage, then call UpdateMessageScript every frame. Each update does one of
 * three things: counts down a pending wait, runs the tags at the current position, or adds the
 * next character once the delay has passed. At the end the finish callback runs, and later updates
 * do nothing until SetMessage is called again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MessageScriptCtrl {

	/// <summary>
	/// A handler returns true to pause output at its tag. The position has already moved past the
	/// tag, so a later update carries on after it.
	/// </summary>
	public delegate bool ScriptWorkCallback(List<System.Object> valueList_);

	private Hashtable     					m_scriptWorkHash;
	private UILabel							m_targetLabel;
	private EventDelegate					m_finishCallback;

	private string							m_message;
	private string							m_dispMessage;
	private int 							m_msgDispLoc;
	private float 							m_msgDispTime;

	private float							m_waitMsg;

	private float 							m_msgDispTimeSetting = 0.05f;

	private bool							m_isWorkFinish;

	public void SetScriptWork(string key_, ScriptWorkCallback cb_) {
		if(this.m_scriptWorkHash == null) {
			this.m_scriptWorkHash = new Hashtable();
		}

		// Keys are stored in brackets so they match the parsed tag, so "wait" becomes "[wait]".
		// Hashtable.Add throws if the same key is registered twice.
		this.m_scriptWorkHash.Add("[" + key_ + "]", cb_);
	}

	public void SetDispTime(float time_) {
		this.m_msgDispTimeSetting = time_;
	}

	public void SetTargetLabel(UILabel label_) {
		this.m_targetLabel      = label_;
		this.m_targetLabel.text = string.Empty;
	}

	public UILabel GetTargetLabel() {
		return this.m_targetLabel;
	}

	public void SetFinishCallback(EventDelegate.Callback cb_) {
		this.m_finishCallback = new EventDelegate();
		// Only the target and method name are kept, so the callback's target must be a
		// MonoBehaviour for the cast to succeed.
		this.m_finishCallback.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
	}

	/// <summary>
	/// Passing null keeps the current text and position and only restarts the timer and clears the
	/// finished flag, so output resumes.
	/// </summary>
	public void SetMessage(string msg_) { 
		if(msg_ != null) {
			this.m_message        = msg_;
			this.m_dispMessage    = string.Empty;
			this.m_msgDispLoc     = 0;
		}
		this.m_msgDispTime    = Time.realtimeSinceStartup;
		this.m_isWorkFinish   = false;
	}

	public void SetWait(float wait_) {
		this.m_waitMsg = wait_;
	} 

	public void AddDispMessage(string msg_) {
		this.m_dispMessage += msg_;
	}

	/// <summary>
	/// Inserts text at the current read position, so it is shown next, before the remaining
	/// characters.
	/// </summary>
	public void AddMessage(ref string msg_) {
		string str = string.Empty;
		for(int idx = 0; idx < this.m_msgDispLoc; idx++) {
			str += this.m_message[idx];
		}
		str += msg_;

		for(int idx = this.m_msgDispLoc; idx < this.m_message.Length; idx++) {
			str += this.m_message[idx];
		}

		this.m_message = str;
	}

	private void UpdateMsgString() { 
		if(this.m_waitMsg > 0.0f) {
			this.m_waitMsg     -= (Time.realtimeSinceStartup - this.m_msgDispTime);
			this.m_msgDispTime  = Time.realtimeSinceStartup;
			return;
		}

		if(this.m_msgDispLoc >= this.m_message.Length) {
			if(this.m_finishCallback != null) {
				this.m_finishCallback.Execute();
			}
			this.m_isWorkFinish = true;
			return;
		}

		float time = Time.realtimeSinceStartup - this.m_msgDispTime;
		// At most one character is added per call, and only after m_msgDispTimeSetting seconds of
		// real time. With the default 0.05 that is at most about 20 characters a second.
		if(this.m_message.Length > this.m_msgDispLoc && time > this.m_msgDispTimeSetting) {
			while(this.m_message.Length > this.m_msgDispLoc) {
				if(this.m_message[this.m_msgDispLoc] == '[') {
					bool isWait = this.MsgScriptWork();
					if(isWait) {
						return;
					}
				} else {
					break;
				}

				if(this.m_msgDispLoc >= this.m_message.Length) {
					if(this.m_finishCallback != null) {
						this.m_finishCallback.Execute();
					}
					this.m_isWorkFinish = true;
					return;
				}
			}

			this.m_dispMessage += this.m_message[this.m_msgDispLoc];
			if(this.m_targetLabel != null) {
				this.m_targetLabel.text = this.m_dispMessage;
			}
			this.m_msgDispTime  = Time.realtimeSinceStartup;
			this.m_msgDispLoc  += 1;

			if(this.m_msgDispLoc >= this.m_message.Length) {
				if(this.m_finishCallback != null) {
					this.m_finishCallback.Execute();
				}
				this.m_isWorkFinish = true;
				return;
			}
		}

	}

	private bool MsgScriptWork() {

		List<System.Object> valueList = new List<System.Object>();

		var isNestScript = false;
		string msgTmp = null;
		int idx;

		msgTmp  = string.Empty;
		idx = 0;
		isNestScript = false;
		// Collects characters up to the closing bracket. A '[' after the first character marks a
		// nested tag, so its ']' does not end the outer tag.
		do {
			msgTmp += this.m_message[this.m_msgDispLoc];
			this.m_msgDispLoc++;

			if(idx > 0) {
				if(msgTmp[idx] == '[') {
					isNestScript = true;
				}
			}

			if(msgTmp[idx] == ']') {
				if(isNestScript) {
					isNestScript = false;
				} else {
					break;
				}
			}
			idx++;
		} while(true);

		string msgKey = msgTmp;
		// Splits "[wait:30]" into the key "[wait]" and the argument list {30}. A colon inside a
		// nested tag stays in the argument.
		if(msgTmp.Contains(":")) {
			msgKey = string.Empty;
			List<string> tmplist = new List<string>();
			string val = string.Empty;
			idx = 0;
			for(int idx2 = 0; idx2 < msgTmp.Length; idx2++) {
				if(msgTmp[idx2] == ':') {
					if(msgKey == string.Empty) {
						val += "]";
						msgKey = val;
						val    = string.Empty;
						idx    = 0;
					} else if(!isNestScript) {
						tmplist.Add(val);
						val = string.Empty;
						idx = 0;
					} else {
						val += msgTmp[idx2];
						idx++;
					}

				} else if(msgTmp[idx2] == ']') {
					if(isNestScript) {
						isNestScript = false;
						val += msgTmp[idx2];
						idx++;
					} else {
						tmplist.Add(val);
						break;
					}
				} else {
					val += msgTmp[idx2];
					if(idx2 != 0) {
						if(val[idx] == '[') {
							isNestScript = true;
						}
					}
					idx++;
				}
			}


			foreach(string tmp in tmplist) {
				// An argument starting with '@' is passed as a string without the '@'. Any other
				// argument must parse as an int, or int.Parse throws.
				if(tmp.StartsWith("@")) {
					valueList.Add(tmp.Substring(1));
				} else {
					valueList.Add(int.Parse(tmp));
				}
			}

		}

		// An unknown tag is logged and skipped, and returning false lets output continue.
		if(!this.m_scriptWorkHash.ContainsKey(msgKey)) {
			Debug.LogError("unknown message script. key = " + msgKey);
			return false;
		}

		Debug.Log("target work : " + msgKey);

		return (this.m_scriptWorkHash[msgKey] as ScriptWorkCallback).Invoke(valueList);
	}

	public void UpdateMessageScript() {
		if(this.m_isWorkFinish) {
			return;
		}
		this.UpdateMsgString();
	}
	
}
