using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Runs in edit mode so layout events fire while editing as well as in play.
/// </summary>
[ExecuteInEditMode]
public class LayoutListener : UIBehaviour
{
    [HideInInspector] [SerializeField] private RectTransform _rectTransform;

    [SerializeField] private LayoutEvent _onDimensionsChanged;

    [SerializeField] private LayoutEvent _onChildHierarchyChanged;

    public LayoutEvent OnDimensionsChanged => _onDimensionsChanged;

    public LayoutEvent OnChildHierarchyChanged => _onChildHierarchyChanged;

    //Called when an editor variable changed
    private void OnValidate()
    {
        // Keeps a RectTransform already assigned in the inspector and fetches one only when empty.
        if (_rectTransform != null)
        {
            return;
        }

        //Try to fetch
        _rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// OnValidate runs only in the editor, so Start repeats it to fill the reference in builds.
    /// </summary>
    protected override void Start()
    {
        this.OnValidate();
        base.Start();
    }

    /// <summary>
    /// Both events pass the cached RectTransform; if none was found they pass null.
    /// </summary>
    protected override void OnRectTransformDimensionsChange()
    {
        _onDimensionsChanged.Invoke(_rectTransform);
    }

    protected virtual void OnTransformChildrenChanged()
    {
        _onChildHierarchyChanged.Invoke(_rectTransform);
    }

    [System.Serializable]
    public class LayoutEvent : UnityEvent<RectTransform>
    {
        // This is needed in order for Unity to serialize the class and its fields.
    }
}
