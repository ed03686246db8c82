/*
 * Scrolls tickerObject left at tickerSpeed per second, and once its x passes the negative of its
 * start x, snaps it back to start so the text loops.
 */
using UnityEngine;
using UnityEngine.UI;
public class TickerText : MonoBehaviour
{
    public RectTransform tickerObject;
    Vector3 startPosition;
    public float tickerSpeed = 180f; // in pixels per second

    void Start()
    {
        startPosition = tickerObject.transform.localPosition;
    }

    void Update()
    {
        tickerObject.localPosition -= new Vector3(tickerSpeed * Time.deltaTime, 0);
        if (tickerObject.localPosition.x < -startPosition.x)
        {
            tickerObject.localPosition = startPosition;
        }
    }
}
