// Stand-in for the NGUI 2.x members the account area's own classes use: UITexture keeps the texture it shows.
using UnityEngine;

public partial class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }
}
