/*
 * Requires a LineRenderer on the same object; constructor, Awake and Update are all empty.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LineRenderer))]
public class PiratesMapBorder : MonoBehaviour
{
    public PiratesMapBorder()
    {
    }  // Use this for initialization
    void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
