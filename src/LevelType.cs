/// <summary>
/// Goal kind of a level, chosen per Level asset and switched on by GameRules.
/// </summary>
public enum LevelType
{
    Survive,
    SurviveAndScore,
    Scores
}
