// Stand-in for Stan's mobile camera plugin: its singleton base and the camera service that saves pictures to the
// device gallery. The gallery here is a folder under the data folder.
using System;
using System.IO;
using UnityEngine;

/// <summary>The one T in the scene, made on an object of its own the first time it is asked for.</summary>
public abstract partial class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T mInstance;

    public static T instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
                if (mInstance == null) mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return mInstance;
        }
    }
}

public partial class UM_Camera : SA_Singleton<UM_Camera>
{
    static string GalleryFolder
    {
        get { return Path.Combine(Application.persistentDataPath, "Gallery"); }
    }

    /// <summary>Saves the picture as a PNG in the gallery folder, named by the time it was taken.</summary>
    public void SaveImageToGalalry(Texture2D image)
    {
        Directory.CreateDirectory(GalleryFolder);
        string file = Path.Combine(GalleryFolder, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
        File.WriteAllBytes(file, image.EncodeToPNG());
    }
}
