// Stands in for the UI toolkit's UIDragDropItem: an object the player drags (a copy of it with
// cloneOnDrag) on the drag messages it receives, and drops on a container or back where it was.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    // Drag a copy and leave this one in place.
    public bool cloneOnDrag;

    bool mDragging;
    bool mIsClone;
    bool mDroppedOnContainer;
    Transform mParent;
    Vector3 mStartPos;

    protected virtual void Start() { }

    protected virtual void OnDragStart()
    {
        if (!enabled || mDragging) return;
        StartDragging();
    }

    // Begins a drag of this object or, with cloneOnDrag, of a new copy under the same parent.
    protected virtual void StartDragging()
    {
        if (cloneOnDrag)
        {
            GameObject clone = NGUITools.AddChild(transform.parent != null ? transform.parent.gameObject : null, gameObject);
            clone.transform.localPosition = transform.localPosition;
            UIDragDropItem item = clone.GetComponent<UIDragDropItem>();
            if (item == null) return;
            item.cloneOnDrag = false;
            item.mIsClone = true;
            item.mDragging = true;
            item.OnDragDropStart();
            return;
        }
        mDragging = true;
        OnDragDropStart();
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (!mDragging) return;
        transform.localPosition = transform.localPosition + new Vector3(delta.x, delta.y, 0f);
    }

    protected virtual void OnDragEnd()
    {
        if (!mDragging) return;
        mDragging = false;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void OnDragDropStart()
    {
        mDragging = true;
        mParent = transform.parent;
        mStartPos = transform.localPosition;
    }

    // Dropped on surface: under the container there, else back where it started.
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        mDragging = false;
        UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        mDroppedOnContainer = container != null;
        if (container != null)
        {
            Transform target = container.reparentTarget != null ? container.reparentTarget : container.transform;
            if (transform.parent != target) transform.parent = target;
        }
        else
        {
            if (transform.parent != mParent) transform.parent = mParent;
            transform.localPosition = mStartPos;
        }
        OnDragDropEnd();
    }

    protected virtual void OnDragDropEnd()
    {
        // a dragged copy that found no container is gone once dropped
        if (mIsClone && !mDroppedOnContainer) NGUITools.Destroy(gameObject);
    }
}
