/*
 * On Awake, sets the sibling IntPreference's max to ifSpec when the material has both normal and
 * spec atlases, or to ifNormal when it has only the normal atlas.
 */
using UnityEngine;

public class TerrainQualityCheck : MonoBehaviour {

	public Material terrainMat;	
	public int ifSpec;
	public int ifNormal;
	
	private IntPreference pref;
	// Use this for initialization

	void Awake () {
		pref=gameObject.GetComponent<IntPreference>();
		
		
		if(terrainMat!=null){
			if(terrainMat.GetTexture("_NormalAtlas")!=null && terrainMat.GetTexture("_SpecAtlas")!=null)
			{pref.max=ifSpec;}
			
			else if(terrainMat.GetTexture("_NormalAtlas")!=null && terrainMat.GetTexture("_SpecAtlas")==null) 
			{pref.max=ifNormal;}
		}

	}
}
