/*
 * Holds a skill's name and integer value, and formats both as one line of text.
 */
using UnityEngine;

public class Skill {

    public string name;
    public int stat;
    

    public Skill(string Name, int Stat)
    {
        this.name = Name;
        this.stat = Stat;
    }

    public string PrintSkill()
    {
        return "NAME: " + name + " VALUE: " + stat;
    }

    
}
