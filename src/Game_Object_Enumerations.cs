namespace Head_Shot_2
{
    /// <summary>
    /// None is zero, so an unset ShotResult defaults to None.
    /// </summary>
    enum ShotResult { None = 0, Miss, Innocent, Killer };
    /// <summary>
    /// Load comes first, so an unset state defaults to Load.
    /// </summary>
    enum state { Load, Title, Play, Help, MIROVIA, Splash, Highscores };
}
