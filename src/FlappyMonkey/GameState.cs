namespace FlappyMonkey
{
    /// <summary>
    /// Basic game states.
    /// </summary>
    public enum GameState
    {
        /// <summary>
        /// Menu is listed first, so it is the default GameState value.
        /// </summary>
        Menu,
        Playing,
        Score
    }
}
