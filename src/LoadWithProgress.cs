using UnityEngine;

/// <summary>
/// The loading bar shown while a level loads; the loader writes the progress into it.
/// </summary>
public class LoadWithProgress : MonoBehaviour
{
    public UILabel lable;
    public UISlider slider;
}
