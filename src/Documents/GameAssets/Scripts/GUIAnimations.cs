/*
 * Keeps one running GUIAnim per name and id pair. PlayAnimation creates the entry on first use
 * from StaticController's template and draws its current frame, and Update advances every entry
 * each frame. The draw calls are GUI calls, so PlayAnimation belongs in OnGUI.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GUIAnimations : MonoBehaviour
{
	public List<GUIAnim> animations = new List<GUIAnim>();

	public virtual void Start () {
	}
	
	/// <summary>
	/// playOnce and delay take effect only when the entry is created. Later calls for the same name
	/// and id just draw its current frame.
	/// </summary>
	public virtual void PlayAnimation (Rect pos, string name, int id, bool playOnce, int delay) {
		for (var i = 0; i < animations.Count; i++) {
			var item = animations[i];
			if (item.m_name == name && item.m_id == id) {
				if (item.m_tileMap == true) {
					GUI.DrawTextureWithTexCoords(pos, item.GetImage(), item.GetTile());
				} else {
					GUI.DrawTexture(pos, item.GetImage(), ScaleMode.StretchToFill, true, 0);
				}
				return;
			}
		}
		var anim = StaticController.instance.GetAnimationByName(name);
		var addItem =
			new GUIAnim(
				name,
				anim.m_tileMap,
				anim.m_list,
				id,
				delay
			);
		addItem.SetPlayOnce(playOnce);
		// Each tile side is clamped to 1..2048; a template size of 0 by 4096 becomes 1 by 2048.
		addItem.m_tileSize = new Vector2(Mathf.Clamp(anim.m_tileSize.x, 1, 2048), Mathf.Clamp(anim.m_tileSize.y, 1, 2048));
		addItem.m_mapSize = anim.m_mapSize;
		// The new entry gets the template's image list by reference, not a copy.
		addItem.m_images = anim.m_images;
		animations.Add(addItem);
		if (addItem.m_tileMap == true) {
			GUI.DrawTextureWithTexCoords(pos, addItem.GetImage(), addItem.GetTile());
		} else {
			GUI.DrawTexture(pos, addItem.GetImage(), ScaleMode.StretchToFill, true, 0);
		}
	}
	
	public virtual GUIAnim GetAnimation (string name, int id) {
		for (var i = 0; i < animations.Count; i++) {
			var item = animations[i];
			if (item.m_name == name && item.m_id == id) {
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Removes only the first entry matching both name and id.
	/// </summary>
	public virtual void DumpAnimation (string name, int id) {
		for (var i = 0; i < animations.Count; i++) {
			var item = animations[i];
			if (item.m_name == name && item.m_id == id) {
				animations.Remove(item);
				break;
			}
		}
	}

	public virtual void DumpAnimationByName (string name) {
		for (var i = 0; i < animations.Count; i++) {
			if (animations[i].m_name == name) {
				animations.Remove(animations[i]);
				// Removal shifts later entries down one place, so the index steps back to check
				// the entry that moved into slot i.
				i--;
			}
		}
	}
	
	public virtual void Update () {
		for (var i = 0; i < animations.Count; i++) {
			animations[i].Update();
		}
	}
}
