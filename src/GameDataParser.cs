/*
 * Copies a server game response into a GameData. ParseData requires a "game" node and passes it to
 * ParseGame. On the initialization pass it also reads endpoints, call order and game identity,
 * then prepares each player card from "card_seeds_dynamic" or at random. Later passes are accepted
 * only when their room matches the one stored at initialization. They then update card count,
 * bingo limit, server state, the interstitial flag and winners.
 */
using System;
using System.Collections.Generic;

public class GameDataParser {

  public static bool ParseData(Dictionary<string, object> node, GameData game, bool initializationPass) {
    ModeData mode = GameController.CurrentStage().Mode();
    bool debugOptimize = false;

    // A missing "game" node, or a room mismatch on a later pass, returns false before the game is
    // changed.
    if (!node.ContainsKeyAndValueNotNull("game") || !GameDataParser.ParseGame((Dictionary<string, object>)node["game"], game, initializationPass)) {
		  return false;
	  }

    if (initializationPass) {
      // Endpoints are replaced on each initialization pass, and a key absent from the node leaves
      // Seats or Bingos null.
      game.Endpoints = new GameData.GameEndpoints();
      if (node.ContainsKeyAndValueNotNull("endpoints")) {
        var endpointNode = (Dictionary<string, object>)node["endpoints"];
        if (endpointNode.ContainsKeyAndValueNotNull("this")) {
          game.Endpoints.Seats = endpointNode["this"].ToString();
        }
        if (endpointNode.ContainsKeyAndValueNotNull("bingos")) {
          game.Endpoints.Bingos = endpointNode["bingos"].ToString();
        }
      }

      if (!debugOptimize) {
      	// Seeds are used only when there is one entry per player card; otherwise every card is
      	// prepared at random.
      	if (node.ContainsKeyAndValueNotNull("card_seeds_dynamic") &&
      			((List<object>)node["card_seeds_dynamic"]).Count == game.numPlayerCards) {
      		var cardSeeds = (List<object>)node["card_seeds_dynamic"];
      		for (int i = 0; i < game.numPlayerCards; i++) {
      			// An entry of "0" means a random card. Any other entry must be a list of rows ×
      			// columns numbers, read row by row: with 5 rows and 5 columns, index 7 fills row
      			// 1, column 2.
      			if (cardSeeds[i].ToString() != "0") {
      				var cardSeedsInner = (List<object>)cardSeeds[i];
      				if (cardSeedsInner.Count == mode.numberOfRows * mode.numberOfColumns) {
      					int[,] cardNumbers = new int[mode.numberOfRows, mode.numberOfColumns];
      					for (int row = 0, index = 0; row < mode.numberOfRows; row++) {
      						for (int col = 0; col < mode.numberOfColumns; col++, index++) {
      							cardNumbers[row, col] = Convert.ToInt32(cardSeedsInner[index]);
      						}
      					}
      					Singleton<BingoPop>.Instance.gameController.logic.PrepareCard(i, cardNumbers);
      					// continue skips the random fallback, which runs for "0" entries and for
      					// lists of the wrong length.
      					continue;
      				}
      			}
      			Singleton<BingoPop>.Instance.gameController.logic.PrepareRandomCard(i);
      		}
      	} else {
      		for (int i = 0; i < game.numPlayerCards; i++) {
      			Singleton<BingoPop>.Instance.gameController.logic.PrepareRandomCard(i);
      		}
      	}
      }
  	else
  		{
  			Singleton<BingoPop>.Instance.gameController.logic.PrepareOptimizedCards(game.numPlayerCards);
  		}
    }
    return true;
  }

