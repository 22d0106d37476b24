using UnityEngine;
//fades between obstructing view and not
[System.Serializable]
public class ColorController : MonoBehaviour
{
	public bool debug;
	public bool setAlpha = true; //Set the transparenct of the obstruction.
	public bool isHit; //Is the object in the range of the camera and in the way?
	bool restored = true; //Is the object returned to its original form?
	bool display = true; //Is the object displaying?
	Color[] colors;
	float curAlpha = 1.0f;
	//Shaders used for making the objects transparent.
	Shader transparentShader;
	Shader opaqueShader;
		
	public virtual void  Start ()
	{
		transparentShader = Shader.Find("Norvivia/Transparent/LitGradient");
		opaqueShader = Shader.Find("Norvivia/Transparent/Lit");
		// Colors are cached per slot of sharedMaterials, so the material count must not change
		// after Start.
		colors = new Color[renderer.sharedMaterials.Length];
		for (int i = 0;i < renderer.sharedMaterials.Length;i++)
		{
			colors[i] = renderer.sharedMaterials[i].color;
		}
	}

	public virtual void  Update ()
	{
		//Only fade the object if alpha changes are enabled.
		if (setAlpha) {
			//If the object is in the camera view and being hit...
			if (isHit){
				//Fade the object out until we are at the minimum alpha (Almost invisible)
				curAlpha = Mathf.MoveTowards(curAlpha,0.0f,0.1f);
				// Steps 0.1 per frame, not per second, so a full fade takes 10 frames whatever the
				// frame rate.
				SetTransparency(curAlpha);
				if (curAlpha == 0.0f){
					// Clearing isHit at zero makes the wall fade back unless the camera ray sets
					// it again.
					isHit = false;
				}
				restored = false;
				//restores the object's state;
			}else if (!restored){
				//Fade the object back in return to its normal state.
				curAlpha = Mathf.MoveTowards(curAlpha,1.0f,0.1f);
				SetTransparency(curAlpha);
				if (curAlpha == 1.0f){
					// The opaque shader goes back only once alpha is fully 1.
					restored = true;
					//Restore the shaders and revert its material.
					SetOpaque();
				}
			}
		}
	}

	public virtual void  SetTransparency (float newAlpha)
	{
		for (int i = 0; i < renderer.sharedMaterials.Length; i++){
      		Color color = colors[i];
            color.a = newAlpha;
            // Writing to sharedMaterials changes every renderer that shares these materials.
            renderer.sharedMaterials[i].SetColor("_Color", color);
            renderer.sharedMaterials[i].shader = transparentShader;
        }
	}

	public virtual void  SetOpaque ()
	{
		for (int i = 0; i < renderer.sharedMaterials.Length; i++){
            renderer.sharedMaterials[i].SetColor("_Color", colors[i]);
            renderer.sharedMaterials[i].shader = opaqueShader;
        }
	}
}
