/*
 * Moves its object to the last sibling every frame, so it draws above its siblings.
 */
using UnityEngine;

public class AlwaysOnTop : MonoBehaviour
{
    void Update()
    {
        transform.SetAsLastSibling();
    }
}
