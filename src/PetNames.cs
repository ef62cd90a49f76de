/*
 * Keeps one player-chosen name per pet type in a static array shared by all instances. Names load
 * from CharPrefs with localized defaults. A rename that passes FilterHelper is stored for the
 * current type, saved, and broadcast as ReloadNames through mobManager's hierarchy.
 */
using UnityEngine;
using System;

public class PetNames : MonoBehaviour 
{
	public enum Type
	{
		Dragon,
		Spider,
		Alien_Dog,
		Dog,
		Cat,
		Mech,
		Snowman,
		
		Phenix,
		PhenixWhite,
		PhenixBlue,
		PhenixPurple,
		PhenixOrange,
		/// <summary>
		/// Count marker that sizes the name array. The save and load loops skip it.
		/// </summary>
		Length,
	}

	/// <summary>
	/// Selects which type a rename applies to.
	/// </summary>
	public static Type current = Type.Dragon;

	/// <summary>
	/// One name for each type before Length.
	/// </summary>
	private static string[] petNames = new String[(int)Type.Length];

	public GameObject mobManager;

	public UILabel petInputLabel;

	public void Start()
	{
		LoadNames();
	}

	public static string GetPetName(PetNames.Type pet)
	{
		return petNames[(int)pet];
	}


	public void OnChangePetName()
	{
        string result = String.Empty;
        if (!FilterHelper.Checking(petInputLabel.text, ref result))
        {
            // A rejected name shows the filter's message and leaves the stored name unchanged.
            Notify.Notification(result, Color.red, 2f);
        }
        else
        {
            petNames[(int)current] = petInputLabel.text;
            this.SaveNames();
        }

		// The input is cleared and the game mode restored whether or not the rename succeeded.
		petInputLabel.text = string.Empty;
        GameObject.FindGameObjectWithTag("Settings").GetComponent<Inventory>().GameMode();
	}

	public void SaveNames()
	{
		foreach (var pet in (PetNames.Type[]) Enum.GetValues(typeof(PetNames.Type)) )
		{
            if (pet != PetNames.Type.Length)
            {
                // The key is the enum name plus "_Name", for example "Dog_Name".
                CharPrefs.Current().SetString(pet.ToString() + "_Name", petNames[(int)pet]);
            }
		}
		mobManager.BroadcastMessage("ReloadNames", SendMessageOptions.DontRequireReceiver);
	} 

	public void LoadNames()
	{
		foreach (var pet in (PetNames.Type[]) Enum.GetValues(typeof(PetNames.Type)) )
		{
			if (pet != PetNames.Type.Length)
			{
				var key = pet.ToString();
				// With nothing saved, the name comes from T.Mobs with the key plus "_Pet", for
				// example "Dog_Pet".
				petNames[(int)pet] = CharPrefs.Current().GetString(key + "_Name", T.Mobs(key + "_Pet"));
			}
		}
	}
}
