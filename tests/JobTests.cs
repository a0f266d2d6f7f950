// One test for each thing a player does, through the example as a user runs it.
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class JobTests
{
    /// <summary>
    /// The eleven area names the map must list, one per World.Areas entry that RulesTests counts.
    /// </summary>
    static readonly string[] AreaNames = { "Launch", "City", "Desert", "Ocean", "Forest", "Canyon", "Milky Way", "Nebula", "Asteroids", "Rainbow", "The End" };

    /// <summary>
    /// A serializable type the game does not know. It is written over the save file to check that
    /// loading refuses it, and RulesTests reuses it for the same check in process.
    /// </summary>
    [System.Serializable]
    public class Intruder { public int Value; }

    /// <summary>
    /// A single run must show the intro prompt on its first screen, leave a save file in the run's
    /// own Home and print nothing on standard error.
    /// </summary>
    [Fact]
    public void StartShowsTheIntroWritesTheSaveFileAndLoadsTheData()
    {
        var start = new Start();
        var screens = start.Run("wait 1\n");
        Assert.True(Start.Shows(screens[0], "P R E S S  S P A C E"));
        Assert.True(File.Exists(start.SaveFile));
        Assert.Equal("", start.Errors);
    }

    [Fact]
    public void IntroGoesToTheMapOnReturnOnlyOnceTheIntroIsIn()
    {
        var start = new Start();
        // The first Return comes before the intro is in, so screens[1] still shows the prompt. The
        // second Return, after three more seconds, leads to the map shown at screens[3].
        var screens = start.Run("press Return\nwait 3\npress Return\nwait 5\n");
        Assert.True(Start.Shows(screens[1], "P R E S S  S P A C E"));
        var map = screens[3];
        Assert.Equal(new[] { 3f, -4.55f, -196.2f }, Start.Camera(map));
        Assert.False(Start.Shows(map, "P R E S S  S P A C E"));
        Assert.True(Start.Shows(map, "0") && Start.Shows(map, "H I G H S C O R E"));
        Assert.True(Start.Shows(map, "PLAY <SPACE>") && Start.Shows(map, "CARS <G>"));
        Assert.All(AreaNames, name => Assert.True(Start.Shows(map, name)));
    }

    [Fact]
    public void MapPansWithMomentumWithinItsBounds()
    {
        // ToMap gives screens 0 to 2, so x(3) is after one second of holding right. x(4) is after
        // a second with no key and must be larger still, because the pan keeps its momentum. Four
        // seconds of left clamps at 0, and eight of right clamps at 110.
        var screens = new Start().Run(Start.ToMap + "hold RightArrow 1\nwait 1\nhold LeftArrow 4\nhold RightArrow 8\n");
        float x(int i) => Start.Camera(screens[i])[0];
        Assert.True(x(3) > 3);
        Assert.True(x(4) > x(3));
        Assert.Equal(0f, x(5));
        Assert.Equal(110f, x(6));
    }

    [Fact]
    public void CarSelectionBrowsesAndSavesOnlyAnUnlockedCar()
    {
        var start = new Start();
        // This run, with the program argument "2", ends on a game-over screen announcing an
        // unlocked car. The same Start keeps the same Home and save file, so the next run sees
        // that unlock.
        var gameOver = start.Run(Start.ToMap + "press Space\n" + Start.Tutorial + "wait 60\n", "2").Last();
        Assert.True(Start.Shows(gameOver, "N E W  C A R  U N L O C K E D"));

        // Screens 3 to 6 open the selection and browse ROOKIE, then DRIFTER with no lock text,
        // then the locked TANK. Return on TANK does not save it, so reopening at screens[10] shows
        // ROOKIE. Escape after browsing to DRIFTER keeps DRIFTER, as screens[15] shows.
        var screens = start.Run(Start.ToMap + "press G\nwait 1\npress RightArrow\npress RightArrow\npress Return\nwait 1\n" +
            "press G\nwait 1\npress RightArrow\npress Escape\nwait 1\npress G\nwait 1\n");
        Assert.True(Start.Shows(screens[4], "ROOKIE") && Start.Shows(screens[4], "BALANCED") && Start.Shows(screens[4], "THREE LIVES"));
        Assert.True(Start.Shows(screens[5], "DRIFTER") && !Start.Shows(screens[5], "REACH AREA 2"));
        Assert.True(Start.Shows(screens[6], "TANK") && Start.Shows(screens[6], "REACH AREA 3"));
        Assert.False(Start.Shows(screens[8], "TANK"));
        Assert.True(Start.Shows(screens[10], "ROOKIE"));
        Assert.True(Start.Shows(screens[11], "DRIFTER"));
        Assert.True(Start.Shows(screens[15], "DRIFTER"));
    }

    [Fact]
    public void OptionsMuteAndUnmuteAndTheFlagIsSaved()
    {
        var start = new Start();
        // Screens[4] is the options screen and screens[5] the screen after M. After Escape,
        // screens[7] is the map with the same camera as screens[2].
        var screens = start.Run(Start.ToMap + "press I\nwait 1\npress M\npress Escape\nwait 1\n");
        Assert.True(Start.Shows(screens[4], "MUTE AUDIO <M>"));
        Assert.True(Start.Shows(screens[5], "UNMUTE AUDIO <M>"));
        Assert.Equal(Start.Camera(screens[2]), Start.Camera(screens[7]));
        Assert.False(Start.Shows(screens[7], "UNMUTE AUDIO <M>"));

        // The second run of the same Start opens options already showing UNMUTE, because the mute
        // flag was written to the save file.
        screens = start.Run(Start.ToMap + "press I\nwait 1\npress M\n");
        Assert.True(Start.Shows(screens[4], "UNMUTE AUDIO <M>"));
        Assert.True(Start.Shows(screens[5], "MUTE AUDIO <M>"));
    }

    [Fact]
    public void DriveFollowsTheCarThatSteersAndSpeedsUpAndSplits()
    {
        var start = new Start();
        var screens = start.Run(Start.ToMap + "press Space\n" + Start.Tutorial + "wait 3\nwait 1\nhold UpArrow 2\nhold UpArrow 1\nhold DownArrow 2\nhold DownArrow 1\nhold LeftArrow 1\n");
        // Twelve screens come before the first post-tutorial wait: three from ToMap, one from
        // Space and eight from Tutorial. So s + 1 is one plain second, s + 3 one second after two
        // seconds of holding up, and s + 5 one second after two seconds of holding down.
        int s = 12;
        float normal = Start.Distance(screens[s], screens[s + 1]);
        float fast = Start.Distance(screens[s + 2], screens[s + 3]);
        float split = Start.Distance(screens[s + 4], screens[s + 5]);
        Assert.True(normal > 15, "normal " + normal);
        Assert.True(fast > normal * 1.2f, "fast " + fast + " normal " + normal);
        Assert.True(split < normal * 0.8f, "split " + split + " normal " + normal);
        // The final second of holding left must change the camera's x.
        Assert.NotEqual(Start.Camera(screens[s + 5])[0], Start.Camera(screens[s + 6])[0]);
        Assert.Equal("", start.Errors);
    }

    [Fact]
    public void FirstDriveFreezesAtTheTutorialStopsUntilTheAskedKey()
    {
        // Two two-second waits: the car moves during the first and must be frozen at the next stop
        // by the second.
        string stop = "wait 2\nwait 2\n";
        // Screens 4 and 5 are frozen at the first stop until RightArrow at screen 6. The wrong
        // key, DownArrow at screen 9, leaves the car frozen until UpArrow. Stops follow in the
        // order Right, Up, Down, Left. After the last one, screens 18 and 19 both move, because no
        // further stop freezes the car.
        var screens = new Start().Run(Start.ToMap + "press Space\nwait 3\nwait 2\npress RightArrow\n" + stop +
            "press DownArrow\nwait 2\npress UpArrow\n" + stop + "press DownArrow\n" + stop + "press LeftArrow\n" + stop);
        Assert.True(Start.Distance(screens[4], screens[5]) < 5);
        Assert.True(Start.Distance(screens[6], screens[7]) > 20);
        Assert.True(Start.Distance(screens[7], screens[8]) < 5);
        Assert.True(Start.Distance(screens[9], screens[10]) < 5);
        Assert.True(Start.Distance(screens[11], screens[12]) > 20);
        Assert.True(Start.Distance(screens[12], screens[13]) < 5);
        Assert.True(Start.Distance(screens[14], screens[15]) > 20);
        Assert.True(Start.Distance(screens[15], screens[16]) < 5);
        Assert.True(Start.Distance(screens[17], screens[18]) > 20);
        Assert.True(Start.Distance(screens[18], screens[19]) > 20);
    }

    /// <summary>
    /// Matches the pattern against a whole screen line indented by two spaces, as Shows does, and
    /// parses its first group. A pattern with no matching line makes int.Parse fail the test.
    /// </summary>
    static int Number(string screen, string pattern)
    {
        return int.Parse(System.Text.RegularExpressions.Regex.Match(screen, "(?m)^  " + pattern + "$").Groups[1].Value);
    }

    [Fact]
    public void ObstaclesCostLivesNearMissesAndFastDrivingGivePoints()
    {
        var start = new Start();
        // Screens[11] is the last tutorial screen, with three lives. A life is lost somewhere
        // after it. The last screen, after the long wait, is the game-over sign, whose two point
        // parts must both be positive.
        var screens = start.Run(Start.ToMap + "press Space\n" + Start.Tutorial + "hold UpArrow 4\nwait 1\nwait 1\nwait 1\nwait 1\nwait 1\nwait 1\nwait 40\n");
        Assert.Equal(3, Start.Lives(screens[11]));
        Assert.Contains(screens.Skip(12), screen => screen.Contains("life bar: 2 of 5"));
        var sign = screens.Last();
        Assert.True(Number(sign, @"\+ (\d+)") > 0);
        Assert.True(Number(sign, @"(\d+) \+") > 0);
        Assert.Equal("", start.Errors);
    }

    [Fact]
    public void EnteringAnAreaShowsItsNameAndSpeed()
    {
        // Screens 12 to 21 are ten two-second waits. The City title must not be up yet at
        // screens[11] but must appear on one screen together with its speed factor.
        var screens = new Start().Run(Start.ToMap + "press Space\n" + Start.Tutorial + "wait 2\nwait 2\nwait 2\nwait 2\nwait 2\nwait 2\nwait 2\nwait 2\nwait 2\nwait 2\n");
        Assert.False(Start.Shows(screens[11], "C I T Y "));
        Assert.Contains(screens, screen => Start.Shows(screen, "C I T Y ") && Start.Shows(screen, "S P E E D  x1.1"));
    }

    [Fact]
    public void GameOverAddsTheScorePartsAndSavesTheTopScore()
    {
        var start = new Start();
        var sign = start.Run(Start.ToMap + "press Space\n" + Start.Tutorial + "wait 60\n").Last();
        // The sign shows the total on its own line, the distance as "n LY", and two point parts as
        // "+ n" and "n +". The total must be their sum.
        int total = Number(sign, @"(\d+)"), distance = Number(sign, @"(\d+) LY");
        Assert.Equal(distance + Number(sign, @"\+ (\d+)") + Number(sign, @"(\d+) \+"), total);
        Assert.True(Number(sign, @"NEW AREA IN (\d+) LY") > 0);
        Assert.True(Start.Shows(sign, "N E W  H I G H S C O R E"));
        Assert.True(Start.Shows(sign, "City") || Start.Shows(sign, "Launch"));

        // A new run on the same Home must show that total on the map, read from the save file.
        var map = start.Run(Start.ToMap)[2];
        Assert.True(Start.Shows(map, "" + total));
    }

    [Fact]
    public void EndWallFreezesTheCarAndCompletesTheGame()
    {
        // With argument "10", sign[^2] and sign[^1] are the screens after the 55- and 5-second
        // waits. The car must barely move between them, being held at the end wall.
        var sign = new Start().Run(Start.ToMap + "press Space\n" + Start.Tutorial + "wait 55\nwait 5\n", "10");
        Assert.True(Start.Distance(sign[^2], sign[^1]) < 1);
        Assert.True(Start.Shows(sign[^1], "G A M E  C O M P L E T E D"));
        Assert.True(Number(sign[^1], @"(\d+) LY") >= 200);
        Assert.DoesNotContain("NEW AREA IN", sign[^1]);
    }

    [Fact]
    public void InTheDriveRRestartsTheRunAndEscapeGoesBackToTheMap()
    {
        var start = new Start();
        // Screen 12 is after twelve seconds of driving, with a life lost. R at screen 13 restarts
        // with three lives at screen 14, and the car is moving again by screen 15. Escape at
        // screen 16 returns to the map at screen 17, with the camera of screens[2] and no life
        // bar.
        var screens = start.Run(Start.ToMap + "press Space\n" + Start.Tutorial + "wait 12\npress R\nwait 3\nwait 2\npress Escape\nwait 3\n");
        Assert.True(Start.Lives(screens[12]) < 3);
        Assert.Equal(3, Start.Lives(screens[14]));
        Assert.True(Start.Distance(screens[14], screens[15]) > 20);
        Assert.Equal(Start.Camera(screens[2]), Start.Camera(screens[17]));
        Assert.True(Start.Shows(screens[17], "Launch"));
        Assert.DoesNotContain("life bar", screens[17]);
        Assert.Equal("", start.Errors);
    }

    [Fact]
    public void QOnTheMapQuits()
    {
        var start = new Start();
        // Q at screen 3 ends the process, so the two later waits print nothing and only four
        // screens come back.
        var screens = start.Run(Start.ToMap + "press Q\nwait 1\nwait 1\n");
        Assert.Equal(4, screens.Count);
        Assert.EndsWith("quit\n", screens[3]);
    }

    [Fact]
    public void SaveFileCarriesOverAndOneNamingAForeignTypeIsRefused()
    {
        var start = new Start();
        // The first run drives a whole game, so the second run's map no longer shows a top score
        // of 0. Its car moves between screens 4 and 5 without any tutorial key, because the save
        // records that the tutorial was shown.
        start.Run(Start.ToMap + "press Space\n" + Start.Tutorial + "wait 60\n");
        var screens = start.Run(Start.ToMap + "press Space\nwait 3\nwait 2\n");
        Assert.False(Start.Shows(screens[2], "0"));
        Assert.True(Start.Distance(screens[4], screens[5]) > 20);

        // Overwriting the save with Intruder must make the next run report the type on standard
        // error instead of showing the intro.
        using (var file = File.Create(start.SaveFile)) new BinaryFormatter().Serialize(file, new Intruder());
        screens = start.Run("wait 1\n");
        Assert.Contains("Unexpected type in save data", start.Errors);
        Assert.False(Start.Shows(screens[0], "P R E S S  S P A C E"));
    }
}
