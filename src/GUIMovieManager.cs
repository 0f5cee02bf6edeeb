/// <summary>
/// Plays the intro movies in the GUI. There are no movie files here: the movie asked for is kept as
/// the one playing until Clear, so a reader can see it.
/// The intro is cut in two around account creation: a player without an account sees the first
/// phase, gives his age (CheckAgeLimit) and makes the account in the CreateAccount window over it;
/// once the account is made the second phase follows, and then the login.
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

    /// <summary>
    /// Plays a movie in place of the one playing. The first intro phase ends in the age check and
    /// account creation, the second in the login (with no movie to wait for, at once).
    /// </summary>
    public static void Play(MovieType movieType)
    {
        instance.currentMovie = movieType;
        instance.lastPlayedMovie = movieType;
        instance.playCount++;

        if (movieType == MovieType.IntroFirstPhase && GUIManager.instance != null)
        {
            CheckAgeLimit ageCheck = GUIManager.instance.OpenAndReturnWindow(WindowType.CheckAgeLimit) as CheckAgeLimit;
            if (ageCheck != null)
            {
                ageCheck.OnAgeLimitAgreementEvent = OnAgeChecked;
            }
        }
        else if (movieType == MovieType.IntroSecondPhase && NetworkManager.instance != null)
        {
            // The account is made: with no movie to wait for, the login follows at once.
            NetworkManager.instance.TryAutoLogin(NetworkManager.instance.siteID);
        }
    }

    /// <summary>
    /// The age check of a new player is done: the account is made next.
    /// </summary>
    private static void OnAgeChecked(int birthYear, int birthMonth)
    {
        GUIManager.instance.OpenWindow(WindowType.CreateAccount);
    }

    /// <summary>
    /// Stops and removes the movie playing, if any.
    /// </summary>
    public void Clear()
    {
        currentMovie = null;
    }
}
