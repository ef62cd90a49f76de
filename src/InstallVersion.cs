/*
 * Works out the version the game was first installed at, only once, and caches it as the float
 * "Inst Version" in PlayerPrefs. Awake must run before Get, since Get may need the bundled version
 * text and the world manager.
 */
using UnityEngine;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Linq;

public class InstallVersion : MonoBehaviour {

public TextAsset version;
	public WorldManager worldManager;
	 static string versionText;
	

	 static WorldManager _worldManager;
	
	public void Awake() {
		versionText = version.text;
		_worldManager = worldManager;
	}
	
	 /// <summary>
	 /// Reads the first digits-dot-digits run, so "1.10 beta" gives 1.1 and "v2.3" gives 2.3; with
	 /// no match it returns 8. The invariant culture keeps "." as the separator.
	 /// </summary>
	 static float parse(string version) {
		string pattern = @"(\d+\.\d*).*";
		var match = Regex.Match(version, pattern);
		if(match.Success) {
			return float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
		}
		return 8f;
	}
	
	public static float Get () {
		
		if(PlayerPrefs.HasKey("Inst Version")) {
			return PlayerPrefs.GetFloat("Inst Version");
		}
		
		float result;
		
		// Saved characters or worlds, with no "Install Version" key, also give 8.
		string[] characters = CharPrefs.GetCharacters().ToArray();
		if(PlayerPrefs.HasKey("Install Version")) {
			string v = PlayerPrefs.GetString("Install Version");
			result = parse(v);
		} else if (characters.Count() > 0) {
			result = 8f;
		} else if (_worldManager.List() != null && _worldManager.List().Count > 0) {
			result = 8f;
		} else {
			result = parse(versionText);
		}
		Debug.Log("Install version is "+result);
		
		PlayerPrefs.SetFloat ("Inst Version", result);
		PlayerPrefs.Save ();
		
		return result;
	}
}
