// Stand-in for tk2d's sprite and UI scripts: a UI item the host can touch, a text mesh, and a
// sprite animator that keeps the frame it is set to.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {
	public event System.Action<tk2dUIItem> OnClickUIItem, OnDownUIItem, OnUpUIItem;
	// A touch: down, up, then click.
	public void Click() {
		OnDownUIItem?.Invoke(this);
		OnUpUIItem?.Invoke(this);
		OnClickUIItem?.Invoke(this);
	}
}

public class tk2dTextMesh : MonoBehaviour {}

public class tk2dSpriteAnimator : MonoBehaviour {
	public int CurrentFrame;
	public void SetFrame(int frame) { CurrentFrame = frame; }
}
