/*
 * Reveals a string in an NGUI UILabel one character at a time, after an optional fixed head
 * prefix. SetText starts a run, Update appends characters as time builds up, and Skip or Clear end
 * the run early. All of them share the view_count cursor into text.
 */
using UnityEngine;


public class LabelTextAnim : MonoBehaviour {

    public UILabel target;

    public float speed = 0.2f;
    private float timer;
    private int view_count = 0;
    public int fontsize = 42;
    public string head = string.Empty;
    
    [Multiline]
    public string text = string.Empty;

    public void SetText(string _txt) {
        target.text = head;
        text = _txt;
        timer = 0;
        target.fontSize = fontsize;
        view_count = 0;
    }

    /// <summary>
    /// True once the cursor has passed every character, so an empty text counts as finished at
    /// once.
    /// </summary>
    public bool isFinished() {
        return view_count >= text.Length;
    }

    public void Skip() {
        if(!isFinished()) {
            target.text += text.Substring(view_count,text.Length -view_count);
            view_count = text.Length;
        }
    }

    public void Clear() {
        target.text = string.Empty;
        text = string.Empty;
        timer = 0;
        view_count = 0;
    }

	void Awake () {
	    if(target != null) {
            // Keeps the label's designed font size so that each SetText call restores it.
            fontsize = target.fontSize;
        }
    }


	void Update () {
        if(view_count < text.Length) {
            timer += Time.deltaTime;
            bool autosklip = false;
            // Each character costs speed seconds: with speed 0.2 and a 0.5 s frame, two characters
            // appear and 0.1 s carries over. No time is spent from a '[' through the next ']', so
            // a bracketed tag appears whole in one frame.
            while (timer >= speed && view_count < text.Length) {
                if (text[view_count] == '[') {
                    autosklip = true;
                }
                target.text += text[view_count];
                if (autosklip == false) {
                    timer -= speed;
                }
                if (text[view_count] == ']') {
                    autosklip = false;
                }
                ++view_count;
            }
        }
	}

}
