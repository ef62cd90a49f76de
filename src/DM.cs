/*
 * Shows one danmaku message, wrapping its text in an NGUI color tag.
 */
using UnityEngine;

public class DM : MonoBehaviour {
	public UILabel label;
	public DM(){
	}
	public void Init(string text,string color){
		label.text = string.Format("[{0}]{1}[-]",color,text);
	}
}
