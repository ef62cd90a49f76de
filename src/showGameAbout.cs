/*
 * Hides this object on start for the listed channel types and shows it for all others.
 */
using UnityEngine;

public class showGameAbout : MonoBehaviour
{
	// Use this for initialization

	void Start ()
	{
	    bool isShow = !(GameCommon.curQDType == EQDTYPE.ET_jinli || GameCommon.curQDType == EQDTYPE.ET_uc ||
	                  GameCommon.curQDType == EQDTYPE.ET_wandoujia || GameCommon.curQDType == EQDTYPE.ET_vivo ||
	                  GameCommon.curQDType == EQDTYPE.ET_oppo || GameCommon.curQDType == EQDTYPE.ET_huawei);
        gameObject.SetActive(isShow);
	}
}
