#if __ANDROID__
using Android.OS;
using Android.Views;
#endif
using AwesomeTVFree2.Models;
using AwesomeTVFree2.ViewModels;
#if __ANDROID__
using System;
#endif
using System.Linq;
using System.Threading.Tasks;

namespace AwesomeTVFree2;

public partial class MainPage : ContentPage, IPageKeyDown
{
    private readonly MainPageViewModel _vm;
    private int _retryCounter;

    public MainPage(MainPageViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        _vm = vm;

        LastCollectionGrid.TranslateTo(0,  135, 0);
        FavoritesCollectionGrid.TranslateTo(0,  -135, 0);
        mediaElement.StateChanged += MediaElement_StateChanged;
        _vm.UsernameEntryField = UsernameEntry;

        GroupsList.SelectedItem = null;
    }

    private void OpenClicked(object sender, EventArgs e)
    {
        _vm.ShowUI = true;
    }

    private void ContentPage_Unloaded(object sender, EventArgs e)
    {
        mediaElement.Stop();
        mediaElement.Handler?.DisconnectHandler();
    }

    private void MediaElement_StateChanged(object sender, CommunityToolkit.Maui.Core.Primitives.MediaStateChangedEventArgs e)
    {
        switch (e.NewState)
        {
            case CommunityToolkit.Maui.Core.Primitives.MediaElementState.None:
                _vm.ConsoleText = $"No State, reload channel";
                break;
            case CommunityToolkit.Maui.Core.Primitives.MediaElementState.Opening:
                _vm.ConsoleText = $"Opening";
                break;
            case CommunityToolkit.Maui.Core.Primitives.MediaElementState.Buffering:
                if (_retryCounter > 0)
                {
                    _vm.ConsoleText = $"Buffering, retrying a fail ({_retryCounter})";
                }
                else
                {
                    _vm.ConsoleText = $"Buffering";
                }
                break;
            case CommunityToolkit.Maui.Core.Primitives.MediaElementState.Playing:
                _vm.ConsoleText = string.Empty;
                _retryCounter = 0;
                break;
            case CommunityToolkit.Maui.Core.Primitives.MediaElementState.Paused:
                _vm.ConsoleText = $"Paused";
                break;
            case CommunityToolkit.Maui.Core.Primitives.MediaElementState.Stopped:
                _vm.ConsoleText = $"Stopped";
                break;
            case CommunityToolkit.Maui.Core.Primitives.MediaElementState.Failed:
                if (_retryCounter < 3)
                {
                    _retryCounter++;
                    _vm.PlayCommand.ExecuteAsync(false);
                }
                else
                {
                    _vm.ConsoleText = $"Failed to reload the channel, try again later.";
                }
                break;
            default:
                _vm.ConsoleText = $"Something weird happened, reload, or pick another channel.";
                break;
        }
    }

#if __ANDROID__
    public bool OnPageKeyDown(Keycode keyCode, KeyEvent e)
    {
        switch (keyCode)
        {
            case Keycode.DpadUp:
                ExecuteDpadUp();
                return true;

            case Keycode.DpadDown:
                ExecuteDpadDown();
                return true;

            case Keycode.DpadLeft:
                ExecuteDpadLeft();
                return true;

            case Keycode.DpadRight:
                ExecuteDpadRight();
                return true;

            case Keycode.DpadCenter:
                ExecuteDpadCenter();
                return true;

            case Keycode.Back:
                ExecuteBack();
                return true;

            case Keycode.Home:
                ExecuteHome();
                return true;
        }

        return false;
    }
#endif

    public async Task ExecuteHome()
    {
        Application.Current.Quit();
    }

    public async Task ExecuteBack()
    {
        if (_vm.ShowUI)
        {
            if (_vm.CurrentlyInFocus != CurrentFocus.Settings)
            {
                _vm.ShowUI = false;
            }
            else
            {
                _vm.ShowSettings = false;
                _vm.CurrentlyInFocus = CurrentFocus.Streams;
            }
        } else if (_vm.FavoritesShowing)
        {
            await HideFavoritesList();
        }
        else if(_vm.Last5ListShowing)
        {
            await HideLast5List();
        } 
        else
        {
            _vm.ShowUI = true;
        }
    }

