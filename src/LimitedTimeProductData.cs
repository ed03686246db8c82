/*
 * Product record that adds an event name to the base fields.
 */
using System;

[System.Obsolete]
public class LimitedTimeProductData : AbstractProductData
{
    public string eventName;

    public LimitedTimeProductData() { }
}
