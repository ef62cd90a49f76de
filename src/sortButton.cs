/*
 * Picks which gift checkbox starts selected from a saved PlayerPrefs flag, then re-lays out the
 * grid.
 */
using UnityEngine;

public class sortButton : MonoBehaviour {

	public GameObject xinshouGift;
	public UIGrid grid;
	public UICheckbox gift1Box;
	public UICheckbox gift2Box;
	public GameObject gift8;
    public GameObject gift8BG;

    void Awake ()
    {
		if (GameCommon.curQDType == EQDTYPE.ET_migu) {
			gift8.gameObject.SetActive(true);
            gift8BG.gameObject.SetActive(false);
		}
	}

    void InitPosition()
    {
    }

    public bool respwan()
    {
		// Only the exact stored text "true" counts; a missing key gives an empty string and so
		// false.
		bool isTrue = PlayerPrefs.GetString ("isTrue").Equals ("true");
		if (isTrue) {
			xinshouGift.SetActive (false);
			gift2Box.isChecked = true;
            gift2Box.gameObject.SetActive(true);

		} else {
			
			xinshouGift.SetActive (true);
			gift1Box.isChecked = true;
		}
		// Visibility changed above, so the grid is asked to reposition.
		grid.repositionNow = true;
		return isTrue;
	}

}
