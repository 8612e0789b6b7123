/*
 * Shows one string through a list of TextMesh components and keeps their font, character size and
 * sorting in step. Check fills the list and applies those settings on Awake, which also runs in
 * the editor because of ExecuteInEditMode. SetText then writes the same text into every mesh, and
 * Enable and Disable toggle their renderers.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TextLabel : MonoBehaviour
{
	public Font font;
	public float characterSize;
    public string text = string.Empty;
    /// <summary>
    /// Check fills this from child meshes only when it is empty.
    /// </summary>
    public List<TextMesh> TextMeshes = new List<TextMesh>();

    /// <summary>
    /// When no meshes are assigned, collects the child TextMeshes and takes the font from the first
    /// one. With characterSize 0 the meshes keep their own font and size; with no font, only their
    /// own font.
    /// </summary>
    private void Check()
    {
        if (TextMeshes.Count == 0)
        {
            var meshes = base.gameObject.GetComponentsInChildren<TextMesh>();
            foreach (var mesh in meshes)
            {
                TextMeshes.Add(mesh);
                if (font == null) font = mesh.font;
            }
        }

        if (characterSize > 0)
        {
            foreach (var TextMesh in TextMeshes)
            {
                if (TextMesh != null)
                {
                    if (font != null)
                    {
                        TextMesh.font = font;
                        TextMesh.GetComponent<MeshRenderer>().material = font.material;
                    }
                    TextMesh.characterSize = characterSize;
                }
            }
        }

        // This object's own RendererSortLayerScript, if present, supplies the sorting layer and
        // order copied to every one found beneath it.
        var textMesh = GetComponent<RendererSortLayerScript>();
        if (textMesh != null)
        {
            foreach (var meshRenderer in GetComponentsInChildren<RendererSortLayerScript>())
            {
                meshRenderer.sortingLayerName = textMesh.sortingLayerName;
                meshRenderer.sortingOrder = textMesh.sortingOrder;
            }
        }

    }

    private void Awake()
    {
        Check();
    }

    /// <summary>
    /// During play, the meshes are rewritten only when the stored text differs; in edit mode they
    /// are always rewritten.
    /// </summary>
    public void SetText(int newText)
    {
        if (this.text != newText.ToString() || !Application.isPlaying)
        {
            text = PrepareText(newText.ToString());
            foreach (var TextMesh in TextMeshes)
            {
                if (TextMesh != null)
                {
                    TextMesh.text = text;
                }
            }
        }
    }

    private string PrepareText(string toString)
    {
        // Turns the two characters backslash and n into a real line break, so Line1\nLine2 shows
        // on two lines.
        toString = toString.Replace(@"\n", "\n");
        return toString;
    }

    public void SetText(string newText)
    {
        if (this.text != newText || !Application.isPlaying)
        {
            text = PrepareText(newText);
            foreach (var TextMesh in TextMeshes)
            {
                if (TextMesh != null)
                {
                    TextMesh.text = text;
                }
            }
        }
    }

    /// <summary>
    /// Hides the meshes by disabling their renderers; the text and GameObjects stay as they are.
    /// </summary>
    public void Disable()
    {
        foreach (var TextMesh in TextMeshes)
        {
            if (TextMesh != null)
            {
                TextMesh.GetComponent<MeshRenderer>().enabled = false;
            }
        }
    }

    public void Enable()
    {
        foreach (var TextMesh in TextMeshes)
        {
            if (TextMesh != null)
            {
                TextMesh.GetComponent<MeshRenderer>().enabled = true;
            }
        }
    }
}
