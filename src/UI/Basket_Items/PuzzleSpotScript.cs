/*
 * Marks one board slot a piece can fill, recording the value and piece type it currently holds,
 * with -1 meaning empty, plus a blank label made on Awake.
 */
using UnityEngine;

[System.Serializable]
public class PuzzleSpotScript : MonoBehaviour 
{	
	/// <summary>
	/// PuzzleItem writes the claiming piece's value here and resets it to -1 when a wrong piece
	/// leaves.
	/// </summary>
	public int		myValue		=	-1;
	/// <summary>
	/// Compared with a piece's type to judge placement, and used to index the controller's
	/// spotOriginX.
	/// </summary>
	public int		myId;
	
	public PuzzlePart puzzlePosition;
	
	public TextMesh valueText;
	
	public int		reqValue	=	-1;
	
	public int		myHeldPieceType	=	-1;
	
	public float	collisionTimer;
	
	
	
	public virtual 	void Start()
	{
	}
	
	public virtual	void Awake()
	{
		valueText	=	Add3DText(transform.position);
	}
	
	public virtual TextMesh Add3DText (Vector3 pos) 
	{
		GameObject go=new GameObject();
		go.transform.position =	pos;
		go.transform.parent	 =	transform;
		
		TextMesh textMesh =	go.AddComponent<TextMesh>();
		MeshRenderer meshRenderer = null;
		meshRenderer = go.GetComponent("MeshRenderer") as MeshRenderer;
		if(meshRenderer == null)
			meshRenderer = go.AddComponent<MeshRenderer>();
		
		textMesh.font =	StaticController.instance.fontLarge;
		textMesh.characterSize =	0.25f;
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.alignment = TextAlignment.Center;
		textMesh.offsetZ =	-(0.01f);
		textMesh.lineSpacing =	1.2f;
		textMesh.text =	"";
		
		meshRenderer.material =	StaticController.instance.fontMaterialLarge;
		meshRenderer.material.SetColor("_Color", Color.white);
				
		return	textMesh;
	}


}
