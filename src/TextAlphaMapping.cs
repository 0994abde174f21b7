/*
 * Every frame, including in the editor, writes alpha into the TextMesh's color and keeps its RGB.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextAlphaMapping : MonoBehaviour {
	public TextMesh text;
	public float alpha = 1f;
	
	void Update () {
		text.color = new Color(text.color.r,text.color.g,text.color.b,alpha);
	}
}
