using UnityEngine;

public class BaseWindow : MonoBehaviour {
	public GameObject closeBtn;
	private bool isShow;
	
	public delegate void ShowWindowFunc();
	public delegate void CloseWindowFunc();
	public ShowWindowFunc showWindowFunc;
	public CloseWindowFunc closeWindowFunc;
	
	/// <summary>
	/// Gets a value indicating whether this window is show.
	/// </summary>
	/// <value><c>true</c> if this instance is show; otherwise, <c>false</c>.</value>
	public bool IsShow
	{
		get{
			return gameObject.activeInHierarchy;
		}
	}
	public void Awake(){
		if (closeBtn != null) {
			// Replaces any click handler already on the close button.
			UIEventListener.Get(closeBtn).onClick = closeWindow;
		}
	}
	public virtual void showWindow(){
        Inventory.Instance.KillGUI();

		// showWindowFunc runs only when WindowManager.open returns true.
		if (WindowManager.open(gameObject.name, this) && showWindowFunc != null) {
			showWindowFunc();
		}
	}
	
	/// <summary>
	/// The base only runs the callback and restores game mode; closing the object is left to
	/// overrides.
	/// </summary>
	public virtual void closeWindow(GameObject go){
		if (closeWindowFunc != null) {
			closeWindowFunc();
		}
        Inventory.Instance.GameMode();
	}
	
}
