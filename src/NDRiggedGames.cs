/*
 * Loads server entries that tie a future game count to a number of bingos and a probability, and
 * answers whether the player's next game matches one of them. ValidateResponse accepts the
 * response shape, and then ProcessResponse rebuilds the store from the "data" array.
 * CheckForRiggedGame looks up the entry for the player's "played_game" count plus one. Configure
 * either creates the loader or reconfigures the existing one through the same reference.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A NetworkData subclass that contains predefined configuration for game rigging that was set up in the CMS.
/// Separate from NDGameData, which contains information about the Stage/Variant.
/// Used to determine what kind of game will be played.
/// </summary>
public class NDRiggedGames : NetworkData
{
    public NDRiggedGames(string dataTag, string urlPath) : base("NDRiggedGames", dataTag, urlPath)
    {
        requestType = VelrilixRequestType.GET;
    }

    /// <summary>
    /// The ref parameter lets a caller keep a single field: it is created on the first call, and
    /// later calls reuse that instance instead of replacing it.
    /// </summary>
    public static void Configure(ref NDRiggedGames networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDRiggedGames(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
    }

    /// <summary>
    /// Gives the base class a store of the type that CheckForRiggedGame and ProcessResponse cast
    /// data to.
    /// </summary>
    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDRiggedGamesStore();
    }

    /// <summary>
    /// Check whether the upcoming game needs to be rigged and fetch the RiggedGameData if it does.
    /// </summary>
    /// <returns>Returns a RiggedGameData struct if the upcoming game needs to be rigged. Returns null if not.</returns>
    public RiggedGameData CheckForRiggedGame()
    {
        // Entries are keyed by the ordinal of the game about to start. For example, with 4
        // "played_game" items, entry 5 is looked up.
        int numberOfGames = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("played_game");
        NDRiggedGamesStore d = data as NDRiggedGamesStore;
        if (d.riggedGames.ContainsKey(numberOfGames + 1))
            return d.riggedGames[numberOfGames + 1];
        return null;
    }


    /// <summary>
    /// Only the top-level shape is checked here, not the type of "data". ProcessResponse later
    /// casts that value to a list of dictionaries.
    /// </summary>
    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> r = response as Dictionary<string, object>;
        if (r == null)
        {
            return false;
        }

        if (!r.ContainsKey("data"))
        {
            return false;
        }

        return true;
    }

    public override void ProcessResponse(ref object response)
    {
        // The store is replaced before parsing, so entries from an earlier response never carry
        // over.
        data = new NDRiggedGamesStore();
        NDRiggedGamesStore nds = (NDRiggedGamesStore)data;
        base.ProcessResponse(ref response);
        Dictionary<string, object> r = (Dictionary<string, object>)response;
        
        // Dictionary.Add throws on a repeated game_number. Entries lacking game_number all keep
        // the same default key, so two of them also collide.
        List<object> riggedGames = (List<object>)r["data"];
        foreach(Dictionary<string,object> riggedGameData in riggedGames)
        {
            RiggedGameData rgd = ParseRiggedGameData(riggedGameData);
            nds.riggedGames.Add(rgd.gameNumber, rgd);
        }
    }

    /// <summary>
    /// Parses the json data about the rigged game into the RiggedGameData struct.
    /// </summary>
    /// <param name="node"></param>
    /// <returns>Returns a RiggedGameData struct for the rigged game.</returns>
    private RiggedGameData ParseRiggedGameData(Dictionary<string, object> node)
    {
        // Fields missing from the node keep whatever a new RiggedGameData holds, so a partial
        // entry still yields an object.
        RiggedGameData rgd = new RiggedGameData();
        if (node.ContainsKeyAndValueNotNull("game_number"))
            rgd.gameNumber = Convert.ToInt32(node["game_number"]);
        if (node.ContainsKeyAndValueNotNull("number_of_bingos"))
            rgd.numberOfBingos = Convert.ToInt32(node["number_of_bingos"]);
        if (node.ContainsKeyAndValueNotNull("probability"))
            rgd.probability = Convert.ToSingle(node["probability"]);
        return rgd;
    }
}
