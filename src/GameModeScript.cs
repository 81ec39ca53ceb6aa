/*
 * Process-wide static state: the CPU opponent's name, deck, elo and id, stage and world numbers,
 * prize fields, and isMultiplayer, which starts true.
 */
using UnityEngine;

public static class GameModeScript
{
    public static string cpuName;
    public static string cpuDeck;
    public static int cpuElo;
    public static int cpuID;
    public static int stageNum;
    public static int worldNum;
    public static string stagePrizeT;
    public static int stagePrizeV;
    public static bool isMultiplayer = true;
}
