using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;




public class Card {
	/* Information to Game */

	public int id;
	public string name;
	public string image;
	public int life;
	public int level;
	public int rarity;
	public int[] stats;		
	public Skill[] skills;

	public int armor;
	public int pierce;


	/*
	*Card Basic Information
	*/
	public Card(string Name)
	{
		stats = new int[4];
		stats [0] = 0;
		stats [1] = 0;
		stats [2] = 0;
		stats [3] = 0;
		name = Name;
	}
	/*
	* Card Complete Data
	*/
	public Card (int Id, string Name, string Image, int Life, int Level, int Rarity, int[] Stats, Skill[] Skills){
		
		this.id = Id;
		this.name = Name;
		this.image = Image;
		this.life = Life;
		this.level = Level;
		this.rarity = Rarity;
		this.stats = Stats;
		this.skills = Skills;

		this.armor = 0;
		this.pierce = 0;
	}
	/*
	* Update stats values / Rebirth / Merge
	*/
	public void AddRemoveAttPoints (int points){
		for (int i = 0; i < this.stats.Length; i++) {
			this.stats [i] += points;
			if (this.stats [i] > 9) {
				this.stats [i] = 9;
			}
			if (this.stats [i] < 0) {
				this.stats [i] = 0;
			}
		}
	}

	/// <summary>
	/// Returns specified skill value from card
	/// </summary>
	/// <returns>Skill chance.</returns>
	public int GetSkillValue(string skill)
	{
		int val = 0;
		for (int i = 0; i < skills.Length; i++) 
		{
			if (skills [i].name.ToUpper() == skill.ToUpper()) 
			{
				val = skills [i].stat;
			}
		}
		return val;
	}

	/* 
	* Print Card Information quickly 
	*/
	public string PrintCard(){
		return "NAME: " + this.name + " VALUE: " + this.stats[0] + "/" + this.stats[1] + "/"+ this.stats[2] + "/"+ this.stats[3];
	}

	/// <summary>
	/// Gets the rarity type
	/// </summary>
	/// <returns>The rarity string.</returns>
	public string GetRarityString()
	{
		// Every rarity other than Common and Rare is reported as "Epic".
		if (rarity == Rarity.Common) return "Common"; 
		if (rarity == Rarity.Rare) return "Rare"; 
		return "Epic";
	}
}


/* 
* Card Example without Sprite
*/
public class CardEx{

	public string C_name = "Card_Test"; 

	public int v_TOP;	// Glued to the side of card;
	public int v_BOT;
	public int v_RIG;
	public int v_LEF;

	public CardEx (string Name){
		this.C_name = Name;
	}
	/// <summary>
	/// Parameters go clockwise (top, right, bottom, left), which differs from the order the fields
	/// are declared in.
	/// </summary>
	public CardEx (string Name, int top, int rig, int bot, int lef){
		this.C_name = Name;
		this.v_TOP = top;
		this.v_RIG = rig;
		this.v_BOT = bot;
		this.v_LEF = lef;
	}

	/*
	* Print Card Information quickly
	*/
	public string PrintCard(){
		return "NAME: " + this.C_name + " VALUE: " + this.v_TOP + "/" + this.v_RIG + "/"+ this.v_BOT + "/"+ this.v_LEF;
	}
}