    public async Task ExecuteDpadCenter()
    {
        if (_vm.ShowUI)
        {
            if (_vm.CurrentlyInFocus == CurrentFocus.Streams)
            {
                _vm.PlayCommand.ExecuteAsync(false);
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Groups)
            {
                _vm.CurrentlyInFocus = CurrentFocus.Streams;

                GroupsList.SelectedItem = null;
                
                if (_vm.LastSelectedChannel?.TvGuideChannelName == null)
                    _vm.LastSelectedChannel = _vm.TvGuide.FirstOrDefault();

                ChannelsList.SelectedItem = _vm.LastSelectedChannel;
            }
            else if (_vm.ShowCountryPicker)
            {
                _ = CountryPicked();
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Settings)
            {
                if (SaveLoginButton.IsFocused)
                {
                    await _vm.SaveAndLoginCommand.ExecuteAsync(null);
                }

                if (GetUpdateButton.IsFocused)
                {
                    await _vm.GetUpdateCommand.ExecuteAsync(null);
                }
            }
        }
        else if (_vm.Last5ListShowing)
        {
            await _vm.PlayLast5OrFavoriteCommand.ExecuteAsync(true);
            await HideLast5List();
        }
        else if (_vm.FavoritesShowing)
        {
            await _vm.PlayLast5OrFavoriteCommand.ExecuteAsync(false);
            await HideFavoritesList();
        }
        else if(_vm.UIShowable)
        {
            _vm.ShowUI = true;
        }
    }

    public async Task ExecuteDpadRight()
    {
        if (_vm.ShowUI)
        {
            if (_vm.CurrentlyInFocus == CurrentFocus.Groups)
            {
                _vm.CurrentlyInFocus = CurrentFocus.Streams;

                GroupsList.SelectedItem = null;

                if (_vm.LastSelectedChannel?.TvGuideChannelName == null)
                    _vm.LastSelectedChannel = _vm.TvGuide.FirstOrDefault();

                ChannelsList.SelectedItem = _vm.LastSelectedChannel;
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Country)
            {
                GoToNextStreamList(right: true);
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Streams)
            {
                _vm.CurrentlyInFocus = CurrentFocus.Settings;
                _vm.ShowSettings = true;

                if (_vm.ShowNewVersionButtonAndMessage)
                {
                    GetUpdateButton.Focus();
                }
                else
                {
                    SaveLoginButton.Focus();
                }
            }
        }
        else if (_vm.Last5ListShowing)
        {
            GoToNextLast5(true);
        }
        else if (_vm.FavoritesShowing)
        {
            GoToNextFavorite(right: true);
        }

        return;
    }

    public async Task ExecuteDpadLeft()
    {
        if (_vm.ShowUI)
        {
            //Removes highlight from channel list, selects the last selected group
            if (_vm.CurrentlyInFocus == CurrentFocus.Streams)
            {
                _vm.CurrentlyInFocus = CurrentFocus.Groups;
                ChannelsList.SelectedItem = null;
                var index = _vm.GroupList.IndexOf(_vm.GroupList.Where(g => g.Name == _vm.LastSelectedGroup?.Name).FirstOrDefault());
                GroupsList.SelectedItem = index == -1 ? _vm.GroupList.FirstOrDefault() : _vm.GroupList[index];
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Groups)
            {
                GroupsList.SelectedItem = _vm.GroupList[0];
                GroupsList.ScrollTo(GroupsList.SelectedItem, position: ScrollToPosition.MakeVisible, animate: false);
                await _vm.GroupSelectedCommand.ExecuteAsync(null);
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Country)
            {
                GoToNextStreamList(right: false);
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Settings)
            {
                _vm.CurrentlyInFocus = CurrentFocus.Streams;
                _vm.ShowSettings = false;
            }
        }
        else if (_vm.Last5ListShowing)
        {
            GoToNextLast5(false);
        }
         else if (_vm.FavoritesShowing)
        {
            GoToNextFavorite(right: false);
        }
        return;
    }

