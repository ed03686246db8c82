/*
 * MonoBehaviour base whose virtual OnDestroyNotification hook does nothing unless overridden.
 */
using UnityEngine;

public class BPBehaviour : MonoBehaviour
{
    public virtual void OnDestroyNotification()
    {

    }
}
