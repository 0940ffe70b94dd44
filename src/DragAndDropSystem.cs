using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drag and drop system.
/// </summary>
public class DragAndDropSystem : MonoBehaviour
{
    /// <summary>
    /// The drag type.
    /// </summary>
    public TypeDrag DragType;

    /// <summary>
    /// The use drag and drop.
    /// </summary>
    public bool UseDragAndDrop = true;

    /// <summary>
    /// The drag item tag.
    /// </summary>
    public string DragTag = "DragItem";

    /// <summary>
    /// Finds the UI elements under the pointer that carry the drag tag.
    /// </summary>
    void DragAndDrop()
    {
        // When disabled, no raycast runs at all.
        if (UseDragAndDrop)
        {
            // EventSystem.current must be set, so the scene needs an active EventSystem or this
            // fails.
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            // Input.mousePosition is in screen pixels with the origin at bottom-left, which
            // matches what UI raycasters expect.
            pointer.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            // This can report several overlapping UI objects. Every one whose tag matches is
            // handled, not only the topmost.
            EventSystem.current.RaycastAll(pointer, results);

            foreach (RaycastResult result in results)
            {
                if (result.gameObject.tag == DragTag)
                {
                    switch (DragType)
                    {
                        case TypeDrag.DragOne:
                            {
                                break;
                            }

                        case TypeDrag.DragTwo:
                            {
                                break;
                            }
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
        }

        if (Input.GetMouseButtonUp(0))
        {
        }
    }
}
