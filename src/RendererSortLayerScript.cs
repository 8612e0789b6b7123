using UnityEngine;

/// <summary>
/// Gives the renderer on this object a sorting layer and order, which Unity's inspector does not
/// show for mesh renderers. TextLabel copies the values of its own script onto its children's, so
/// they are applied again every frame.
/// </summary>
[ExecuteInEditMode]
public class RendererSortLayerScript : MonoBehaviour
{
	public string sortingLayerName = "Default";
	public int sortingOrder;

	void Awake()
	{
		Apply();
	}

	void Update()
	{
		Apply();
	}

	void Apply()
	{
		Renderer target = GetComponent<Renderer>();
		if (target != null)
		{
			target.sortingLayerName = sortingLayerName;
			target.sortingOrder = sortingOrder;
		}
	}
}
