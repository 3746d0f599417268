/*
 * Drives the game end to end through a Player that reads newline-separated text commands (press,
 * down, drag, up, move, key, wait, show) and then inspects the loaded scene through
 * GameObject.Find. xUnit builds a new PlayerTests, and so a new Player, for each test, and the
 * Player writes to a StringWriter whose lines Count matches. Helpers turn a card's world position
 * into a screen point so a click lands on its sprite, and shrink the month timings so a month
 * passes in a few seconds of simulated time. Lookups go through the engine's statics, so each one
 * sees whatever scene the last command left loaded.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays through the player's own scenes with typed commands, as a user would,
// and looks at what the scripts changed.
public class PlayerTests
{
    /// <summary>
    /// Collects everything written during the run, including the engine's "plays its sound" lines
    /// and the player's error messages, so Count can match them.
    /// </summary>
    readonly StringWriter output = new();
    readonly Player player;

    public PlayerTests() => player = new Player(output);

    /// <summary>
    /// All commands run within this one call, so any assertion after it sees the state left by the
    /// last command.
    /// </summary>
    void Run(params string[] commands) => player.Run(new StringReader(string.Join("\n", commands)));

    /// <summary>
    /// Looks in the currently loaded scene; when the name is absent, GameObject.Find gives null and
    /// the GetComponent call throws.
    /// </summary>
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Gives only the direct children, in the order the transform enumerates them; several tests
    /// index into that order.
    /// </summary>
    static Transform[] Children(string name) => Find<Transform>(name).Cast<Transform>().ToArray();

    static GameManager Game => Find<GameManager>("GameManager");

    /// <summary>
    /// Every child of EncryptionCanvas is taken as a card; a child without a Card component would
    /// give a null entry.
    /// </summary>
    static Card[] Cards => Children("EncryptionCanvas").Select(t => t.GetComponent<Card>()).ToArray();

    static Sprite Shown(Card card) => card.GetComponent<SpriteRenderer>().sprite;

    /// <summary>
    /// The pattern is anchored to a whole output line, so a longer line containing the text does
    /// not count; it is a regular expression, so characters such as parentheses or dollar signs in
    /// it are not matched literally.
    /// </summary>
    int Count(string line) => Regex.Matches(output.ToString(), "^" + line + "$", RegexOptions.Multiline).Count;

    /// <summary>
    /// Leaves the menu and dismisses the instructions, which sets Time.timeScale to 1, so the game
    /// clock runs afterwards.
    /// </summary>
    void Play() => Run("press StartButton", "press InstructionsContinue");

    // A card's screen point: the screen's centre is world (0, 0), 108 pixels a world unit.
    static string At(Card card) => $"{960 + 108 * card.transform.position.x:F0} {540 + 108 * card.transform.position.y:F0}";

    /// <summary>
    /// A press and release at the card's centre with no movement in between counts as one click on
    /// that card.
    /// </summary>
    void Click(Card card) => Run("down " + At(card), "up");

    void MatchAllPairs()
    {
        // Visiting the cards in face order clicks the two cards of each pair one after the other,
        // so every pair matches at once: faces 0,0,1,1,2,2,3,3 give four matches.
        foreach (var card in Cards.OrderBy(c => c.faceIndex)) Click(card);
    }

    // Two-second months, with events every second and neither sales nor thefts.
    static void QuickMonths()
    {
        // The fields belong to the GameManager of the current scene, so this is called only after
        // Play has loaded the game.
        Game.secondsInMonth = 2;
        Game.secondsBetweenEvents = 1;
        Game.saleProbability = 0;
        Game.theftProbability = 0;
    }

    void Win()
    {
        Play();
        QuickMonths();
        // Enough money to cover each month's rent, so after 25 seconds of two-second months the
        // year ends at month 12 with the winning text instead of a loss.
        Game.money = 10000;
        Run("wait 25");
        Assert.Equal(12, Game.currentMonth);
        Assert.StartsWith("Good job!", Find<TMP_Text>("EndText").text);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void MenuShowsCreditsGoesBackAndStartsTheGame()
    {
        // Taken while the menu is loaded; the first BackButton press fails because the button sits
        // under the disabled credits canvas and so is not shown.
        var credits = Find<Canvas>("CreditsCanvas");
        Run("press BackButton", "jump 3", "press CreditsButton");
        Assert.Equal(1, Count("no button BackButton is shown"));
        Assert.Equal(1, Count("unknown or malformed command: jump 3"));
        Assert.True(credits.enabled);
        Assert.Null(GameObject.Find("Draw"));
        Run("press BackButton");
        Assert.False(credits.enabled);
        Assert.NotNull(GameObject.Find("Draw"));
        Run("press StartButton");
        // Menu is gone, so the game scene has replaced it; time stays stopped until the
        // instructions are dismissed.
        Assert.Null(GameObject.Find("Menu"));
        Assert.True(Find<Canvas>("Instructions").enabled);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void QuitEndsTheRun()
    {
        // The output stays empty, so the show command after quitting printed no listing.
        Run("press QuitButton", "show");
        Assert.True(Application.hasQuit);
        Assert.Equal("", output.ToString());
    }

    [Fact]
    public void EveryLeftClickPlaysTheClickSound()
    {
        // Only the two down commands are left clicks; drag, up and move play nothing, so two sound
        // lines are expected.
        Run("down 100 100", "drag 120 100", "up", "move 300 300", "down 300 300", "up");
        Assert.Equal(2, Count("ClickSound plays its sound"));
    }

    [Fact]
    public void InstructionsContinueStartsTime()
    {
        Play();
        Assert.False(Find<Canvas>("Instructions").enabled);
        Assert.Equal(1, Time.timeScale);
        Run("wait 3");
        Assert.Equal("1/04", Find<TMP_Text>("DateText").text);
    }

    [Fact]
    public void PaintingInsideTheCanvasAddsALine()
    {
        Play();
        // A stroke starting at screen (300, 300) adds no line, while one inside the painting area
        // does; its line keeps one point for the press and one per drag, the repeated drag
        // included, so four.
        Run("down 300 300", "drag 400 300", "up");
        Assert.Empty(Children("Strokes"));
        Run("down 800 500", "drag 850 520", "drag 850 520", "drag 900 560", "up", "wait 1");
        var line = Assert.Single(Children("Strokes")).GetComponent<LineRenderer>();
        Assert.Equal(4, line.positionCount);
        var draw = Find<DrawScript>("Draw");
        Assert.Equal((1, 1, 4), (draw.numStrokes, draw.numColors, draw.timeSpent));
    }

    [Fact]
    public void ColourButtonsSetTheNextLinesColour()
    {
        Play();
        // Each line takes the material of the last colour button pressed: Blue, Blue, Black gives
        // three lines but only two distinct colours.
        Run("press BlueButton", "down 800 500", "up", "down 900 500", "up", "press BlackButton", "down 1000 500", "up");
        Assert.Equal(new[] { "Blue", "Blue", "Black" }, Children("Strokes").Select(t => t.GetComponent<LineRenderer>().material.name));
        Assert.Equal(2, Find<DrawScript>("Draw").numColors);
    }

    [Fact]
    public void SubmitPutsThePaintingUpForSale()
    {
        Play();
        // One press and one drag give TimeSpent 2; CryptoStrength is still 0 with no card game
        // played.
        Run("down 800 500", "drag 900 500", "up", "press SubmitButton");
        var art = Assert.Single(Game.arts);
        Assert.Equal((1, 1, 2, 0f), (art.NumStrokes, art.NumColors, art.TimeSpent, art.CryptoStrength));
        // The painting becomes a 256 by 256 sprite, which the Art Man panel shows; submitting also
        // clears the strokes and the stroke count.
        Assert.Equal(new Rect(0, 0, 256, 256), art.Texture.rect);
        var panel = Assert.Single(Children("Content")).GetComponent<EventPanelManager>();
        Assert.Equal("Art Man", panel.senderText.text);
        Assert.Same(art.Texture, panel.image.sprite);
        Assert.Empty(Children("Strokes"));
        Assert.Equal(0, Find<DrawScript>("Draw").numStrokes);
    }

    [Fact]
    public void FinishShowsThePaintingOnTheSquare()
    {
        Play();
        Run("down 800 500", "drag 900 500", "up", "press FinishButton");
        Assert.Equal(new Rect(0, 0, 256, 256), Find<SpriteRenderer>("Square").sprite.rect);
        Assert.Empty(Children("Strokes"));
    }

    [Fact]
    public void EncryptingIsWonByMatchingFourPairs()
    {
        Play();
        // On the encrypt screen both the drawing canvas and the pause canvas stay off, even after
        // Escape.
        Run("down 800 500", "up", "press EncryptButton", "key Escape");
        Assert.False(Find<Canvas>("Canvas").enabled);
        Assert.False(Find<Canvas>("PauseCanvas").enabled);
        Assert.Null(GameObject.Find("Draw"));
        var cards = Cards;
        Assert.Equal(new[] { 0, 0, 1, 1, 2, 2, 3, 3 }, cards.Select(c => c.faceIndex).OrderBy(i => i));

        var first = cards[0];
        // Hovering over a card without pressing dims it to alpha 0.8.
        Run("move " + At(first));
        Assert.Equal(0.8f, first.GetComponent<SpriteRenderer>().color.a);
        var other = cards.First(c => c.faceIndex != first.faceIndex);
        var third = cards.First(c => c != first && c != other);
        // Two cards of different faces are turned up, so the third click is ignored while they
        // stay open: the third still shows its back.
        Click(first);
        Click(other);
        Click(third);
        Assert.Same(first.faces[first.faceIndex], Shown(first));
        Assert.Same(third.back, Shown(third));
        // One second later the unmatched pair turns face down again.
        Run("wait 1");
        Assert.Same(first.back, Shown(first));
        Assert.Same(other.back, Shown(other));

        // Each matched pair plays the MiniGameManager sound once, four in all; winning hides every
        // card, stores a strength from 0 to 100 on the painting and brings the drawing canvas
        // back.
        MatchAllPairs();
        Assert.Equal(4, Count("MiniGameManager plays its sound"));
        Assert.InRange(Assert.Single(Game.arts).CryptoStrength, 0, 100);
        Assert.All(cards, c => Assert.False(c.gameObject.activeSelf));
        Assert.True(Find<Canvas>("Canvas").enabled);
        Assert.NotNull(GameObject.Find("Draw"));

        // Opening the game again shows all eight cards active and face down.
        Run("press EncryptButton");
        Assert.All(cards, c => Assert.Same(c.back, Shown(c)));
        Assert.Equal(8, cards.Count(c => c.gameObject.activeInHierarchy));
    }

    [Fact]
    public void SecondMissedRentInARowLosesTheGame()
    {
        Play();
        QuickMonths();
        // With 50 in hand against rent of 60, each rent goes unpaid: one miss tints one Landlord
        // panel orange and the game goes on; the second miss in a row ends it with "You lose!".
        Run("wait 2.5");
        Assert.Equal((1, 50f, 60f), (Game.currentMonth, Game.money, Game.rentAmount));
        Run("wait 2");
        Assert.Equal(1, Game.missedConsecutiveRents);
        Assert.Equal(new[] { "Landlord", "Landlord", "Landlord" }, Children("Content").Select(p => p.GetComponent<EventPanelManager>().senderText.text));
        Assert.Equal(1, Children("Content").Count(p => p.GetComponent<Image>().color == new Color(1, 0.7f, 0.3f, 1)));
        Assert.False(Find<Canvas>("EndGameCanvas").enabled);
        Run("wait 2");
        Assert.StartsWith("You lose!", Find<TMP_Text>("EndText").text);
        Assert.True(Find<Canvas>("EndGameCanvas").enabled);
        // The losing end screen offers no EndButton; Continue leads back to the menu instead.
        Assert.Null(GameObject.Find("EndButton"));

        Run("press GalleryButton");
        Assert.True(Find<Canvas>("GalleryCanvas").enabled);
        Run("press CloseGalleryButton");
        Assert.True(Find<Canvas>("EndGameCanvas").enabled);
        Run("press ContinueButton");
        Assert.NotNull(GameObject.Find("Menu"));
    }

    [Fact]
    public void WinningContinueButtonPlaysOn()
    {
        Win();
        // After a win, Continue hides the end screen and time runs on into month 13.
        Run("press ContinueButton", "wait 2.5");
        Assert.False(Find<Canvas>("EndGameCanvas").enabled);
        Assert.Equal(13, Game.currentMonth);
    }

    [Fact]
    public void WinningEndButtonReturnsToTheMenu()
    {
        Win();
        Run("press EndButton");
        Assert.NotNull(GameObject.Find("Menu"));
        // EndButton sets timeScale back to 1 after the win stopped it at 0, so the menu is not
        // left frozen.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SaleSellsTheUnsoldArtWithTheMostWork()
    {
        Play();
        // Sales always happen and thefts never; six seconds with nothing submitted bring no panel,
        // so a sale needs unsold art.
        Game.saleProbability = 1;
        Game.theftProbability = 0;
        Run("wait 6");
        Assert.Empty(Children("Content"));
        // The second painting has three one-point strokes against the first's one, and only it
        // sells; money rises from 50 to between 110 and 150.
        Run("down 800 500", "up", "press SubmitButton", "down 800 500", "up", "down 900 500", "up", "down 1000 500", "up", "press SubmitButton", "wait 5");
        Assert.Equal(new[] { false, true }, Game.arts.Select(a => a.Sold));
        Assert.InRange(Game.money, 110, 150);
        var panel = Children("Content").Last().GetComponent<EventPanelManager>();
        Assert.Equal("Gary McArtman", panel.senderText.text);
        Assert.Same(Game.arts[1].Texture, panel.image.sprite);
    }

    [Fact]
    public void TheftStealsOnlyArtWeakerThanTheHack()
    {
        Play();
        Game.saleProbability = 0;
        Game.theftProbability = 1;
        // With maximumHackPower 0 and thefts certain, the unencrypted painting is still stolen,
        // while the one made through the card game is not.
        Game.maximumHackPower = 0;
        Run("press SubmitButton", "wait 5");
        Assert.True(Game.arts[0].Stolen);
        var panel = Children("Content").Last();
        Assert.Contains(panel.GetComponent<EventPanelManager>().senderText.text, new[] { "Barry McNFTguy", "Concerned Fan" });
        // A theft panel is tinted red and comes from one of two senders.
        Assert.Equal(new Color(1, 0.5f, 0.5f, 1), panel.GetComponent<Image>().color);
        Run("press EncryptButton");
        MatchAllPairs();
        Run("wait 5");
        Assert.False(Game.arts[1].Stolen);
    }

    [Fact]
    public void EventFeedAddsColouredPanelsAboveOlderOnes()
    {
        Play();
        QuickMonths();
        // After one month the feed holds two panels in child order: the older submission panel,
        // blue, moved down to y -205, and the newest rent panel, yellow, at y 0, with a
        // transparent image and no sprite.
        Run("press SubmitButton", "wait 2.5");
        Assert.Equal("$50.00", Find<TMP_Text>("MoneyText").text);
        Assert.StartsWith("2/", Find<TMP_Text>("DateText").text);
        var panels = Children("Content");
        Assert.Equal(new[] { -205f, 0 }, panels.Select(p => p.localPosition.y));
        Assert.Equal(new Color(0.6f, 0.8f, 1, 1), panels[0].GetComponent<Image>().color);
        var rent = panels[1].GetComponent<EventPanelManager>();
        Assert.Equal(new Color(1, 1, 0.6f, 1), panels[1].GetComponent<Image>().color);
        Assert.EndsWith("(it's now $60.00/mo)", rent.textText.text);
        Assert.Equal(new Color(0, 0, 0, 0), rent.image.color);
        Assert.Null(rent.image.sprite);
    }

    [Fact]
    public void EscapePausesAndContinues()
    {
        Play();
        var pause = Find<Canvas>("PauseCanvas");
        // Escape toggles the pause canvas and timeScale between 0 and 1, hiding Draw while paused;
        // ReturnButton closes the canvas, and PauseQuitButton goes back to the menu.
        Run("key Escape");
        Assert.True(pause.enabled);
        Assert.Equal(0, Time.timeScale);
        Assert.Null(GameObject.Find("Draw"));
        Run("key Escape");
        Assert.False(pause.enabled);
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(GameObject.Find("Draw"));
        Run("key Escape", "press ReturnButton");
        Assert.False(pause.enabled);
        Run("key Escape", "press PauseQuitButton");
        Assert.NotNull(GameObject.Find("Menu"));
    }

    [Fact]
    public void GalleryShowsEachArtNineToARow()
    {
        Play();
        for (int i = 0; i < 10; i++) Run("press SubmitButton");
        // Three Escapes open, close and reopen the pause canvas, so PauseGalleryButton is shown.
        Run("key Escape", "key Escape", "key Escape");
        Find<Button>("PauseGalleryButton").onClick.Invoke();
        // No frame has ended, and Destroy waits for it: building the gallery twice in one click would leave twenty images.
        var images = Children("GalleryContent");
        Assert.Equal(Game.arts.Select(a => a.Texture), images.Select(i => i.GetComponent<Image>().sprite));
        Assert.All(images, i => Assert.True(i.GetComponent<Image>().enabled));
        // Nine to a row, 110 apart: image 8, the ninth, sits at x 10 + 8 × 110 = 890 on the first
        // row at y -10, and image 9 starts the second row at x 10, y -120.
        Assert.Equal(new Vector3(890, -10, 0), images[8].localPosition);
        Assert.Equal(new Vector3(10, -120, 0), images[9].localPosition);
        Run("press CloseGalleryButton");
        Assert.False(Find<Canvas>("GalleryCanvas").enabled);
        Assert.True(Find<Canvas>("PauseCanvas").enabled);
        Run("press PauseGalleryButton");
        // Still ten images, so reopening the gallery replaces the earlier images instead of adding
        // to them.
        Assert.Equal(10, Children("GalleryContent").Length);
    }
}
