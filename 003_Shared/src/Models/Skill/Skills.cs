using System;
using System.Collections.Generic;

namespace Shared.Models.Skill;

/// <summary>
/// This struct contains all the skills of an entity, and the favours the entity currently has, which can be taken from him
/// </summary>
public struct Skills
{
    /// <summary>
    /// Dictionary of skill Id -> current level -> experience towards the next level
    /// </summary>
    public readonly Dictionary<string, CharacterSkill> CharacterSkills;
    public readonly Dictionary<string, int> Favours;
    public float TotalExperience;

    /// <summary>
    /// This is the amount of Favours the entity currently has. The entity has the <see cref="Favours"/> dictionary,
    /// which stores how many of each Favour the `entity` has, while this field describes how many favours of any kind
    /// the `entity` has accumulated. 
    /// </summary>
    public int CurrentFavourPoints;
    
    /// <summary>
    /// Level of favour this entity has. When this <see cref="CurrentFavourPoints"/> gathered by the entity overceed
    /// the <see cref="ExperienceRequiredForNextFavour"/> value, favour level increases,
    /// aswell as the cost of Favours. 
    /// </summary>
    public int FavourLevel;

    /// <summary>
    /// 1500 * 1.2^(FavourLevel+1), e.g. level 0 needs 1800 and level 1 needs 2160.
    /// </summary>
    private double RoughExperienceRequiredForNextFavour => 1500d * Math.Pow(1.2f, FavourLevel + 1);
    public float ExperienceRequiredForNextFavour => (float)Math.Round(RoughExperienceRequiredForNextFavour);
    
    public Skills()
    {
        TotalExperience = 0;
        CurrentFavourPoints = 0;
        FavourLevel = 0;
        Favours = new Dictionary<string, int>();
        CharacterSkills = new Dictionary<string, CharacterSkill>();
    }
}