    public async Task ExecuteDpadDown()
    {
        if (_vm.ShowUI)
        {
            if (_vm.CurrentlyInFocus == CurrentFocus.Groups)
            {
                GoToNextGroup(down: true);
                await _vm.GroupSelectedCommand.ExecuteAsync(null);
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Streams)
            {
                GoToNextChannel(down: true);
                await _vm.ChannelSelectedCommand.ExecuteAsync(null);
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Country)
            {
                _ = CountryPicked(down: true);
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Settings)
            {
                if (!CommunityToolkit.Maui.Core.Platform.KeyboardExtensions.IsSoftKeyboardShowing(UsernameEntry) &&
                    !CommunityToolkit.Maui.Core.Platform.KeyboardExtensions.IsSoftKeyboardShowing(PasswordEntry))
                {
                    if (PasswordEntry.IsFocused)
                    {
                        SaveLoginButton.Focus();
                    }
                    else if (SaveLoginButton.IsFocused && _vm.ShowNewVersionButtonAndMessage)
                    {
                        GetUpdateButton.Focus();
                    }
                    else if (SaveLoginButton.IsFocused)
                    {
                        UsernameEntry.Focus();
                    }
                    else if (GetUpdateButton.IsFocused)
                    {
                        UsernameEntry.Focus();
                    }
                    else
                    {
                        PasswordEntry.Focus();
                    }
                }
            }
        }
        else if (_vm.Last5ListShowing)
        {
            await HideLast5List();
        }
        else if (_vm.FavoritesShowing)
        {
            if (_vm.FavoriteRemoveConfirmationShowing)
            {
                await _vm.RemoveFromFavoritesCommand.ExecuteAsync(null);
                _vm.FavoriteRemoveConfirmationShowing = false;
            }
            else
            {
                _vm.FavoriteRemoveConfirmationShowing = true;
            }
        }
        else
        {
            await ShowFavoritesList();
        }
    }

    public async Task ExecuteDpadUp()
    {
        if (_vm.ShowUI)
        {
            if (_vm.CurrentlyInFocus == CurrentFocus.Groups)
            {
                if (_vm.GroupList.ToList().IndexOf(_vm.SelectedGroup) == 0)
                {
                    _vm.CurrentlyInFocus = CurrentFocus.Country;
                    _vm.ShowCountryPicker = true;
                    GroupsList.SelectedItem = null;
                }
                else
                {
                    GoToNextGroup(down: false);
                    await _vm.GroupSelectedCommand.ExecuteAsync(null);
                }
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Streams)
            {
                GoToNextChannel(down: false);
                await _vm.ChannelSelectedCommand.ExecuteAsync(null);
            }
            else if(_vm.CurrentlyInFocus == CurrentFocus.Country)
            {
                _ = CountryPicked(down: false);
            }
            else if (_vm.CurrentlyInFocus == CurrentFocus.Settings)
            {
                if (!CommunityToolkit.Maui.Core.Platform.KeyboardExtensions.IsSoftKeyboardShowing(UsernameEntry) &&
                    !CommunityToolkit.Maui.Core.Platform.KeyboardExtensions.IsSoftKeyboardShowing(PasswordEntry))
                {
                    if (UsernameEntry.IsFocused && _vm.ShowNewVersionButtonAndMessage)
                    {
                        GetUpdateButton.Focus();
                    }
                    else if (UsernameEntry.IsFocused)
                    {
                        SaveLoginButton.Focus();
                    }
                    else if (PasswordEntry.IsFocused)
                    {
                        UsernameEntry.Focus();
                    }
                    else if (GetUpdateButton.IsFocused)
                    {
                        SaveLoginButton.Focus();
                    }
                    else
                    {
                        PasswordEntry.Focus();
                    }
                }
            }
        }
        else if (_vm.Last5ListShowing)
        {
            await _vm.AddToFavoritesCommand.ExecuteAsync(null);

            string message = "";
            if (_vm.Last5Selected?.TvGuideChannelName.Length > 20)
            {
                message = _vm.Last5Selected.TvGuideChannelName.Substring(0, 20) + " added to favorites";
            } else
            {
                message = _vm.Last5Selected?.TvGuideChannelName + " added to favorites";
            }

            await Notify(message);
        }
        else if(_vm.FavoritesShowing)
        {
            if(_vm.FavoriteRemoveConfirmationShowing)
            {
                _vm.FavoriteRemoveConfirmationShowing = false;
            }
            else
            {
                await HideFavoritesList();
            }
        }
        else
        {
            await ShowLast5List();
        }
        return;
    }

    private async Task CountryPicked(bool down = true)
    {
        _vm.ShowCountryPicker = false;
        _vm.CurrentlyInFocus = CurrentFocus.Groups;

        await _vm.GetGroupsCommand.ExecuteAsync(null);

        GoToNextGroup(down);
        await _vm.GroupSelectedCommand.ExecuteAsync(null);
    }

    private async Task ShowFavoritesList()
    {
        await FavoritesCollectionGrid.TranslateTo(0, 0, 250);
        _vm.FavoritesShowing = true;
        if(_vm.FavoriteSelected?.TvGuideChannelName == null
            && _vm.FavoriteChannels.Count > 0)
        {
            _vm.FavoriteSelected = _vm.FavoriteChannels[0];
        }
        FavoritesCollection.SelectedItem = _vm.FavoriteSelected;
    }

    private async Task HideFavoritesList()
    {
        await FavoritesCollectionGrid.TranslateTo(0, -135, 250);
        _vm.FavoritesShowing = false;
    }

