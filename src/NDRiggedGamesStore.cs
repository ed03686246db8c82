/*
 * Defines a store holding RiggedGameData entries under integer keys.
 */
using System.Collections.Generic;

public class NDRiggedGamesStore : NetworkDataStore
{
    public Dictionary<int, RiggedGameData> riggedGames = new Dictionary<int, RiggedGameData>();
}
