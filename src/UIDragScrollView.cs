using UnityEngine;

/// <summary>
/// Attaching this script to a child of a scroll view will make it draggable.
/// Note that making a widget draggable using this script is not enough -- it also
/// requires some kind of a collider.
/// </summary>

public class UIDragScrollView : MonoBehaviour
{
    public bool findSubScrollView = false;
    //reference to the scrollview component to be found by the child.
    public UIScrollView scrollView;
    public UIScrollView scrollViewSub;

    [SerializeField]
    UIScrollView mScroll;	// Needed for backwards compatibility. Use 'scrollView' instead.

    UnityEngine.Transform _transform;
    UIScrollView scroll;



    bool mAutoFind = false;
    bool mStarted = false;

    void OnEnable()
    {
        //Cache self transform.
        _transform = transform;

        // Auto-upgrade
        if (scrollView == null && mScroll != null)
        {
            scrollView = mScroll;
            // Cleared so the upgrade happens only once.
            mScroll = null;
        }

        // A re-enable after Start searches again when the view was found from the parents or is
        // still missing, so a reparented item follows its new list. Before Start this is skipped
        // and Start searches instead.
        if (mStarted && (mAutoFind || scroll == null))
            FindScrollView();
    }

    /// <summary>
    /// Find the scroll view.
    /// </summary>

    void Start()
    {
        mStarted = true;
        FindScrollView();
    }

    /// <summary>
    /// Ensure that we have a scroll view reference.
    /// </summary>

    void FindScrollView()
    {
        // Find the scroll view on the parent
        UIScrollView drag = NGUITools.FindInParents<UIScrollView>(_transform);

        // Only a found or matching view counts as auto-found; a different view assigned in the
        // inspector is never replaced.
        if (scrollView == null || (mAutoFind && scrollView != drag))
        {
            scrollView = drag;
            mAutoFind = true;
        }
        else if (scrollView == drag)
        {
            mAutoFind = true;
        }

        scroll = scrollView;

        if (findSubScrollView)
        {
            if (scroll != null && scroll.transform.parent != null)
            {
                // The search starts at the parent so it skips the scroll view's own object and
                // finds an outer list.
                scrollViewSub = NGUITools.FindInParents<UIScrollView>(scroll.transform.parent);
            }
        }
    }

    /// <summary>
    /// Notify the scroll views when the press event gets sent.
    /// </summary>

    void OnPress(bool pressed)
    {
        // If the scroll view has been found through the parent hierarchy, this isn't desired
        if (mAutoFind && scroll != scrollView)
        {
            scroll = scrollView;
            mAutoFind = false;
        }

        if (scrollView && enabled && NGUITools.GetActive(gameObject))
        {
            scrollView.Press(pressed);

            // After release, an auto-found view is looked up again, so moving the item between
            // presses takes effect.
            if (!pressed && mAutoFind)
            {
                scrollView = NGUITools.FindInParents<UIScrollView>(_transform);
                scroll = scrollView;
            }
        }

        if (scrollViewSub && enabled && NGUITools.GetActive(gameObject))
        {
            scrollViewSub.Press(pressed);
        }
    }

    /// <summary>
    /// Notify the drag scroll view when the drag event gets sent.
    /// </summary>

    void OnDrag(Vector2 delta)
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Drag();
        }
        if (scrollViewSub && NGUITools.GetActive(this))
        {
            scrollViewSub.Drag();
        }
    }

    /// <summary>
    /// Notify the drag scroll view when the scroll event occurs.
    /// </summary>

    void OnScroll(float delta)
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Scroll(delta);
        }
        if (scrollViewSub && NGUITools.GetActive(this))
        {
            scrollViewSub.Scroll(delta);
        }
    }
}
