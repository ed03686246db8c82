/*
 * Holds decorator data in one dictionary keyed by string.
 */
using System.Collections.Generic;

public class NDDecoratorsStore : NetworkDataStore
{
    public Dictionary<string, DecoratorData> decoratorInfo = new Dictionary<string, DecoratorData>();
}
