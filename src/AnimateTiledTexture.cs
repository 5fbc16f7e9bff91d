using UnityEngine;
using System.Collections;

class AnimateTiledTexture : MonoBehaviour
{
	int index = 0;
	public int columns = 2;                                    // Number of columns in texture.
	public int rows = 2;                                       // Number of rows in texture.
	public float framesPerSecond = 10f;                        // Animation speed.

	void Start()
	{
		StartCoroutine(updateTiling());

		// Set tile size based on the number of columns and rows.
		Vector2 v = new Vector2(1f / columns, 1f / rows);
		// sharedMaterial changes every object that uses this material, not only this one.
		renderer.sharedMaterial.SetTextureScale("_MainTex", v);
	}

	private IEnumerator updateTiling()
	{
		while (true)
		{
			index++;
			if (index >= (rows * columns))
			{
				index = 0;
			}

			// X is the fractional part of index/columns and y is the row; with 2 columns, index 3
			// gives (0.5, 0.5).
			Vector2 offset = new Vector2((float)index / columns - (index / columns), (index / columns) / (float)rows);
			renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);

			yield return new WaitForSeconds(1f / framesPerSecond);
		}
	}
}
