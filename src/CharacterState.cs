/// <summary>
/// Animation or behaviour states of a character, plus two special values.
/// </summary>
public enum CharacterState
{
    Idle,
    Run,
    Jump,
    Landing,
    Shoot,
    Sit,
    SitShoot,
    Ladder,
    Transition = 999,
    None = 1000,
}
