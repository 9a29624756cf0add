/*
 * Fills the progression-chart tables of SceneController: icon and reward counts per tier, the grid
 * point and category code of every icon, the grid points of rewards, and the list of line segments
 * drawn between them. The tables are filled on every call. The segments come from one of three
 * branches, picked by StaticController.instance.shopVersion. The empty version holds six charts,
 * "2" holds five and "3" holds eight, which matches the 6 + 5 + 8 = 19 tier entries. All four
 * tables share one grid of x,y points, mostly whole steps with x from -0.75 to 6.75 and y from -4
 * to 4, so a segment end usually lands on an icon or reward point. The method only writes into
 * containers held elsewhere in the class and returns nothing.
 */
using UnityEngine;
using UnityScript.Lang;

public partial class SceneController : MonoBehaviour
{
    /// <summary>
    /// Writes entries 0 to 18 of both tier tables, 0 to 94 of chartIconPositions and entries up to
    /// 46 of chartRewardPositions, so those containers must reach at least those indices. Segments
    /// are only appended to progChartLines and nothing here clears it, so each call adds one more
    /// set of the chosen charts.
    /// </summary>
    public virtual void SetupProgChartLines(int shopV)
    {
        // Icon count per tier. The nineteen values add up to 95, the same as icon entries 0 to 94
        // below. Taken as consecutive runs, tier 0 covers icons 0 to 2, tier 1 covers icons 3 to
        // 7, and tier 6 starts at icon 29 (3+5+5+6+6+4). Under that reading, changing one size
        // shifts the start of every later tier.
        chartTierSize[0] = 3;
        chartTierSize[1] = 5;
        chartTierSize[2] = 5;
        chartTierSize[3] = 6;
        chartTierSize[4] = 6;
        // Tier 5 closes the six tiers that fit the empty shop version. Its four icons, 25 to 28,
        // sit at (0,0), (3,-3), (3,0) and (3,3), which are the points that chart 6 of that branch
        // connects.
        chartTierSize[5] = 4;
        // Reward count per tier, set in the same interleaved order as the sizes. For tier 0,
        // rewards 0 to 2 are at (1,-3), (3,4) and (6,0). The first two are where chart 1's dotted
        // segments end, and the third is where its solid path reaches x = 6.
        chartTierRewards[0] = 3;
        chartTierRewards[1] = 2;
        chartTierRewards[2] = 2;
        chartTierRewards[3] = 2;
        chartTierRewards[4] = 3;
        chartTierRewards[5] = 2;
        // Tiers 6 to 10 fit the five charts of shop version "2". Their sizes add up to 28,
        // covering icons 29 to 56.
        chartTierSize[6] = 6;
        chartTierSize[7] = 5;
        chartTierSize[8] = 6;
        chartTierSize[9] = 5;
        chartTierSize[10] = 6;
        chartTierRewards[6] = 3;
        chartTierRewards[7] = 2;
        chartTierRewards[8] = 2;
        chartTierRewards[9] = 2;
        chartTierRewards[10] = 2;
        // Tiers 11 to 18 fit the eight charts of shop version "3". Their sizes add up to 38,
        // covering icons 57 to 94.
        chartTierSize[11] = 5;
        chartTierSize[12] = 4;
        chartTierSize[13] = 5;
        chartTierSize[14] = 5;
        chartTierSize[15] = 5;
        chartTierSize[16] = 4;
        chartTierSize[17] = 5;
        chartTierSize[18] = 5;
        chartTierRewards[11] = 3;
        chartTierRewards[12] = 3;
        chartTierRewards[13] = 3;
        chartTierRewards[14] = 3;
        chartTierRewards[15] = 2;
        chartTierRewards[16] = 2;
        chartTierRewards[17] = 3;
        // Tier 18 is the only tier given a single reward. Chart 8 of version "3", the last chart,
        // is the only chart in that branch with no dotted segment.
        chartTierRewards[18] = 1;
        // Category codes stored in the z component of each icon, while x and y hold its grid
        // point. The four codes are 100 apart, so z alone tells the categories apart and x and y
        // stay free for position.
        int registerGame = 100;
        int hamsterGame = 200;
        int shelfGame = 300;
        int puzzleGame = 400;
        // Tier 0 holds icons 0 to 2: (0,0) with registerGame, then (2,1) and (4,-1) with
        // shelfGame. These are the three bends of chart 1 in the empty-version branch.
        chartIconPositions[0] = new Vector3(0, 0, registerGame);
        chartIconPositions[1] = new Vector3(2, 1, shelfGame);
        chartIconPositions[2] = new Vector3(4, -1, shelfGame);
        // Tier 1 holds icons 3 to 7 on chart 2. That path forks at (3,0), which holds no icon,
        // toward icons 6 (4,-2) and 7 (4,2).
        chartIconPositions[3] = new Vector3(0, 0, registerGame);
        chartIconPositions[4] = new Vector3(1, 1, puzzleGame);
        chartIconPositions[5] = new Vector3(2, 0, hamsterGame);
        chartIconPositions[6] = new Vector3(4, -2, shelfGame);
        chartIconPositions[7] = new Vector3(4, 2, puzzleGame);
        // Tier 2 holds icons 8 to 12. Chart 3 links (2,-1) to (4,1) and (2,2) to (4,-2). The lines
        // y = x - 3 and y = 6 - 2x meet at x = 3, so the two routes cross at (3,0).
        chartIconPositions[8] = new Vector3(0, 0, registerGame);
        chartIconPositions[9] = new Vector3(2, -1, registerGame);
        chartIconPositions[10] = new Vector3(2, 2, registerGame);
        chartIconPositions[11] = new Vector3(4, -2, registerGame);
        chartIconPositions[12] = new Vector3(4, 1, hamsterGame);
        // Tier 3 holds icons 13 to 18. Icon 16 at (3,0) is not a segment end in chart 4; the
        // chart's straight run from (2,0) to (4,0) passes over it.
        chartIconPositions[13] = new Vector3(0, 0, registerGame);
        chartIconPositions[14] = new Vector3(1, 2, registerGame);
        chartIconPositions[15] = new Vector3(3, -3, registerGame);
        chartIconPositions[16] = new Vector3(3, 0, hamsterGame);
        chartIconPositions[17] = new Vector3(5, -2, registerGame);
        chartIconPositions[18] = new Vector3(5, 2, registerGame);
        // Tier 4 holds icons 19 to 24. Icon 22 at (3,-4) is reached from icon 23 at (3,0) by chart
        // 5's Broken segment, and a dotted segment goes on from it to a reward.
        chartIconPositions[19] = new Vector3(0, 0, registerGame);
        chartIconPositions[20] = new Vector3(1, -2, puzzleGame);
        chartIconPositions[21] = new Vector3(1, 2, registerGame);
        chartIconPositions[22] = new Vector3(3, -4, hamsterGame);
        chartIconPositions[23] = new Vector3(3, 0, registerGame);
        chartIconPositions[24] = new Vector3(5, 0, hamsterGame);
        // Tier 5 opens with hamsterGame at (0,0), where the earlier tiers open with registerGame.
        chartIconPositions[25] = new Vector3(0, 0, hamsterGame);
        chartIconPositions[26] = new Vector3(3, -3, registerGame);
        chartIconPositions[27] = new Vector3(3, 0, shelfGame);
        chartIconPositions[28] = new Vector3(3, 3, registerGame);
        // Tier 6, the first tier of version "2", holds icons 29 to 34 at (0,0), (1,1), (3,2),
        // (4,0), (4,-4) and (5,0). Chart 1 of that branch runs through or branches to each of
        // them.
        chartIconPositions[29] = new Vector3(0, 0, registerGame);
        chartIconPositions[30] = new Vector3(1, 1, shelfGame);
        chartIconPositions[31] = new Vector3(3, 2, hamsterGame);
        chartIconPositions[32] = new Vector3(4, 0, puzzleGame);
        chartIconPositions[33] = new Vector3(4, -4, shelfGame);
        chartIconPositions[34] = new Vector3(5, 0, registerGame);
        // Tier 7 holds icons 35 to 39. Chart 2 of version "2" forks at (2,0) to (3,-2) and (3,1)
        // and rejoins at (4,-1).
        chartIconPositions[35] = new Vector3(0, 0, registerGame);
        chartIconPositions[36] = new Vector3(1, 0, hamsterGame);
        chartIconPositions[37] = new Vector3(3, -2, registerGame);
        chartIconPositions[38] = new Vector3(3, 1, hamsterGame);
        chartIconPositions[39] = new Vector3(5, -1, registerGame);
        // Tier 8 holds icons 40 to 45. Icon 45 at (5,0) lies on chart 3's run from (4.5,0) to
        // (6,0) rather than at a segment end.
        chartIconPositions[40] = new Vector3(0, 0, hamsterGame);
        chartIconPositions[41] = new Vector3(2, -2, hamsterGame);
        chartIconPositions[42] = new Vector3(4, -2, puzzleGame);
        chartIconPositions[43] = new Vector3(2, 2, registerGame);
        chartIconPositions[44] = new Vector3(4, 2, registerGame);
        chartIconPositions[45] = new Vector3(5, 0, registerGame);
        // Tier 9 starts at (1,2) instead of (0,0); it is one of three tiers whose first icon is
        // off the origin. Chart 4 still begins its path at the origin.
        chartIconPositions[46] = new Vector3(1, 2, registerGame);
        chartIconPositions[47] = new Vector3(2, -1, registerGame);
        chartIconPositions[48] = new Vector3(3, -1, shelfGame);
        chartIconPositions[49] = new Vector3(4, -3, registerGame);
        chartIconPositions[50] = new Vector3(5, -1, hamsterGame);
        // Tier 10 holds icons 51 to 56: a fork to (2,-1) and (2,1), then a fan to (4,-2), (4,0)
        // and (4,2), matching chart 5 of version "2".
        chartIconPositions[51] = new Vector3(0, 0, hamsterGame);
        chartIconPositions[52] = new Vector3(2, -1, shelfGame);
        chartIconPositions[53] = new Vector3(2, 1, registerGame);
        chartIconPositions[54] = new Vector3(4, -2, hamsterGame);
        chartIconPositions[55] = new Vector3(4, 0, puzzleGame);
        chartIconPositions[56] = new Vector3(4, 2, registerGame);
        // Tier 11, the first tier of version "3", holds icons 57 to 61 at (0,0), (2,2), (3,0),
        // (5,-1) and (5,1).
        chartIconPositions[57] = new Vector3(0, 0, registerGame);
        chartIconPositions[58] = new Vector3(2, 2, hamsterGame);
        chartIconPositions[59] = new Vector3(3, 0, registerGame);
        chartIconPositions[60] = new Vector3(5, -1, registerGame);
        chartIconPositions[61] = new Vector3(5, 1, hamsterGame);
        // Tier 12 holds icons 62 to 65. Icon 64 at (4,2) sits mid-way along chart 2's top run from
        // (3,2) to (5,2).
        chartIconPositions[62] = new Vector3(0, 0, hamsterGame);
        chartIconPositions[63] = new Vector3(2, -1, registerGame);
        chartIconPositions[64] = new Vector3(4, 2, registerGame);
        chartIconPositions[65] = new Vector3(5, -1, registerGame);
        // Tier 13 holds icons 66 to 70. Icon 68 at (3,-2) lies on chart 3's run along y = -2
        // rather than at a segment end.
        chartIconPositions[66] = new Vector3(0, 0, registerGame);
        chartIconPositions[67] = new Vector3(3, 0, registerGame);
        chartIconPositions[68] = new Vector3(3, -2, registerGame);
        chartIconPositions[69] = new Vector3(3, 2, puzzleGame);
        chartIconPositions[70] = new Vector3(5, 0, puzzleGame);
        // Tier 14 starts at (1,-1), off the origin. Chart 4 forks from (0,0) to this icon and to
        // icon 72 at (1,1).
        chartIconPositions[71] = new Vector3(1, -1, hamsterGame);
        chartIconPositions[72] = new Vector3(1, 1, registerGame);
        chartIconPositions[73] = new Vector3(3, -1, shelfGame);
        chartIconPositions[74] = new Vector3(3, 1, puzzleGame);
        chartIconPositions[75] = new Vector3(5, 0, registerGame);
        // Tier 15 holds icons 76 to 80. Icon 78 at (3,-1) is the point where chart 5 forks to
        // icons 79 and 80.
        chartIconPositions[76] = new Vector3(0, 0, registerGame);
        chartIconPositions[77] = new Vector3(1, -2, hamsterGame);
        chartIconPositions[78] = new Vector3(3, -1, shelfGame);
        chartIconPositions[79] = new Vector3(2, 1, registerGame);
        chartIconPositions[80] = new Vector3(4, 1, hamsterGame);
        // Tier 16 holds icons 81 to 84. Chart 6 forks at icon 82 (2,1).
        chartIconPositions[81] = new Vector3(0, 0, registerGame);
        chartIconPositions[82] = new Vector3(2, 1, registerGame);
        chartIconPositions[83] = new Vector3(4, -2, registerGame);
        chartIconPositions[84] = new Vector3(4, 0, puzzleGame);
        // Tier 17 holds icons 85 to 89. Chart 7 fans out from icon 86 (2,0) to the three icons
        // stacked at x = 4.
        chartIconPositions[85] = new Vector3(0, 0, registerGame);
        chartIconPositions[86] = new Vector3(2, 0, registerGame);
        chartIconPositions[87] = new Vector3(4, -2, registerGame);
        chartIconPositions[88] = new Vector3(4, 0, registerGame);
        chartIconPositions[89] = new Vector3(4, 2, hamsterGame);
        // Tier 18 holds icons 90 to 94. Icon 92 at (3,0) is the midpoint of chart 8's diagonal
        // from (1,3) to (5,-3): ((1+5)/2, (3-3)/2) = (3,0).
        chartIconPositions[90] = new Vector3(1, -3, registerGame);
        chartIconPositions[91] = new Vector3(5, -3, puzzleGame);
        chartIconPositions[92] = new Vector3(3, 0, registerGame);
        chartIconPositions[93] = new Vector3(1, 3, hamsterGame);
        chartIconPositions[94] = new Vector3(5, 3, hamsterGame);
        // Reward points use the same grid; z is a separate number set per entry, and it is 12 from
        // entry 7 on. Rewards 0 to 13 follow the first six reward counts (3+2+2+2+3+2 = 14). In
        // each of those tiers, the last reward sits at (6,0), except tier 5, whose last reward is
        // at (5,0).
        chartRewardPositions[0] = new Vector3(1, -3, 5);
        chartRewardPositions[1] = new Vector3(3, 4, 0);
        chartRewardPositions[2] = new Vector3(6, 0, 7);
        chartRewardPositions[3] = new Vector3(2, -3, 8);
        chartRewardPositions[4] = new Vector3(6, 0, 9);
        chartRewardPositions[5] = new Vector3(2, -4, 10);
        chartRewardPositions[6] = new Vector3(6, 0, 11);
        chartRewardPositions[7] = new Vector3(3, 3, 12);
        chartRewardPositions[8] = new Vector3(6, 0, 12);
        chartRewardPositions[9] = new Vector3(3, 3, 12);
        chartRewardPositions[10] = new Vector3(5, -4, 12);
        chartRewardPositions[11] = new Vector3(6, 0, 12);
        chartRewardPositions[12] = new Vector3(0, -3, 12);
        chartRewardPositions[13] = new Vector3(5, 0, 12);
        // Rewards 14 to 24 go with tiers 6 to 10 of version "2" (3+2+2+2+2 = 11). Entries 15 (3,4)
        // and 16 (3,-4) are where chart 1's two dotted segments in that branch end.
        chartRewardPositions[14] = new Vector3(1, 0, 12);
        chartRewardPositions[15] = new Vector3(3, 4, 12);
        chartRewardPositions[16] = new Vector3(3, -4, 12);
        chartRewardPositions[17] = new Vector3(6, 0, 12);
        chartRewardPositions[18] = new Vector3(3, 3, 12);
        chartRewardPositions[19] = new Vector3(6, 0, 12);
        chartRewardPositions[20] = new Vector3(2, 4, 12);
        chartRewardPositions[21] = new Vector3(6, 0, 12);
        chartRewardPositions[22] = new Vector3(1, -1, 12);
        chartRewardPositions[23] = new Vector3(6, 0, 12);
        chartRewardPositions[24] = new Vector3(2, -4, 12);
        // The entries from here on lie on the charts of version "3". For example, entry 27 at
        // (0,3) is the end of chart 1's dotted segment from the origin.
        chartRewardPositions[25] = new Vector3(5, 0, 12);
        chartRewardPositions[27] = new Vector3(0, 3, 12);
        chartRewardPositions[28] = new Vector3(3, -3, 12);
        chartRewardPositions[29] = new Vector3(6, 0, 12);
        chartRewardPositions[30] = new Vector3(0, -3, 12);
        chartRewardPositions[31] = new Vector3(4, 4, 12);
        chartRewardPositions[32] = new Vector3(6, 0, 12);
        chartRewardPositions[33] = new Vector3(4, -4, 12);
        chartRewardPositions[34] = new Vector3(4, 4, 12);
        chartRewardPositions[35] = new Vector3(6, 0, 12);
        chartRewardPositions[36] = new Vector3(3, -4, 12);
        chartRewardPositions[37] = new Vector3(1, 4, 12);
        chartRewardPositions[38] = new Vector3(6, 0, 12);
        chartRewardPositions[39] = new Vector3(4, -3, 12);
        chartRewardPositions[40] = new Vector3(6, 0, 12);
        chartRewardPositions[41] = new Vector3(4, 3, 12);
        chartRewardPositions[42] = new Vector3(6, 0, 12);
        chartRewardPositions[43] = new Vector3(3, -4, 12);
        chartRewardPositions[44] = new Vector3(3, 4, 12);
        chartRewardPositions[45] = new Vector3(6, 0, 12);
        chartRewardPositions[46] = new Vector3(5, 0, 12);
        // Branch on the shop version: the empty string selects six charts, "2" selects five and
        // "3" selects eight. Any other value, null included, matches none of the tests and adds no
        // segment, while the tables above stay filled.
        if ((StaticController.instance.shopVersion == string.Empty))
        {
            // Each GUILine takes a texture, a start and end grid point, a group number and a
            // LineType. Group 1 holds the segments through tier 0's icons. Throughout the method,
            // Solid and Broken segments use progChartLineTexture, and Dotted and Connection
            // segments use progChartDotTexture. Chart 1 has no lead-in from x = -0.75 and runs
            // (0,0), (2,1), (4,-1), (6,0).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(2, 1), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 1), new Vector2(4, -1), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, -1), new Vector2(6, 0), 1,
                LineType.Solid));
            // The leg from (6,0) to (6.75,0) carries the path past x = 6; most charts end this
            // way.
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 1,
                LineType.Solid));
            // Dotted branches lead from a point on the path to a reward: from (0,0) to reward 0 at
            // (1,-3), and from (2,1) to reward 1 at (3,4).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(0, 0), new Vector2(1, -3), 1,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(2, 1), new Vector2(3, 4), 1,
                LineType.Dotted));
            // Chart 2 starts with the lead-in from (-0.75,0) to (0,0) that most later charts
            // repeat.
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 1), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 1), new Vector2(2, 0), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 0), new Vector2(3, 0), 2,
                LineType.Solid));
            // The path forks at (3,0) into (4,-2) and (4,2). Both routes rejoin at (5,0) before
            // the exit leg.
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 0), new Vector2(4, -2), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 0), new Vector2(4, 2), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, -2), new Vector2(5, 0), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 2), new Vector2(5, 0), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, 0), new Vector2(6.75f, 0), 2,
                LineType.Solid));
            // A dotted drop from (2,0) to reward 3 at (2,-3).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(2, 0), new Vector2(2, -3), 2,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 3,
                LineType.Solid));
            // Chart 3 uses a half step, (1,0.5), as its fork point. The two crossing routes meet
            // again at (5,-0.5) and go on to (6,0).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 0.5f), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0.5f), new Vector2(2, -1), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0.5f), new Vector2(2, 2), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, -1), new Vector2(4, 1), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 2), new Vector2(4, -2), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 1), new Vector2(5, -0.5f), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, -2), new Vector2(5, -0.5f), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, -0.5f), new Vector2(6, 0), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 3,
                LineType.Solid));
            // A dotted segment from icon 10 at (2,2) down to reward 5 at (2,-4). On the way it
            // passes the point (2,-1) of icon 9.
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(2, 2), new Vector2(2, -4), 3,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 2), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 2), new Vector2(2, 0), 4,
                LineType.Solid));
            // Chart 4 forks at (2,0). One route goes straight to (4,0); the other dips via icon 15
            // at (3,-3) and climbs back to (4,0).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 0), new Vector2(3, -3), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 0), new Vector2(4, 0), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, -3), new Vector2(4, 0), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 0), new Vector2(5, 2), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 0), new Vector2(5, -2), 4,
                LineType.Solid));
            // The end icons (5,2) and (5,-2) merge at (5.5,0), so the exit leg starts there
            // instead of at (6,0).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, 2), new Vector2(5.5f, 0), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, -2), new Vector2(5.5f, 0), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5.5f, 0), new Vector2(6.75f, 0), 4,
                LineType.Solid));
            // A dotted segment from (3,-3) up to reward 7 at (3,3). It crosses the solid run at
            // (3,0).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, -3), new Vector2(3, 3), 4,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 5,
                LineType.Solid));
            // Chart 5 gathers three segments at (0.75,0): one from the origin and one each from
            // icons 21 (1,2) and 20 (1,-2). Those two icons then lead on to (2,0).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(0.75f, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 2), new Vector2(0.75f, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, -2), new Vector2(0.75f, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, -2), new Vector2(2, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 2), new Vector2(2, 0), 5,
                LineType.Solid));
            // One straight segment from (2,0) to the exit at (6.75,0) carries icons 23 (3,0) and
            // 24 (5,0).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 0), new Vector2(6.75f, 0), 5,
                LineType.Solid));
            // This is the only Broken segment in this branch: it runs from icon 23 at (3,0) down
            // to icon 22 at (3,-4). The dotted segment after it goes on to reward 10 at (5,-4).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 0), new Vector2(3, -4), 5,
                LineType.Broken));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, -4), new Vector2(5, -4), 5,
                LineType.Dotted));
            // A dotted segment from (3,0) up to reward 9 at (3,3), the opposite direction from the
            // Broken one.
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, 0), new Vector2(3, 3), 5,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 6,
                LineType.Solid));
            // Chart 6's spine runs straight from (0,0) to (6,0) with no exit leg to 6.75. The
            // diamond (2,0), (3,-3), (4,0), (3,3) hangs off it, and reward 13 at (5,0) lies on the
            // spine.
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(6, 0), 6,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 0), new Vector2(3, -3), 6,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 0), new Vector2(3, 3), 6,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, -3), new Vector2(4, 0), 6,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 3), new Vector2(4, 0), 6,
                LineType.Solid));
            // A dotted segment from the origin to reward 12 at (0,-3).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(0, 0), new Vector2(0, -3), 6,
                LineType.Dotted));
        }
        else if (StaticController.instance.shopVersion == "2")
        {
            // Chart 1 of version "2" follows tier 6's icons 29 to 32: (0,0), (1,1), (3,2), (4,0).
            // It then runs out to 6.75 and passes icon 34 at (5,0) on the way.
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 1), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 1), new Vector2(3, 2), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 2), new Vector2(4, 0), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 0), new Vector2(6.75f, 0), 1,
                LineType.Solid));
            // A Broken segment from (4,0) down to icon 33 at (4,-4). Its dotted continuation goes
            // left to reward 16 at (3,-4).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 0), new Vector2(4, -4), 1,
                LineType.Broken));
            // A dotted segment from icon 31 (3,2) up to reward 15 at (3,4).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, 2), new Vector2(3, 4), 1,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(4, -4), new Vector2(3, -4), 1,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 2,
                LineType.Solid));
            // Chart 2 walks (0,0), (1,0), (2,0), then forks to icons 37 (3,-2) and 38 (3,1). The
            // routes rejoin at (4,-1) and continue through icon 39 at (5,-1).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 0), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0), new Vector2(2, 0), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 0), new Vector2(3, -2), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 0), new Vector2(3, 1), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 1), new Vector2(4, -1), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, -2), new Vector2(4, -1), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, -1), new Vector2(5, -1), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, -1), new Vector2(6, 0), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 2,
                LineType.Solid));
            // A dotted segment from (3,-2) up to reward 18 at (3,3). It passes over icon 38's
            // point (3,1).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, -2), new Vector2(3, 3), 2,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 3,
                LineType.Solid));
            // Chart 3 forks at (1,0) to icons 41 (2,-2) and 43 (2,2). It runs flat to icons 42
            // (4,-2) and 44 (4,2), and the two sides merge at (4.5,0).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 0), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0), new Vector2(2, -2), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0), new Vector2(2, 2), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, -2), new Vector2(4, -2), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 2), new Vector2(4, 2), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 2), new Vector2(4.5f, 0), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, -2), new Vector2(4.5f, 0), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4.5f, 0), new Vector2(6, 0), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 3,
                LineType.Solid));
            // A dotted segment from (2,-2) up to reward 20 at (2,4). It passes icon 43's point
            // (2,2).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(2, -2), new Vector2(2, 4), 3,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0.036f, 0), 4,
                LineType.Solid));
            // Chart 4 climbs to icon 46 at (1,2) and fans out at (1.5,1) to icons 47 (2,-1) and 48
            // (3,-1). Both routes meet at (3.5,-3), then run through icons 49 (4,-3) and 50
            // (5,-1).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 2), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 2), new Vector2(1.5f, 1), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1.5f, 1), new Vector2(2, -1), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1.5f, 1), new Vector2(3, -1), 4,
                LineType.Solid));
            // These two segments are given from the meeting point (3.5,-3) back toward icons 47
            // and 48, so their start is the joint rather than the icon.
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3.5f, -3), new Vector2(2, -1), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3.5f, -3), new Vector2(3, -1), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3.48f, -2.98f), new Vector2(4, -3), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, -3), new Vector2(5, -1), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, -1), new Vector2(6, 0), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 4,
                LineType.Solid));
            // A dotted segment from icon 46 at (1,2) down to reward 22 at (1,-1).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(1, 2), new Vector2(1, -1), 4,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 5,
                LineType.Solid));
            // Chart 5 splits twice. At (1,0) it splits into two routes that rejoin at (3,0), and
            // at (3,0) it splits into three that rejoin at (5,0).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0), new Vector2(2, -1), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0), new Vector2(2, 1), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, -1), new Vector2(3, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 1), new Vector2(3, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 0), new Vector2(4, -2), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 0), new Vector2(4, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 0), new Vector2(4, 2), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, -2), new Vector2(5, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 0), new Vector2(5, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 2), new Vector2(5, 0), 5,
                LineType.Solid));
            // This chart ends at (6,0) with no leg out to 6.75.
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, 0), new Vector2(6, 0), 5,
                LineType.Solid));
            // A dotted segment from icon 53 (2,1) down to reward 24 at (2,-4). It passes icon 52's
            // point (2,-1).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(2, 1), new Vector2(2, -4), 5,
                LineType.Dotted));
        }
        else if (StaticController.instance.shopVersion == "3")
        {
            // Version "3" charts use right-angled runs and add Connection entries, whose start and
            // end are the same point, at joints such as (1,0), (1,2) and (3,2) here. Chart 1 has
            // no lead-in and passes tier 11's icons (2,2), (3,0), (5,-1) and (5,1).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 0), 1,
                LineType.Solid));
            // A dotted segment from the origin to reward 27 at (0,3).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(0, 0), new Vector2(0, 3), 1,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(1, 0), new Vector2(1, 0), 1,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0), new Vector2(1, 2), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 2), new Vector2(2, 2), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(1, 2), new Vector2(1, 2), 1,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 2), new Vector2(3, 2), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 2), new Vector2(3, 0), 1,
                LineType.Solid));
            // A dotted segment from (3,0) down to (3,-3), the point of reward 28.
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, 0), new Vector2(3, -3), 1,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, 2), new Vector2(3, 2), 1,
                LineType.Connection));
            // The path forks at (3,0) to icons 60 (5,-1) and 61 (5,1), which join again at (6,0).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 0), new Vector2(5, -1), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 0), new Vector2(5, 1), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, -1), new Vector2(6, 0), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, 1), new Vector2(6, 0), 1,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 1,
                LineType.Solid));
            // Chart 2 steps through right angles and puts a Connection at six of its turns: (1,0),
            // (1,-1), (3,-1), (3,2), (5,2) and (6,-1).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(0, 0), new Vector2(0, -3), 2,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 0), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(1, 0), new Vector2(1, 0), 2,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0), new Vector2(1, -1), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, -1), new Vector2(2, -1), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(1, -1), new Vector2(1, -1), 2,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, -1), new Vector2(3, -1), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, -1), new Vector2(3, 2), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, -1), new Vector2(3, -1), 2,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 2), new Vector2(5, 2), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, 2), new Vector2(3, 2), 2,
                LineType.Connection));
            // A dotted segment from (4,2), icon 64's point on the top run, up to (4,4).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(4, 2), new Vector2(4, 4), 2,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, 2), new Vector2(5, -1), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(5, 2), new Vector2(5, 2), 2,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, -1), new Vector2(6, -1), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, -1), new Vector2(6, 0), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(6, -1), new Vector2(6, -1), 2,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 2,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 3,
                LineType.Solid));
            // Chart 3 splits at (2,1) toward (3,0) and (3,2), which rejoin at (4,1). A second
            // route leaves (1,0) down to (1,-2), runs along y = -2 and climbs to (5,0).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 0), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(1, 0), new Vector2(1, 0), 3,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0), new Vector2(2, 1), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(2, 1), new Vector2(2, 1), 3,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 1), new Vector2(3, 0), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 1), new Vector2(3, 2), 3,
                LineType.Solid));
            // Two dotted L-shapes reach from (3,-2) and (3,2) out to (4,-4) and (4,4). The point
            // (3,-2) is icon 68, which sits on the y = -2 run.
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, -2), new Vector2(3, -4), 3,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, -4), new Vector2(4, -4), 3,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, 2), new Vector2(3, 4), 3,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, 4), new Vector2(4, 4), 3,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 0), new Vector2(4, 1), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 2), new Vector2(4, 1), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(4, 1), new Vector2(4, 1), 3,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 1), new Vector2(5, 0), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0), new Vector2(1, -2), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(1, -2), new Vector2(1, -2), 3,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, -2), new Vector2(5, -2), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(5, -2), new Vector2(5, -2), 3,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, -2), new Vector2(5, 0), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, 0), new Vector2(6, 0), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 3,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 4,
                LineType.Solid));
            // Chart 4 puts a Connection at the origin, as chart 8 does, and forks there to (1,-1)
            // and (1,1).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(0, 0), new Vector2(0, 0), 4,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, -1), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 1), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, -1), new Vector2(3, -1), 4,
                LineType.Solid));
            // Dotted segments run from icon 73 (3,-1) down to (3,-4) and from icon 72 (1,1) up to
            // (1,4).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, -1), new Vector2(3, -4), 4,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(1, 1), new Vector2(1, 4), 4,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 1), new Vector2(3, 1), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, -1), new Vector2(4, 0), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 1), new Vector2(4, 0), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(4, 0), new Vector2(4, 0), 4,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 0), new Vector2(6, 0), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 4,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 5,
                LineType.Solid));
            // Chart 5 drops from (1,0) to icon 77 (1,-2), runs to (3,-2) and climbs to icon 78
            // (3,-1). That icon forks to icons 79 (2,1) and 80 (4,1), and both meet at (3,3).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(1, 0), new Vector2(1, 0), 5,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 0), new Vector2(1, -2), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, -2), new Vector2(3, -2), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, -2), new Vector2(3, -2), 5,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, -2), new Vector2(3, -1), 5,
                LineType.Solid));
            // A dotted L from (3,-1) right to (4,-1), then down to (4,-3).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, -1), new Vector2(4, -1), 5,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(4, -1), new Vector2(4, -3), 5,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, -1), new Vector2(2, 1), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, -1), new Vector2(4, 1), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 1), new Vector2(3, 3), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 1), new Vector2(3, 3), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(3, 3), new Vector2(3, 3), 5,
                LineType.Connection));
            // The top run goes from (3,3) to (6,3), then down to (6,0) in two halves split at
            // (6,1.5), before the exit leg.
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(3, 3), new Vector2(6, 3), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(6, 3), new Vector2(6, 3), 5,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6, 1.5f), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 1.5f), new Vector2(6, 3), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 5,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 6,
                LineType.Solid));
            // Chart 6 forks at icon 82 (2,1) to icons 83 (4,-2) and 84 (4,0), which are joined at
            // (6,0). This chart has no Connection entries.
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(2, 1), 6,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 1), new Vector2(4, -2), 6,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 1), new Vector2(4, 0), 6,
                LineType.Solid));
            // A dotted segment from icon 84 (4,0) up to (4,3).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(4, 0), new Vector2(4, 3), 6,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, -2), new Vector2(6, 0), 6,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 0), new Vector2(6, 0), 6,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 6,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 7,
                LineType.Solid));
            // Chart 7 fans out from icon 86 (2,0) to (4,-2), (4,0) and (4,2). All three rejoin at
            // (5,0), where a Connection sits before the exit leg.
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(2, 0), 7,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 0), new Vector2(4, -2), 7,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 0), new Vector2(4, 0), 7,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(2, 0), new Vector2(4, 2), 7,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, -2), new Vector2(5, 0), 7,
                LineType.Solid));
            // Dotted L-shapes reach from (4,-2) and (4,2) out to (3,-4) and (3,4).
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(4, -2), new Vector2(4, -4), 7,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(4, -4), new Vector2(3, -4), 7,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(4, 2), new Vector2(4, 4), 7,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(4, 4), new Vector2(3, 4), 7,
                LineType.Dotted));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 0), new Vector2(5, 0), 7,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(4, 2), new Vector2(5, 0), 7,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(5, 0), new Vector2(5, 0), 7,
                LineType.Connection));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, 0), new Vector2(6.75f, 0), 7,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(-0.75f, 0), new Vector2(0, 0), 8,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartDotTexture, new Vector2(0, 0), new Vector2(0, 0), 8,
                LineType.Connection));
            // Chart 8 runs from the origin to icon 90 (1,-3), along y = -3 to icon 91 (5,-3), and
            // back up the diagonal to icon 93 (1,3). It then goes along y = 3 to icon 94 (5,3) and
            // down to (5,0).
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(0, 0), new Vector2(1, -3), 8,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, -3), new Vector2(5, -3), 8,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 3), new Vector2(5, -3), 8,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(1, 3), new Vector2(5, 3), 8,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, 3), new Vector2(5, 0), 8,
                LineType.Solid));
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(5, 0), new Vector2(6, 0), 8,
                LineType.Solid));
            // This exit leg is the last segment the method adds, which completes groups 1 to 8 for
            // version "3".
            progChartLines.Add(new GUILine(progChartLineTexture, new Vector2(6, 0), new Vector2(6.75f, 0), 8,
                LineType.Solid));
        }
    }
}
