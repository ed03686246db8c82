/*
 * Declares the nested types GameData relies on: string constants for server game states, the
 * game's endpoint strings, the keys passed to UpdateKV, the event values sent to observers, the
 * local game state and the game type.
 */
using System;

public partial class GameData {
	public class ServerState {
		public const string Started = "started";
		public const string InProgress = "in-progress";
		public const string Finished = "finished";
	}
	public GameEndpoints Endpoints;
	public class GameEndpoints {
		public string Seats;
		public string Bingos;
	}

	public enum KV {
		State,
		Type,
		GameTime,
		CurrentBall,
		BingosRemaining,
		LatestWinner,
		NumPlayerBingos,
		NumPlayerBingosLocal,
		PowerUpMeterLevel,
		PowerUpMeterCooldownEnd,
		StageKey,
		SelectedPowerUp
	}

	public enum Event {
		NewGame,
		InvalidateGame,
		CardsCreated,
		CardsDestroyed
	}

	public enum State {
		Idle,
		Waiting,
		Starting,
		InProgress,
		RoundOver,
		ExtraCalls,
		Slots,
		Summary,
		/// <summary>
		/// These three are aliases with Idle's value, so they compare equal to Idle and to each
		/// other.
		/// </summary>
		None = Idle,
		NotSet = Idle,
		Unknown = Idle
	}

	public enum Type {
		Offline,
		Online,
		Tutorial,
		Background
	}
}
