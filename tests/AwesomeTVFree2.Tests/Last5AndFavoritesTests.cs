/*
 * Checks the last-played and favourites lists by playing channels with remote keys and reading the
 * selected list off the screen. Each test then starts a new Television on the same per-test data
 * folder to see what was kept.
 */
using AndroidHost;
using AwesomeTVFree2.ViewModels;

namespace AwesomeTVFree2.Tests;

public class Last5AndFavoritesTests : TvTest
{
    /// <summary>
    /// Returns the first count rows of the first list on the screen, found as the first line
    /// starting with "&gt; " or two spaces.
    /// </summary>
    static IEnumerable<string> List(string screen, int count) =>
        screen.Split('\n').SkipWhile(l => !l.StartsWith("> ") && !l.StartsWith("  ")).Take(count);

    [Fact]
    public void LastFiveKeepsTheNewestFiveWithoutRepeatsAcrossRestartsAndAddsToFavoritesOnce()
    {
        var tv = new Television(Server);
        // Plays channels across the stream lists, some more than once, then back and up open the
        // last-played list.
        var screen = Run(tv, "center", "right", "center", "down", "center", "left", "up", "right", "center", "down", "center",
            "left", "up", "right", "center", "up", "right", "center", "down", "center", "up", "center", "back", "up");
        // The list runs newest first, and each channel appears once.
        Assert.Equal(["> Film Haus", "  Kino Klassik", "  News Two, Regional", "  News One", "  Sport Arena Extra HD Plus"], List(screen, 5));

        Assert.Contains("> Sport Arena Extra HD Plus", tv.Do("left"));
        // After up, up, the message names the channel and the favourites hold a single entry.
        Assert.Contains("Sport Arena Extra HD added to favorites", Run(tv, "up", "up"));
        Assert.Single(((MainPageViewModel)tv.Page.BindingContext).FavoriteChannels);
        screen = tv.Do("center");
        Assert.Contains($"Player: Playing {Server}streams/pl-sport2.ts", screen);
        Assert.DoesNotContain("  Film Haus", screen);

        // The restarted app reads the same data folder: the channel just played again leads, and
        // Film Haus moves down one place.
        screen = Run(new Television(Server), "back", "up");
        Assert.Equal(["> Sport Arena Extra HD Plus", "  Film Haus", "  Kino Klassik", "  News Two, Regional", "  News One"], List(screen, 5));
    }

    [Fact]
    public void FavoritesShowTheirOwnGuidePlayAndAreRemovedAfterAsking()
    {
        var tv = new Television(Server);
        // Adds Film Haus and Sport Arena to favourites by remote, then opens the favourites list.
        Run(tv, "center", "right", "center", "left", "up", "up", "right", "center", "up", "right", "center", "back",
            "up", "up", "right", "up", "down");
        var vm = (MainPageViewModel)tv.Page.BindingContext;
        // Stale names show when an entry's programme is read again: only the entry being selected
        // is refreshed, as right and then left show.
        foreach (var favorite in vm.FavoriteChannels)
            favorite.CurrentProgramName = "stale";

        Assert.Contains("> Film Haus stale\n  Sport Arena stale", tv.Do("down"));
        Assert.Contains("  Film Haus stale\n> Sport Arena Football Live", tv.Do("right"));
        Assert.Contains("> Film Haus Krimi\n  Sport Arena Football Live", tv.Do("left"));
        Assert.Contains($"Player: Playing {Server}streams/de-film.ts", tv.Do("center"));

        // Removal asks first. Down, down brings a prompt, up withdraws it and both favourites
        // stay, and then two more downs remove Film Haus.
        Assert.Contains("Press down again", Run(tv, "down", "down"));
        Assert.DoesNotContain("Press down again", tv.Do("up"));
        Assert.Equal(2, vm.FavoriteChannels.Count);
        Assert.Contains("> Sport Arena Football Live", Run(tv, "down", "down"));

        // The removal is kept across a restart.
        Assert.Equal(["Sport Arena"], ((MainPageViewModel)new Television(Server).Page.BindingContext).FavoriteChannels.Select(f => f.TvGuideChannelName));
    }
}
