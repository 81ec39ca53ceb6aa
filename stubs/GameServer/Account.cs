// Stand-in of the game's HTTP server (no Unity, no real server here): one stored account.
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>A world of the campaign: unlocked, and the won flag of its 5 stages (Stages[0] = stage 1).</summary>
    public class WorldState
    {
        public bool Unlocked;
        public bool[] Stages = new bool[5];
    }

    /// <summary>One entry of lastMatches.php, from the account's point of view.</summary>
    public class MatchEntry
    {
        public bool Won;
        public string EnemyName;
        public int EnemyElo;
    }

    /// <summary>Everything the server keeps of a player. Times are UTC.</summary>
    public class Account
    {
        public int Id;
        public string Name = "";
        public string DeviceId = "";
        public int Elo;
        public string Collection = "";      // 60 comma-separated counts, index = card id
        public string Deck0 = "";           // 15 comma-separated card ids
        public int Gem;
        public int Gold;
        public DateTime LastWheel;          // login field 7 = minutes since
        public DateTime LastDaily;          // login field 8; set by updateGeneric daily=
        public DateTime LastMatch;          // login field 10; the first win of the day (updateElo firstw=1)
        public int NDaily;                  // next daily prize index 0..14
        public int TotalMatch;
        public int TotalWins;
        public int WheelWins;
        public int CardB;                   // packs bought
        public int CardRare;
        public int CardEpic;
        public int Evo;                     // cards forged (updateGeneric forge=1)
        public int Dest;                    // cards sacrificed (updateGeneric dest=1)
        public int EvoMaxLevel;             // updateGeneric evoMaxLevel= (the client's "MaxL")
        public string Mail = "";
        public int StarterPackB;
        public int FbShared;
        public WorldState[] Worlds = NewWorlds();           // Worlds[0] = world 1
        public bool[] Achievements = new bool[20];          // Achievements[0] = achievement 1, true = redeemed
        public List<MatchEntry> LastMatches = new List<MatchEntry>();   // newest first
        public List<int> Inapps = new List<int>();          // inapp.php id_i values, in order

        static WorldState[] NewWorlds()
        {
            var w = new WorldState[6];
            for (int i = 0; i < 6; i++) w[i] = new WorldState();
            w[0].Unlocked = true;
            return w;
        }
    }
}
