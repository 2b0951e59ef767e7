/*
 * Spawns one user and a number of bots onto two teams at randomly chosen position sets. Each
 * attempt splits the characters at random between left and right. It then picks, for each side, a
 * position set with at least that side's share of slots and shuffles its positions. The user takes
 * the first slot on a randomly chosen side. If either side has no matching set, the bot count
 * drops by one and the split is retried.
 */
using System.Linq;
using StickmanStrike.Player;
using UnityEngine;

namespace StickmanStrike.Map
{
    public class Map : MonoBehaviour
    {
        public PositionSet[] PositionSets;
        public GameObject UserPrefab;
        public GameObject[] BotPrefabs;

        public void Init(int botCount)
        {
            while (true)
            {
                var charactersCount = botCount + 1;
                var leftCount = Utils.RandomInt(1, charactersCount);
                // The right side gets the remainder; for example, with 3 bots and a left share of
                // 1, the right side gets 3.
                var rightCount = charactersCount - leftCount;

                var leftTeamEntry = PositionSets.Where(posSet => posSet.Side == Team.Left && posSet.Size >= leftCount);
                var leftTeam = Utils.RandomElement(leftTeamEntry);
                var rightTeamEntry = PositionSets.Where(posSet => posSet.Side == Team.Right && posSet.Size >= rightCount);
                var rightTeam = Utils.RandomElement(rightTeamEntry);

                // A null pick means no position set on that side has enough slots for its share.
                if (leftTeam == null || rightTeam == null)
                {
                    Debug.LogError("There is no suitable position sets");
                    // The retry loop ends once a single bot is left; at that point nothing is
                    // spawned.
                    if (botCount > 1)
                    {
                        botCount--;
                        continue;
                    }
                    return;
                }

                var userTeam = Utils.RandomEnumValue<Team>();
                var leftPositions = Utils.Shuffle(leftTeam.Positions).ToArray();
                var rightPositions = Utils.Shuffle(rightTeam.Positions).ToArray();

                var userTeamPositions = userTeam == Team.Left ? leftPositions : rightPositions;

                var usersPos = userTeamPositions.First();

                Instantiate(UserPrefab, usersPos);

                // On the user's side, index 0 already holds the user, so bots start at index 1.
                for (var i = userTeam == Team.Left ? 1 : 0; i < leftCount; i++)
                {
                    Instantiate(Utils.RandomElement(BotPrefabs), leftPositions.ElementAt(i));
                }

                for (var i = userTeam == Team.Right ? 1 : 0; i < rightCount; i++)
                {
                    Instantiate(Utils.RandomElement(BotPrefabs), rightPositions.ElementAt(i));
                }

                break;
            }
        }
    }
}