    private async Task Notify(string message)
    {
        await NotificationLabel.FadeTo(1, 0);
        _vm.NotificationText = message;
        await Task.Delay(3000);
        await NotificationLabel.FadeTo(0, 250);
    }

    private async Task ShowLast5List()
    {
        await LastCollectionGrid.TranslateTo(0, 0, 250);
        _vm.Last5ListShowing = true;
        if(_vm.Last5Selected == null
            && _vm.Last5PlayedChannels.Count > 0)
        {
            Last5Collection.SelectedItem = _vm.Last5PlayedChannels[0];
        }
        Last5Collection.SelectedItem = _vm.Last5PlayedChannels.Where(c => c.TvGuideChannelName == _vm.Last5Selected?.TvGuideChannelName).FirstOrDefault();
    }

    private async Task HideLast5List()
    {
        await LastCollectionGrid.TranslateTo(0, 135, 250);
        _vm.Last5ListShowing = false;
    }

    private void GoToNextGroup(bool down)
    {
        var groupsAsList = _vm.GroupList.ToList();
        var index = groupsAsList.IndexOf(_vm.SelectedGroup);
        if (index == -1)
        {
            index = 0;
        }

        if (index == groupsAsList.Count - 1 && down == true)
        {
            index = 0;
        }
        else if (index == 0 && down == false)
        {
            index = groupsAsList.Count - 1;
        }
        else
        {
            index = down
                ? ++index
                : --index;
        }
        GroupsList.SelectedItem = _vm.GroupList[index];
        GroupsList.ScrollTo(GroupsList.SelectedItem, position: ScrollToPosition.MakeVisible, animate: false);
    }

    private void GoToNextStreamList(bool right)
    {
        var index = _vm.ListOfStreamLists.IndexOf(_vm.CurrentStreamList);
        if (index == _vm.ListOfStreamLists.Count - 1 && right == true)
        {
            index = 0;
        }
        else if (index == 0 && right == false)
        {
            index = _vm.ListOfStreamLists.Count - 1;
        }
        else
        {
            index = right
                ? ++index
                : --index;
        }
        StreamListCollectionView.SelectedItem = _vm.ListOfStreamLists[index];
    }

    private void GoToNextLast5(bool right)
    {
        var channelsAsList = _vm.Last5PlayedChannels.ToList();
        var index = channelsAsList.IndexOf(_vm.Last5Selected);
        if (channelsAsList.Count == 0)
            return;

        if(index == channelsAsList.Count - 1 && right == true)
        {
            index = 0;
        } else if(index <= 0 && right == false)
        {
            index = channelsAsList.Count - 1;
        } else
        {
            index = right
                ? ++index
                : --index;
        }
        Last5Collection.SelectedItem = _vm.Last5PlayedChannels[index];
        Last5Collection.ScrollTo(Last5Collection.SelectedItem, position: ScrollToPosition.MakeVisible, animate: false);
    }

    private async Task GoToNextFavorite(bool right)
    {
        var channelsAsList = _vm.FavoriteChannels.ToList();
        var index = channelsAsList.IndexOf(_vm.FavoriteSelected);
        if (channelsAsList.Count == 0)
            return;

        if (index == channelsAsList.Count - 1 && right == true)
        {
            index = 0;
        }
        else if (index <= 0 && right == false)
        {
            index = channelsAsList.Count - 1;
        }
        else
        {
            index = right
                ? ++index
                : --index;
        }

        await _vm.UpdateFavoriteWithGuideCommand.ExecuteAsync(_vm.FavoriteChannels[index].TvGuideChannelName);
        FavoritesCollection.SelectedItem = _vm.FavoriteChannels[index];
        FavoritesCollection.ScrollTo(FavoritesCollection.SelectedItem, position: ScrollToPosition.MakeVisible, animate: false);
    }

    private void GoToNextChannel(bool down)
    {
        var tvGuideAsList = _vm.TvGuide.ToList();
        var index = tvGuideAsList.IndexOf(_vm.SelectedChannel);

        if (down)
        {
            if (index == tvGuideAsList.Count - 1)
                index = 0;
            else
                index++;

            ChannelsList.SelectedItem = _vm.TvGuide[index];
        }
        else
        {
            if (index == 0)
                index = tvGuideAsList.Count - 1;
            else
                index--;

            ChannelsList.SelectedItem = _vm.TvGuide[index];
        }
        ChannelsList.ScrollTo(ChannelsList.SelectedItem, position: ScrollToPosition.MakeVisible, animate: false);
        return;
    }
}
