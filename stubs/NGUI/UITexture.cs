// Stand-in for NGUI 2.x's UITexture: a widget showing a texture (its own, else its material's).
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;

	public Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	public Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return mMat != null ? mMat.mainTexture : null;
		}
		set { mTexture = value; }
	}
}
