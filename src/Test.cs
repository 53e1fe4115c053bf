/*
 * Registers handlers from a BaseView subclass, a click on one button and press-down and press-up
 * on another, each passed a string argument; the handlers write to the console.
 */
using UnityEngine;
using BH.Core.Base;

public class Test : BaseView {

	public GameObject button;
	public GameObject button1;

	void Awake(){
		AddButtonEvent (button, OnClick, "我点击了");
		AddButtonPressDownEvent (button1, OnPressDown, "我按下了");
		AddButtonPressUpEvent (button1, OnPressUp, "我抬起了了");
	}

	void OnPressUp(GameObject btn,object sender){
		Debug.Log ("我抬起了了");
	}

	void OnPressDown(GameObject btn,object sender){
		Debug.Log ("我按下了");
	}

	void OnPress(GameObject btn,object sender){
		Debug.Log (sender);
	}
	void OnClick(GameObject btn,object sender){
		Debug.Log (sender);
	}
}
