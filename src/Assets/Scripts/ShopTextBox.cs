/**
 Price tag over an item on the register counter; stays with the item that made it and shrinks when the camera zooms in
 */

using UnityEngine;
using System.Collections;

[System.Serializable]
public class ShopTextBox : MonoBehaviour {
	public Transform creator;
	
	private TextMesh textMesh;
	private Vector3 startScale;
	private Vector3 creatorOffset;
	private bool offsetSet = false;
	
	public virtual void Awake() {
		textMesh = (TextMesh)GetComponentInChildren(typeof(TextMesh));
		startScale = transform.localScale;
	}
	
	public virtual void SetText(string text) {
		textMesh.text = text;
	}
	
	public virtual void ScaleOnZoom(Vector3 scale) {
		transform.localScale = Vector3.Scale(startScale, scale);
	}
	
	public virtual void LateUpdate() {
		if(creator == null)
			return;
		if(!offsetSet) {
			creatorOffset = transform.position - creator.position;
			offsetSet = true;
		}
		transform.position = creator.position + creatorOffset;
	}
}
