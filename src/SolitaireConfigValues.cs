public class SolitaireConfigValues
{
	public static int UndoCount = 4;  //This is the number of times they can undo a move in a game
	public static int klondikeTotalCards = 52;
	public static int cardsPerDraw = 1; //This is the number of cards that should be drawn from the draw deckCount to the discard deck
	public static int minimumVisibleDiscardCardCount = 3;
	public static int drawDeckCountdownStart = 3;
	public static int dailyBonusInterval = 4;

	//Rewards
	public static bool ShuffleCards = true;
	public static bool ShowCardAnimations = true;

	public static float hintCalculationTime = .3f;
	public static float hintTime = 10; //Duration of the hint before the hint card disappears

	//cherryBonusMultipliers
	public static float resetPowerupsMultiplier = .4f;
	public static float cardOnFoundationMultiplier = .045f;
	public static float cherryBonusMultiplier = .1f;
	public static float xpBonusMultiplier = .1f;
	public static float xpForFinishingGameMultiplier = .1f;
	public static float puzzleAwardMultiplier = 1f;
	public static float collectiblesCountPerCardMultiplier = .1f;
	public static int pointsPerCollectible = 1;


	//Sound
	public static float comboPitchUpSoundMax = 8;

	//End game
	public static float cardAnimationFlySpeed = .27f; //This is the duration of the fly animation that moves cards from one pile to another
	public static int maxTutorialForces = 6;

	public static bool DebugNoValidateCardDrop = false;

	public static int infiniteDeckFlipCount = 9999;
	public static int maxDeckCycles = 0;
	public static bool rightHandedMode = false;

	public static float minimumEndGameAnimateTime = 2.0f;
}
