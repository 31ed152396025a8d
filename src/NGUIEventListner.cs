/*
 * Base listener with virtual, empty handlers for hover, select, press, click, drag and drop
 * events. OnDragStart records whether OnTryDragStart allowed the drag. OnDragEnd then calls
 * OnDragFinish only in that case.
 */
using UnityEngine;

public class NGUIEventListner : MonoBehaviour
{
	bool dragging = false;

	#region inherited events
	public virtual void OnHover(bool isOver)
	{
	}
	public virtual void OnSelect(bool match)
	{}
	public virtual void OnPress(bool isDown)
	{
    }
	public virtual void OnClick()
	{
	}
    public virtual void OnDoubleClick()
    {
    }
    public void OnDragStart()
	{
		dragging = OnTryDragStart ();
	}
	public virtual bool OnTryDragStart()
	{	// ドラッグが始まる前の判定
		// 優先度の関係上trueを返さないとOnDragFinishが呼ばれない
		return true;
	}
	public virtual void OnDragOut(GameObject dragged)
	{
	}
	public virtual void OnDragOver(GameObject dragged)
	{
	}
	public virtual void OnDrag()
	{
	}
	void OnDragEnd()
	{
        if (dragging == true)
        {
            this.OnDragFinish();
        }
	}
	public virtual void OnDragFinish()
	{
	}
	public virtual void OnDrop(GameObject dragged)
	{
	}
	#endregion
}
