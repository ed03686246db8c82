/*
 * Holds the state of one leaderboard key as a set of named boards. Each board has world and friend
 * leader lists, rewards tied to rank bands, and an end time. RegisterBoards adds an empty board
 * for each new name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardData
{
    public class RewardInfo
    {
        public RewardData reward;
        public int amount;
        public int rangeUpper;
        public int rangeLower;
        public float scale;

        public int GetScaledAmount()
        {
            // Scales the reward quantity and rounds to an int, e.g. a scale of 1.2 and a quantity
            // of 10 give 12.
            return Mathf.RoundToInt(scale * reward.GetQuantity());
        }
    }

    public class Leader {
        public bool unranked;
        public int rank;
        public float score;
        public string facebookId;
        public string dauberImage;
        public bool isEllipsis;
    }

    public class LeaderboardBoardData
    {
        public Leader lastLeader;
        public Leader selfLeader;
        public ObservableCollection<Leader> worldLeaders = new ObservableCollection<Leader>();
        public ObservableCollection<Leader> friendLeaders = new ObservableCollection<Leader>();
        public ObservableCollection<RewardInfo> rewards = new ObservableCollection<RewardInfo>();
        /// <summary>
        /// Read from the BingoPop singleton when the board is built, so that singleton must exist
        /// at construction time.
        /// </summary>
        public DateTime endTime = Singleton<BingoPop>.Instance.time.Epoch;

        public bool HasRewards() {
            if (rewards.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Both bounds are inclusive, e.g. rank 3 matches a band from 1 to 5. Every overlapping
        /// band is returned, and the result is an empty list when none match.
        /// </summary>
        public List<RewardInfo> GetRewardsForRank(int rank) {
            var rankRewards = new List<RewardInfo>();
            foreach (var reward in rewards) {
                if (rank >= reward.rangeLower && rank <= reward.rangeUpper) {
                    rankRewards.Add(reward);
                }
            }

            return rankRewards;
        }
    }

    public string leaderboardKey;
    public string quantityLabel;
    public KVNotifier kv = new KVNotifier();
    public Dictionary<string, LeaderboardBoardData> leaderboardBoardData = new Dictionary<string, LeaderboardBoardData>();
    public DateTime lastUpdated = DateTime.MinValue;

    public LeaderboardData() {}
    /// <summary>
    /// An empty key is logged as an error but still stored.
    /// </summary>
    public LeaderboardData(string key) {
        leaderboardKey = key;
        if (key.IsNullOrEmpty()) {
            VelrilixDebug.LogError("Leaderboard data created with empty key!");
        }
    }

    /// <summary>
    /// Boards that already exist keep their data, and a name repeated in the input is added only
    /// once.
    /// </summary>
    public void RegisterBoards(List<string> boards) {
        for (int i = 0; i < boards.Count; i++){
            if (!leaderboardBoardData.ContainsKey(boards[i])) {
                leaderboardBoardData.Add(boards[i], new LeaderboardBoardData());
            }
        }
    }
}
