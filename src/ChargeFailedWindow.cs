/*
 * Rewrites the failure tip each time the panel is enabled, because OnEnable runs on every
 * activation.
 */
using UnityEngine;

public class ChargeFailedWindow : MonoBehaviour {

	public UILabel tipText;

	// Use this for initialization
	void Start () {
	}
	
	void OnEnable (){
        // Only these seven EQDTYPE values change the text; any other value keeps the label's
        // existing text.
        if (GameCommon.curQDType == EQDTYPE.ET_migu || GameCommon.curQDType == EQDTYPE.ET_unicom
            || GameCommon.curQDType == EQDTYPE.ET_MM || GameCommon.curQDType == EQDTYPE.ET_egame
            || GameCommon.curQDType == EQDTYPE.ET_anzhi || GameCommon.curQDType == EQDTYPE.ET_leshi || GameCommon.curQDType == EQDTYPE.ET_jinli)
        {
            tipText.text = "Charge Failed, please connect to GM.";
        }
    }
	
	void Update () {
	}
}
