/// <summary>
/// Plays the intro movies in the GUI. There are no movie files here: the movie asked for is kept as
/// the one playing until Clear, so a reader can see it.
/// The intro is cut in two around account creation: a player without an account sees the first
/// phase and then makes the account in the CreateAccount window over it; once the account is made
/// the second phase follows.
/// </summary>
public class GUIMovieManager
{
    public static GUIMovieManager instance = new GUIMovieManager();

    /// <summary>
    /// The movie playing now (null: none), and the last one asked for, which Clear does not forget.
    /// </summary>
    public MovieType? currentMovie;
    public MovieType? lastPlayedMovie;
    public int playCount;

    public bool isPlaying
    {
        get { return currentMovie.HasValue; }
    }

    /// <summary>
    /// Plays a movie in place of the one playing. The first intro phase ends in account creation,
    /// so the CreateAccount window opens over it (with no movie to wait for, at once).
    /// </summary>
    public static void Play(MovieType movieType)
    {
        instance.currentMovie = movieType;
        instance.lastPlayedMovie = movieType;
        instance.playCount++;

        if (movieType == MovieType.IntroFirstPhase && GUIManager.instance != null)
        {
            GUIManager.instance.OpenWindow(WindowType.CreateAccount);
        }
    }

    /// <summary>
    /// Stops and removes the movie playing, if any.
    /// </summary>
    public void Clear()
    {
        currentMovie = null;
    }
}
