/*
 * Drives the app with remote-key commands on a Television against the shared TvServer, and checks
 * the text screen each command returns. In that text a leading "> " marks the selected row and two
 * spaces mark an unselected one. The remote tests cover stream lists, groups, channels with guide
 * data, playback with retries, and hiding the UI. The last two tests call the playlist parser and
 * the guide lookup directly with fixed input.
 */
using AndroidHost;
using AwesomeTVFree2.Models;
using AwesomeTVFree2.Services.Video;
using AwesomeTVFree2.ViewModels;

namespace AwesomeTVFree2.Tests;

public class ChannelTests : TvTest
{
    [Fact]
    public void LeftAndRightCycleStreamListsAndCenterLoadsGroups()
    {
        var tv = new Television(Server);
        // The start screen selects Poland and Italy is the last list, so left wraps round to Italy
        // and right brings Poland back.
        Assert.Contains("> Italy", tv.Do("left"));
        Assert.Contains("> Poland", tv.Do("right"));

        // Center replaces the stream lists with Poland's groups, and Sport, below News, starts
        // selected.
        var screen = tv.Do("center");
        Assert.DoesNotContain("Germany", screen);
        Assert.Contains("  News\n> Sport", screen);
    }

    [Fact]
    public void GroupsListTheirChannelsWithCurrentAndNextProgramme()
    {
        var tv = new Television(Server);
        // Each channel of the selected group shows the programme running now and the next one,
        // each with its start and end time.
        Assert.Contains("Sport Arena Football Live 06:30 - 20:15 Tennis 20:15 - 00:00", tv.Do("center"));

        // Down from Sport, the last group, wraps to News, and News's channels replace Sport's.
        var screen = tv.Do("down");
        Assert.Contains("> News\n  Sport", screen);
        Assert.Contains("News Two, Regional Regional Report", screen);
        Assert.DoesNotContain("Sport Arena", screen);
        // Up from the first group goes back to the stream lists.
        Assert.Contains("> Poland", tv.Do("up"));

        // After moving to Germany and loading its groups, down selects the group holding Film Haus
        // and Kino Klassik. Kino Klassik's line holds only its name, because the guide has no
        // programme for it.
        screen = Run(tv, "right", "center", "down");
        Assert.Contains("  Film Haus Krimi", screen);
        Assert.Contains("  Kino Klassik", screen.Split('\n'));
    }

    [Fact]
    public void AGuideThatCannotBeDownloadedIsReportedAndChannelsStillList()
    {
        // Italy's guide fails to download, and the message appears while its channels are still
        // listed, without programmes.
        var screen = Run(new Television(Server), "left", "center");
        Assert.Contains("  Musica Viva", screen.Split('\n'));
        Assert.Contains("Guide could not be downloaded", screen);
    }

    [Fact]
    public void CenterOnAChannelPlaysIt()
    {
        var tv = new Television(Server);
        // Right moves from the groups into Sport's channels, down selects Sport Arena Extra HD
        // Plus, and center plays its stream from the server.
        var screen = Run(tv, "center", "right", "down", "center");

        Assert.Contains($"Player: Playing {Server}streams/pl-sport2.ts", screen);
        // The screen then shows the stream list's name above the channel's.
        Assert.Contains("Poland\nSport Arena Extra HD Plus\n", screen);
        // The played channel also goes to the front of the view model's last-played list.
        Assert.Equal("Sport Arena Extra HD Plus", ((MainPageViewModel)tv.Page.BindingContext).Last5PlayedChannels[0].TvGuideChannelName);
    }

    [Fact]
    public void AFailedStreamIsRetriedThreeTimes()
    {
        // The server prints one line per request, so capturing Console counts how often the
        // offline stream was requested. Tests run one at a time (see TvTest), so redirecting the
        // shared console does not mix in other tests' output.
        var server = new StringWriter();
        var console = Console.Out;
        Console.SetOut(server);
        var screen = Run(new Television(Server), "right", "center", "right", "center");
        Console.SetOut(console);

        // Four 404s are the first attempt plus three retries. Split gives one more piece than
        // there are matches, hence the minus one.
        Assert.Equal(4, server.ToString().Split("GET /streams/de-kids-offline.ts 404").Length - 1);
        Assert.Contains("Player: Failed", screen);
        Assert.Contains("Failed to reload the channel, try again later.", screen);
    }

