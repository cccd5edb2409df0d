/*
 * Drives the main page. Appearing loads the stream lists from the server, then saved credentials,
 * last five and favourites, and last asks whether a new version exists. GetGroups parses the
 * current list's playlist into _channels, and GroupSelected filters those by group and pairs each
 * with its current and next programme from that list's guide, so GetGroups must run first. Play
 * moves a channel to the front of the last five; Play, adding or removing a favourite, and login
 * rewrite the whole saved state through Save.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using AwesomeTVFree2.Models;
using AwesomeTVFree2.Services;
using AwesomeTVFree2.Services.Network;
using AwesomeTVFree2.Services.Persistence;
using AwesomeTVFree2.Services.Video;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace AwesomeTVFree2.ViewModels;

public partial class MainPageViewModel(AuthService authService, HttpClient client, DownloadService downloadService,
    PlaylistService playlistService, StorageService storageService) : ObservableObject
{
    /// <summary>
    /// Replaced only by GetGroups and read by GroupSelected; empty until a playlist is parsed.
    /// </summary>
    private List<AtvChannel> _channels = new();

    public ObservableCollection<StreamList> ListOfStreamLists { get; } = new();
    public ObservableCollection<Group> GroupList { get; } = new();
    public ObservableCollection<TvGuideModel> TvGuide { get; } = new();
    public ObservableCollection<TvGuideModel> Last5PlayedChannels { get; } = new();
    public ObservableCollection<TvGuideModel> FavoriteChannels { get; } = new();

    [ObservableProperty] public partial StreamList CurrentStreamList { get; set; }
    [ObservableProperty] public partial Group SelectedGroup { get; set; }
    [ObservableProperty] public partial Group LastSelectedGroup { get; set; }
    [ObservableProperty] public partial TvGuideModel SelectedChannel { get; set; }
    [ObservableProperty] public partial TvGuideModel LastSelectedChannel { get; set; }
    [ObservableProperty] public partial TvGuideModel CurrentlyShowing { get; set; }
    [ObservableProperty] public partial TvGuideModel Last5Selected { get; set; }
    [ObservableProperty] public partial TvGuideModel FavoriteSelected { get; set; }
    [ObservableProperty] public partial MediaSource CurrentMediaSource { get; set; }

    [ObservableProperty] public partial bool ShowUI { get; set; }
    [ObservableProperty] public partial bool UIShowable { get; set; }
    [ObservableProperty] public partial bool ShowCountryPicker { get; set; }
    [ObservableProperty] public partial bool ShowSettings { get; set; }
    [ObservableProperty] public partial bool Last5ListShowing { get; set; }
    [ObservableProperty] public partial bool FavoritesShowing { get; set; }
    [ObservableProperty] public partial bool FavoriteRemoveConfirmationShowing { get; set; }
    [ObservableProperty] public partial bool ShowNewVersionButtonAndMessage { get; set; }

    [ObservableProperty] public partial string TimeNow { get; set; }
    [ObservableProperty] public partial string Version { get; set; }
    [ObservableProperty] public partial string ConsoleText { get; set; }
    [ObservableProperty] public partial string Console2Text { get; set; }
    [ObservableProperty] public partial string GuideConsoleText { get; set; }
    [ObservableProperty] public partial string NotificationText { get; set; }
    [ObservableProperty] public partial string Username { get; set; }
    [ObservableProperty] public partial string Password { get; set; }
    [ObservableProperty] public partial string LoginResultConsole { get; set; }
    [ObservableProperty] public partial string SubscriptionStatus { get; set; }

    public CurrentFocus CurrentlyInFocus { get; set; }

    public Entry UsernameEntryField { get; set; }

    [RelayCommand]
    private async Task Appearing()
    {
        Version = $"Version {VersionStoreService.Version}";
        // Not awaited: the clock loop never ends, so awaiting it would stall Appearing here.
        _ = RunClock();

        foreach (var streamList in await downloadService.GetStreamLists())
            ListOfStreamLists.Add(streamList);
        CurrentStreamList = ListOfStreamLists.FirstOrDefault();
        ShowUI = ShowCountryPicker = UIShowable = true;

        var saved = storageService.Load();
        Username = saved.Username;
        Password = saved.Password;
        saved.Last5.ForEach(Last5PlayedChannels.Add);
        saved.Favorites.ForEach(FavoriteChannels.Add);

        ShowNewVersionButtonAndMessage = await authService.VersionCheck(client);
    }

    private async Task RunClock()
    {
        using var timer = new PeriodicTimer(TimeSpan.FromSeconds(1));
        // The do-while shows the time at once rather than after the first tick; nothing else holds
        // the timer, so the loop never ends.
        do TimeNow = DateTime.Now.ToString("HH:mm");
        while (await timer.WaitForNextTickAsync());
    }

    [RelayCommand]
    private async Task GetGroups()
    {
        // _channels is replaced only after the download and the parse both succeed, so a failure
        // keeps the previous channels.
        _channels = playlistService.Parse(await downloadService.GetPlaylist(CurrentStreamList.PlaylistUrl));
        GroupList.Clear();
        // Distinct keeps first-appearance order; channels without a group-title yield one group
        // with a null Name.
        foreach (var name in _channels.Select(c => c.Group).Distinct())
            GroupList.Add(new Group { Name = name });
    }

    [RelayCommand]
    private async Task GroupSelected()
    {
        // Copied before the await, so a selection made during the guide download doesn't change
        // which group is listed.
        var group = SelectedGroup;
        LastSelectedGroup = group;
        LastSelectedChannel = null;
        // A failed guide gives null, and the channels are still listed, only without programme
        // details.
        var guide = await GetGuide(CurrentStreamList);
        TvGuide.Clear();
        // Matched by name, so a null-named group, or no selection at all, lists the channels that
        // had no group-title.
        foreach (var channel in _channels.Where(c => c.Group == group?.Name))
            TvGuide.Add(ToGuideModel(channel, guide, CurrentStreamList.Name, DateTime.Now));
    }

    [RelayCommand]
    private Task ChannelSelected()
    {
        LastSelectedChannel = SelectedChannel;
        return Task.CompletedTask;
    }

    /// <summary>
    /// False plays the selected channel, true replays CurrentlyShowing. The channel goes first in
    /// the last five, without repeats.
    /// </summary>
    [RelayCommand]
    private Task Play(bool replay)
    {
        var channel = replay ? CurrentlyShowing : SelectedChannel;
        if (channel == null)
            return Task.CompletedTask;

        CurrentlyShowing = channel;
        CurrentMediaSource = MediaSource.FromUri(channel.Uri);

        // Repeats are matched by TvGuideChannelName, so a saved entry still matches and one name
        // in two stream lists counts once. Example: [A,B,C,D,E] and playing C gives [C,A,B,D,E]; a
        // new F gives [F,C,A,B,D,E] and the loop drops E.
        var played = Last5PlayedChannels.FirstOrDefault(c => c.TvGuideChannelName == channel.TvGuideChannelName);
        if (played != null)
            Last5PlayedChannels.Remove(played);
        Last5PlayedChannels.Insert(0, channel);
        while (Last5PlayedChannels.Count > 5)
            Last5PlayedChannels.RemoveAt(5);
        Save();
        return Task.CompletedTask;
    }

    /// <summary>
    /// True plays the chosen one of the last five, false the chosen favourite.
    /// </summary>
    [RelayCommand]
    private Task PlayLast5OrFavorite(bool last5)
    {
        // Play(true) replays this choice, so it too goes first in the last five; a null choice
        // leaves Play nothing to play.
        CurrentlyShowing = last5 ? Last5Selected : FavoriteSelected;
        return Play(true);
    }

    [RelayCommand]
    private Task AddToFavorites()
    {
        // A name already among the favourites is skipped, and then nothing is saved.
        if (Last5Selected != null && !FavoriteChannels.Any(f => f.TvGuideChannelName == Last5Selected.TvGuideChannelName))
        {
            FavoriteChannels.Add(Last5Selected);
            Save();
        }
        return Task.CompletedTask;
    }

    [RelayCommand]
    private Task RemoveFromFavorites()
    {
        // A null or absent selection removes nothing but is still saved; the selection moves to
        // the first favourite left, or null.
        FavoriteChannels.Remove(FavoriteSelected);
        FavoriteSelected = FavoriteChannels.FirstOrDefault();
        Save();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Refreshes a favourite's current and next programme from its own stream list's guide.
    /// </summary>
    [RelayCommand]
    private async Task UpdateFavoriteWithGuide(string channelName)
    {
        // First throws InvalidOperationException unless channelName names a favourite whose
        // StreamListName matches a loaded stream list.
        var favorite = FavoriteChannels.First(f => f.TvGuideChannelName == channelName);
        var guide = await GetGuide(ListOfStreamLists.First(l => l.Name == favorite.StreamListName));
        // Built from the favourite alone, so this works whichever list _channels holds;
        // ToGuideModel needs only title, address and logo.
        var channel = new AtvChannel { Title = favorite.TvGuideChannelName, Url = favorite.Uri, LogoUrl = favorite.Logo };
        // Replaced at the same index, so its place in the list is kept; the refresh is not saved
        // until the next Save.
        FavoriteChannels[FavoriteChannels.IndexOf(favorite)] = ToGuideModel(channel, guide, favorite.StreamListName, DateTime.Now);
    }

    [RelayCommand]
    private async Task SaveAndLogin()
    {
        // Saved before the attempt, so the credentials persist even when login fails.
        Save();
        try
        {
            var result = await authService.Login(Username, Password, client);
            LoginResultConsole = result.Message;
            SubscriptionStatus = result.Success ? "Subscription active" : "No active subscription";
        }
        catch (HttpRequestException e)
        {
            // Only HttpRequestException is caught; SubscriptionStatus keeps its earlier value.
            LoginResultConsole = $"Login failed: {e.Message}";
        }
    }

    [RelayCommand]
    private async Task GetUpdate()
    {
        await authService.DownloadUpdate(client);
        await authService.PerformUpdate();
    }

    /// <summary>
    /// The stream list's guide, or null when it can't be downloaded or read; GuideConsoleText says why.
    /// </summary>
    private async Task<Tv> GetGuide(StreamList streamList)
    {
        GuideConsoleText = string.Empty;
        try
        {
            return await downloadService.GetGuide(streamList.GuideUrl);
        }
        catch (Exception e) when (e is GuideDownloadException or GuideParsingException)
        {
            GuideConsoleText = e.Message;
            return null;
        }
    }

    /// <summary>
    /// The channel with the programme running at <paramref name="now"/> and the one that follows
    /// it, found in the guide by the channel's title as its display name.
    /// </summary>
    public static TvGuideModel ToGuideModel(AtvChannel channel, Tv guide, string streamListName, DateTime now)
    {
        var model = new TvGuideModel { Uri = channel.Url, Logo = channel.LogoUrl, TvGuideChannelName = channel.Title, StreamListName = streamListName };
        // The guide channel is matched by display name against the playlist title; channel.Id is
        // not consulted. A null guide, channel list or match leaves id null.
        var id = guide?.Channels?.FirstOrDefault(c => c.DisplayName == channel.Title)?.Id;
        // The id != null test keeps a missing channel from matching programmes with no channel
        // attribute; sorting by start lets the next search take the earliest candidate.
        var programmes = (guide?.Programmes ?? new()).Where(p => id != null && p.Channel == id).OrderBy(p => Time(p.Start)).ToList();
        // Start is inclusive, stop exclusive: with 08:00–09:00 and 09:00–10:00, now at 09:00 picks
        // the second.
        var current = programmes.FirstOrDefault(p => Time(p.Start) <= now && now < Time(p.Stop));
        if (current == null)
            return model;

        model.CurrentProgramName = current.Title;
        model.CurrentProgramDescription = current.Desc;
        model.CurrentProgramStartTime = Time(current.Start);
        model.CurrentProgramEndTime = Time(current.Stop);
        model.CurrentProgramTimeSeparator = "-";

        // The earliest programme starting at or after the current end: if the current ends at
        // 10:00 and another starts at 10:30, that one is chosen.
        var next = programmes.FirstOrDefault(p => Time(p.Start) >= model.CurrentProgramEndTime);
        if (next != null)
        {
            model.NextProgramName = next.Title;
            model.NextProgramStartTime = Time(next.Start);
            model.NextProgramEndTime = Time(next.Stop);
            model.NextProgramTimeSeparator = "-";
        }
        return model;
    }

    /// <summary>
    /// Applies the XMLTV offset and converts to the device's local time, so results compare with
    /// DateTime.Now on one clock.
    /// </summary>
    private static DateTime Time(string xmltvTime) =>
        DateTimeOffset.ParseExact(xmltvTime, "yyyyMMddHHmmss zzz", CultureInfo.InvariantCulture).LocalDateTime;

    /// <summary>
    /// Rewrites the whole state from current values; ToList gives it its own lists, though the
    /// entries are shared with the collections.
    /// </summary>
    private void Save() => storageService.Save(new SavedState
    {
        Username = Username,
        Password = Password,
        Last5 = Last5PlayedChannels.ToList(),
        Favorites = FavoriteChannels.ToList()
    });
}
