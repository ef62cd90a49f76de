using UnityEngine;
/// <summary>
/// Shows a profile name. You can
/// use this with the [type]UIProfileStorage[-] to create a list of names.
/// </summary>
public class ProfileDisplay : MonoBehaviour {
    public delegate void OnClickDelegate(string str);
    public event OnClickDelegate OnClick;
    public event OnClickDelegate OnDelete;

	public UILabel label;

	void Start(){
	}
	
	/// <summary>
	/// Sets the text of the profile to the given string.
	/// </summary>
	/// <param name='str'>
	/// The profile name.
	/// </param>
	public void SetLabel(string str) {
		label.text = str;
	}
	
	
	/// <summary>
	/// Raises OnClick with the shown name, then logs a login; the "Register" pref makes the
	/// register call happen once per device, not once per profile.
	/// </summary>
	public void OnCharacterClick() {
		if(OnClick != null) {			
			OnClick(label.text);	
            if (PlayerPrefs.GetInt("Register") == 0) {
                LDReYun.GameRegister(TerrainLoader.Mode.ToString(), null, null, null);
                PlayerPrefs.SetInt("Register", 1);
            }

            LDReYun.GameLogin(null, null, TerrainLoader.Mode.ToString());
            // Login is counted for statistics only when the profile just loaded did not flag a
            // prefs error.
            if (!CharPrefs.Current().isPrefsError) {
                UmengStatistics.LoginWorldMode(TerrainLoader.Mode.ToString());
            }
        }
	}

	/// <summary>
	/// Passes the displayed name, so the label text is the key used to find the profile.
	/// </summary>
	public void OnDeleteClick() {
		if(OnDelete != null) {		
			OnDelete(label.text);
		}
	}
}
