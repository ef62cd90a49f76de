/*
 * Holds inspector toggles and a diamond amount; Update is empty, so nothing here acts on them.
 */
using UnityEngine;


public class LDTestTools : MonoBehaviour
{
	public bool deleteAll;
	public bool initEveryDay;
	public bool addDiamond;
	public int Diamond = 10000;
	void Update()
    {
    }
    

}