  public static bool ParseGame(Dictionary<string, object> node, GameData game, bool initializationPass) {
    if (initializationPass) {
      if (node.ContainsKeyAndValueNotNull("id")) {
        game.gameId = Convert.ToInt32(node["id"]);
      }
      if (node.ContainsKeyAndValueNotNull("room")) {
        game.room = node["room"].ToString();
      }
      if (node.ContainsKeyAndValueNotNull("players")) {
				game.numPlayers = Convert.ToInt32(node["players"]);
			}
      if (node.ContainsKeyAndValueNotNull("start_at")) {
        // start_at is converted through Int32 before it is stored in the long field, so it must
        // fit in 32 bits.
        game.serverStartAt = Convert.ToInt32(node["start_at"]);
      }
      ParseCallOrder(node, game);
    } else {
      // A later pass must carry the same room as the initialization pass, or the update is
      // rejected.
      if (!node.ContainsKey("room") || node["room"] == null) {
        return false;
      }
      string room = node["room"].ToString();
      if (game.room != room) {
        return false;
      }
    }

    if (node.ContainsKeyAndValueNotNull("cards")) {
      game.totalCards = Convert.ToInt32(node["cards"]);
    }

		// max_bingos is applied only when it is above 5; the maxBingos setter then recomputes
		// bingosRemaining.
		if (node.ContainsKeyAndValueNotNull("max_bingos") && Convert.ToInt32(node["max_bingos"]) > 5) {
			game.maxBingos = Convert.ToInt32(node["max_bingos"]);
		}

    if (node.ContainsKeyAndValueNotNull("state")) {
      game.serverState = node["state"].ToString();
    }


    if (node.ContainsKeyAndValueNotNull("show_interstitials")) {
      Boolean showAd = false;
      // A value that does not parse as a Boolean turns interstitials off.
      Boolean successful = Boolean.TryParse(node["show_interstitials"].ToString(), out showAd);

      if (successful) {
        Singleton<BingoPop>.Instance.userController.shouldShowInterstitial = showAd;
      } else {
        Singleton<BingoPop>.Instance.userController.shouldShowInterstitial = false;
      }
    }
    // Winners are read on every pass, the initialization pass included.
    ParseWinners(node, game);

    return true;
  }

  static bool ParseCallOrder(Dictionary<string, object> node, GameData game) {
		StageData stageData = GameController.CurrentStage();
		// The call order is accepted only when "calls" holds exactly totalBalls entries; otherwise
		// ballOrder keeps its previous value. ParseGame ignores the result.
		if (!node.ContainsKey("calls") || ((List<object>)(node["calls"])).Count != stageData.Mode().totalBalls) {
      return false;
    }
    BallData[] balls = new BallData[stageData.Mode().totalBalls];
    List<object> callsData = (List<object>)node["calls"];
		for (int i = 0; i < stageData.Mode().totalBalls; i++) {
			balls[i] = stageData.GetBallData(Convert.ToInt32(callsData[i]));
			// Each ball records its position in the call order, which DefineBallOrder then maps by
			// ball number.
			balls[i].index = i;
		}
		game.DefineBallOrder(balls);
    return true;
  }

  static bool ParseWinners(Dictionary<string, object> node, GameData game) {
    // Without a "winners" key, no winners are added.
    if (!node.ContainsKey("winners")) {
      return false;
    }
    List<object> winnersNode = (List<object>)node["winners"];
    // Starts at game.numBingos, which is winners.Count, so entries at positions already counted
    // are skipped.
    for (int i = game.numBingos; i < winnersNode.Count; i++) {
      string winnerId = string.Empty;
      Dictionary<string, object> winnerNode = (Dictionary<string, object>)winnersNode[i];
      // A missing user_id or facebook_id is passed on as an empty string.
      if (winnerNode.ContainsKeyAndValueNotNull("user_id")) {
        winnerId = winnerNode["user_id"].ToString();
      }
      string facebookId = string.Empty;
      if(winnerNode.ContainsKeyAndValueNotNull("facebook_id")) {
        facebookId = winnerNode["facebook_id"].ToString();
      }
      if (winnerNode.ContainsKeyAndValueNotNull("dauber_image_name")) {
        // The dauber name goes through CamelCaseToUnderscore and is lowercased before the style
        // lookup; a winner without a name gets a null style.
        string dauberImageName = StringExtensions.CamelCaseToUnderscore(
                (winnerNode["dauber_image_name"].ToString())).ToLower();
        DauberStyle winnerStyle = Singleton<BingoPop>.Instance.dauberController.GetStyleByName(dauberImageName, false);
        Singleton<BingoPop>.Instance.gameController.logic.AddWinner(winnerId, facebookId, winnerStyle);
      } else {
        Singleton<BingoPop>.Instance.gameController.logic.AddWinner(winnerId, facebookId, null);
      }
    }
    return true;
  }
}
