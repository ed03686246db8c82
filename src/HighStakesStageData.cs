/*
 * Holds the serialized settings for a high-stakes bingo stage: call count, bet range, per-bingo
 * cherry multipliers and sound paths. Two values are resolved at read time. NumberOfCalls yields
 * to a debug override in the bingo environment, and quadrupleBingoMultiplier yields to a live
 * modifier looked up under the parent stage's key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HighStakesStageData
{
	public const int DEFAULT_NUMBER_OF_CALLS = 33;

	public int numberOfCalls = DEFAULT_NUMBER_OF_CALLS;

	public int parentStageId;

	public int betPerCardIncrements = 8;

	public int betPerCardMin = 4;

	public int betPerCardIncrementValue = 2;

	public int postcardPerBetMin;

	public float postcardPerBetIncrementValue = 0.5f;

	public int cherryPerBetMin = -1;

	public float cherryPerBetIncrementValue = 1f;

	public int singleBingoMultiplier = 1;

	public int doubleBingoMultiplier = 3;

	public int tripleBingoMultiplier = 10;

	public int quadrupleBingoUnlockCost = 16;

	private int _quadrupleBingoMultiplier;

	public List<string> daubTransformSounds = new List<string>
	{
		"Audio/Game/Daubers/highStakesDaubTransform1",
		"Audio/Game/Daubers/highStakesDaubTransform2",
		"Audio/Game/Daubers/highStakesDaubTransform3"
	};

	public List<string> bingoDoubleSounds = new List<string>
	{
		"Audio/Game/HighStakes/bingoDouble1",
		"Audio/Game/HighStakes/bingoDouble2"
	};

	public List<string> bingoTripleSounds = new List<string>
	{
		"Audio/Game/HighStakes/bingoTriple1",
		"Audio/Game/HighStakes/bingoTriple2"
	};

	public List<string> bingoQuadrupleSounds = new List<string>
	{
		"Audio/Game/HighStakes/bingoMega1"
	};

	/// <summary>
	/// Returns the debug call count while its override flag is on, otherwise the serialized
	/// numberOfCalls.
	/// </summary>
	public int NumberOfCalls
	{
		get
		{
			if (VelrilixEnvironment<BingoEnvironment>.Instance.DebugOverrideNumberOfCalls)
			{
				return VelrilixEnvironment<BingoEnvironment>.Instance.DebugNumberOfCalls;
			}
			return numberOfCalls;
		}
	}

	public int quadrupleBingoMultiplier
	{
		get
		{
			return getQuadBingoMultiplier();
		}
		set
		{
			_quadrupleBingoMultiplier = value;
		}
	}

	public string GetDoubleBingoSoundPath(int cardIndex)
	{
		return bingoDoubleSounds[UnityEngine.Random.Range(0, bingoDoubleSounds.Count)];
	}

	public string GetTripleBingoSoundPath(int cardIndex)
	{
		return bingoTripleSounds[UnityEngine.Random.Range(0, bingoTripleSounds.Count)];
	}

	public string GetQuadrupleBingoSoundPath(int cardIndex)
	{
		return bingoQuadrupleSounds[UnityEngine.Random.Range(0, bingoQuadrupleSounds.Count)];
	}

	/// <summary>
	/// Pays investment times the multiplier for the bingo count: 0 gives 0, and 1 to 3 use the
	/// single, double and triple multipliers. Four or more use the quadruple multiplier only when
	/// investment reaches quadrupleBingoUnlockCost; with the defaults, 4 bingos on an investment of
	/// 12 pay 12 × 10 = 120.
	/// </summary>
	public int GetBingoCherryAmount(int numBingos, int investment)
	{
		switch (numBingos)
		{
		case 0:
			return 0;
		case 1:
			return investment * singleBingoMultiplier;
		case 2:
			return investment * doubleBingoMultiplier;
		case 3:
			return investment * tripleBingoMultiplier;
		default:
			if (investment >= quadrupleBingoUnlockCost)
			{
				return investment * quadrupleBingoMultiplier;
			}
			return investment * tripleBingoMultiplier;
		}
	}

	/// <summary>
	/// One increment above the minimum bet, 4 + 2 = 6 with the defaults.
	/// </summary>
	public int MinBetForPostcard()
	{
		return betPerCardMin + betPerCardIncrementValue;
	}

	/// <summary>
	/// Top of the bet ladder, 4 + 8 × 2 = 20 with the defaults.
	/// </summary>
	public int MaxBet()
	{
		return betPerCardMin + betPerCardIncrements * betPerCardIncrementValue;
	}

	/// <summary>
	/// The key is the stage resource type plus parentStageId, such as "Stage7". A non-null modifier
	/// string is parsed with Convert.ToInt32 and replaces the stored multiplier.
	/// </summary>
	private int getQuadBingoMultiplier()
	{
		string key = StageData.ResourceType + parentStageId;
		string stageModifiers = Singleton<BingoPop>.Instance.userController.localModifier.getStageModifiers(key, "mega_bingo_multiplier");
		if (stageModifiers != null)
		{
			return Convert.ToInt32(stageModifiers);
		}
		return _quadrupleBingoMultiplier;
	}
}