    [Fact]
    public void BackHidesAndShowsTheUIAndOpenChannelsShowsIt()
    {
        var tv = new Television(Server);
        // The Version 8 line is on screen only with the UI, so it shows whether the UI is visible:
        // the first back hides the UI and the second shows it again.
        Assert.DoesNotContain("Version 8", tv.Do("back"));
        Assert.Contains("Version 8", tv.Do("back"));
        tv.Do("back");
        Assert.Contains("Version 8", tv.Do("center"));
        tv.Do("back");
        Assert.Contains("Version 8", tv.Do("tap Open channels"));
    }

    [Fact]
    public void PlaylistGivesEachChannelItsAttributesTitleAndAddress()
    {
        // The first entry has a quoted comma inside an attribute, and its title is taken after the
        // comma that ends the attributes. So "News, World" stays the group and "News, Late" the
        // title, while the option line and the blank line before its address are skipped.
        var channels = new PlaylistService().Parse("""
            #EXTM3U
            #EXTINF:-1 tvg-id="a.1" tvg-logo="http://logo/a.png" group-title="News, World",News, Late
            #EXTVLCOPT:http-user-agent=TV

            http://streams/a.ts
            #EXTINF:-1,No Attributes
            http://streams/b.ts
            #EXTINF:-1 group-title="Lost",No Address
            """);

        // The last entry has no address line and is dropped, leaving two.
        Assert.Equal(2, channels.Count);
        var first = channels[0];
        Assert.Equal(("a.1", "http://logo/a.png", "News, World", "News, Late", "http://streams/a.ts"),
            (first.Id, first.LogoUrl, first.Group, first.Title, first.Url));
        // An entry without group-title gets a null Group.
        Assert.Equal(("No Attributes", null, "http://streams/b.ts"), (channels[1].Title, channels[1].Group, channels[1].Url));
    }

    [Fact]
    public void GuideGivesTheProgrammeRunningNowAndTheOneAfterIt()
    {
        var guide = new Tv
        {
            Channels = [new Channel { Id = "c1", DisplayName = "One" }, new Channel { Id = "c2", DisplayName = "Two" }],
            Programmes =
            [
                new Programme { Channel = "c1", Start = "20261213220000 +0000", Stop = "20261213230000 +0000", Title = "Later" },
                new Programme { Channel = "c1", Start = "20261213200000 +0000", Stop = "20261213210000 +0000", Title = "Now" },
                new Programme { Channel = "c1", Start = "20261213190000 +0000", Stop = "20261213200000 +0000", Title = "Before" },
                new Programme { Channel = "c2", Start = "20261213210000 +0000", Stop = "20261213220000 +0000", Title = "Other channel" },
                new Programme { Channel = "c2", Start = "20261213200000 +0000", Stop = "20261213210000 +0000", Title = "Last" }
            ]
        };
        // The guide's times carry +0000, so 20:30 UTC is made local to compare with the local
        // times the model returns.
        var now = new DateTimeOffset(2026, 12, 13, 20, 30, 0, TimeSpan.Zero).LocalDateTime;
        TvGuideModel Guide(string title, DateTime at) => MainPageViewModel.ToGuideModel(new AtvChannel { Title = title }, guide, "List", at);

        // At 20:30 "Now" (20:00–21:00) is running and "Before" has ended. "Later", at 22:00,
        // counts as next despite the gap, which gives start times 30 minutes before and 90 minutes
        // after now.
        var one = Guide("One", now);
        Assert.Equal(("Now", "Later"), (one.CurrentProgramName, one.NextProgramName));
        Assert.Equal(now.AddMinutes(-30), one.CurrentProgramStartTime);
        Assert.Equal(now.AddMinutes(90), one.NextProgramStartTime);
        // At 21:30 channel Two runs "Other channel", which has nothing after it, so the next name
        // is null.
        var two = Guide("Two", now.AddMinutes(60));
        Assert.Equal(("Other channel", null), (two.CurrentProgramName, two.NextProgramName));
        // At 21:30 channel One is in the gap between "Now" and "Later", so nothing is current. An
        // unknown title or a null guide gives the same null.
        Assert.Null(Guide("One", now.AddMinutes(60)).CurrentProgramName);
        Assert.Null(Guide("Unknown", now).CurrentProgramName);
        Assert.Null(MainPageViewModel.ToGuideModel(new AtvChannel { Title = "One" }, null, "List", now).CurrentProgramName);
    }
}
